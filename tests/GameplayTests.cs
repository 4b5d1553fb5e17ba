/*
 * Tests gameplay components through the game's own entry points and then check the state, events
 * and sounds that result. Input is simulated mouse input through Host, handler messages sent with
 * SendMessage, or CommonEvents raised through the static On... methods. Objects come from the
 * inherited Make, so their fields are set while they are inactive, and time moves on only through
 * Frames. Most tests run one frame after building their objects before they raise events. The
 * per-test Restart clears the CommonEvents handlers but not other statics, so tests that set flags
 * such as UnlimJump or HasJump reset them themselves.
 */
using System.Collections.Generic;
using System.Linq;
using Quest1.Character;
using Quest1.GUI;
using Quest1.Level;
using Quest1.Location;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static CommonEvents;
using static Quest1.ResourceManagerBehaviour;
using static Xunit.Assert;

public class GameplayTests : GameTest
{
	/// <summary>
	/// Offsets are measured from the screen point (640, 360), where every Swipe starts. One frame
	/// follows so that the detector samples the new position and button state.
	/// </summary>
	static void Mouse (float x, float y, bool pressed)
	{
		Host.SetMouse(new Vector2(640 + x, 360 + y), pressed);
		Frames(1);
	}

	/// <summary>
	/// Uses three separate frames: a press at the start point, a move to the offset while the
	/// button is still held, and a release there. The detector therefore sees a press, a drag and a
	/// release in turn.
	/// </summary>
	static void Swipe (float x, float y)
	{
		Mouse(0, 0, true);
		Mouse(x, y, true);
		Mouse(x, y, false);
	}

	/// <summary>
	/// Calls the trigger handler by name, so no physics overlap or rigidbody is needed for the
	/// contact to count.
	/// </summary>
	static void Enter (Component c, Collider other) { c.SendMessage("OnTriggerEnter", other); }

	/// <summary>
	/// The object's name and tag are both the given string. The BoxCollider lets it be passed
	/// wherever a Collider argument is expected.
	/// </summary>
	static Collider Touch (string tag) { return new GameObject(tag) { tag = tag }.AddComponent<BoxCollider>(); }

	/// <summary>
	/// The companion C is added inside the setup, while the object is still inactive, so both
	/// components exist before T wakes. The closure captures C so that it can be returned instead
	/// of T.
	/// </summary>
	static C Make<T, C> (System.Action<T, C> setup = null) where T : Component where C : Component
	{
		C c = null;
		Make<T>(typeof(T).Name, t => { c = t.gameObject.AddComponent<C>(); setup?.Invoke(t, c); });
		return c;
	}

	/// <summary>
	/// The returned source's played list records each clip and the volume it was played at, and the
	/// sound tests read it.
	/// </summary>
	static AudioSource Sound () { return Make<SoundManager, AudioSource>((m, a) => m.SoundSource = a); }

	/// <summary>
	/// Replaces directionTransform with a bare transform so that the tests can read its rotation
	/// and scale. The frame lets the prefab's components start.
	/// </summary>
	static BallMotion Ball ()
	{
		BallMotion ball = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Characters/Ball")).GetComponent<BallMotion>();
		ball.directionTransform = new GameObject().transform;
		Frames(1);
		return ball;
	}

	[Fact]
	public void TapsDragsAndSwipes ()
	{
		Make<SwipeDetector>("Input");
		List<string> got = new List<string>();
		GameTap += () => got.Add("tap");
		Game3DSwipeDrag += v => got.Add("drag" + v);
		GameSwipe += s => got.Add(s.ToString());
		Game3DSwipe += v => got.Add("swipe" + v);
		// The (10, 5) swipe yields only "tap". The (360, 72) swipe yields a drag, Right and a 3D
		// swipe, and the asserted vector (0.5, 0, 0.1) is that offset scaled by 1/720, with screen
		// y becoming z.
		Swipe(10, 5);
		Swipe(360, 72);
		Swipe(-40, -360);
		Swipe(0, 340);
		Swipe(-640, 40);
		Equal("tap drag(0.5, 0.0, 0.1) Right swipe(0.5, 0.0, 0.1)", string.Join(" ", got.Take(4)));
		// Entries shorter than six characters are the named swipes; the "drag(...)" and
		// "swipe(...)" entries are longer. The offsets (-40, -360), (0, 340) and (-640, 40) give
		// Down, Up and Left in that order.
		Equal(new[] { "Down", "Up", "Left" }, got.Skip(4).Where(e => e.Length < 6));
	}

	[Fact]
	public void BallRolls ()
	{
		Application.LoadLevel("GameScene");
		BallMotion ball = Ball();
		Make<SwipeDetector>("Input");
		Rigidbody body = ball.GetComponent<Rigidbody>();
		SphereCollider sphere = ball.GetComponent<SphereCollider>();
		// Disabled so that the assertion after the swipe shows the swipe re-enables the collider
		// together with gravity.
		sphere.enabled = false;
		False(body.useGravity);
		Swipe(360, 0);
		True(body.useGravity && sphere.enabled);
		// A 360-pixel swipe to the right gives an x velocity of 1.5.
		Equal(new Vector3(1.5f, 0, 0), body.velocity);
		float hit = -1;
		JustCollision += v => hit = v;
		// The second OnJump does not add to the first: the vertical velocity stays at 6, not 12.
		OnJump(); OnJump();
		Equal(6, body.velocity.y);
		body.velocity = new Vector3(3, 0, 4);
		// At the wall the speed is 5, the length of (3, 0, 4), and JustCollision reports 0.5.
		ball.SendMessage("OnCollisionEnter", new Collision(Touch("Wall")));
		Equal(0.5f, hit, 3);
		OnJump();
		// After the wall hit, OnJump sets y to 6 again. Seventy frames after OnTeleport it is
		// still 6, and ten frames later the ball is stopped with its rotation reset.
		OnTeleport(); Frames(70);
		Equal(6, body.velocity.y);
		Frames(10);
		Equal(Vector3.zero, body.velocity);
		Equal(Quaternion.identity, ball.transform.rotation);
	}

	[Fact]
	public void BallRules ()
	{
		BallMotion ball = Ball();
		Rigidbody body = ball.GetComponent<Rigidbody>();
		// A swipe of 0.1 turns gravity on but leaves the ball at rest.
		OnGame3DSwipe(new Vector3(-0.1f, 0, 0));
		True(body.useGravity);
		Equal(Vector3.zero, body.velocity);
		// A swipe along -x turns the direction marker to 270 degrees.
		OnGame3DSwipe(new Vector3(-3, 0, 0));
		Equal(270, ball.directionTransform.localEulerAngles.y, 2);
		OnGame3DSwipeDrag(new Vector3(0, 0, 1));
		OnCharacterFallDown();
		OnGame3DSwipe(new Vector3(1, 0, 0));
		// The state asserted after OnCharacterFallDown and a (1, 0, 0) swipe: velocity (-7, 0, 0),
		// the marker at 0 degrees with scale (1, 1, 3), and the ball no longer at identity
		// rotation.
		Equal(new Vector3(-7, 0, 0), body.velocity);
		Equal(new Vector3(1, 1, 3), ball.directionTransform.localScale);
		Equal(0, ball.directionTransform.localEulerAngles.y, 2);
		NotEqual(Quaternion.identity, ball.transform.rotation);
		// The flag is stored in PlayerPrefs, so only a ball made afterwards reads it. Its two
		// jumps give a vertical velocity of 12, twice the single-jump 6.
		PlayerPrefs.SetInt("HasUnlimJump", 1);
		body = Ball().GetComponent<Rigidbody>();
		OnJump(); OnJump();
		Equal(12, body.velocity.y);
		// BallMotion.UnlimJump is a static that Restart does not reset, so later tests would
		// inherit it.
		BallMotion.UnlimJump = false;
	}

	[Fact]
	public void FireSawAndFallEndTheRunOnce ()
	{
		Analitics.Enabled = true;
		// hits is a static list, so it is cleared before counting.
		GoogleAnalyticsV3.hits.Clear();
		int falls = 0, messages = 0;
		CharacterFallDown += () => falls++;
		ShowMessage += m => messages++;
		GameObject ball = Ball().gameObject;
		ParticleSystem fire = Make<BallOnFireController, ParticleSystem>((f, p) => f._particalSystem = p);
		fire.GetComponent<BallOnFireController>().DestroyBall(ball);
		False(ball.activeSelf);
		ParticleSystem saw = Make<BallOnSawController, ParticleSystem>((f, p) => f._particalSystem = p);
		saw.GetComponent<BallOnSawController>().DestroyBall(Ball().gameObject);
		True(fire.isPlaying && saw.isPlaying);
		Transform robot = Make<CharacterFallDownController>("Robot").transform;
		// At y = -3.9 nothing happens; after dropping to -4.1 and two frames there, one fall is
		// raised.
		robot.position = new Vector3(0, -3.9f, 0);
		Frames(2);
		robot.position = new Vector3(0, -4.1f, 0);
		Frames(2);
		// Three falls (fire, saw, robot), one message each and six analytics hits in all. The
		// robot's two frames below -4.1 still count as a single fall.
		Equal(new[] { 3, 3, 6 }, new[] { falls, messages, GoogleAnalyticsV3.hits.Count });
	}

	[Fact]
	public void JumpEnergyPanelAndFlame ()
	{
		// HasJump is static and is not cleared by Restart.
		CharacterJumpEnergieTrigger.HasJump = false;
		CharacterJumpEnergieTrigger robot = Make<CharacterJumpEnergieTrigger>("Robot");
		Image panel = Make<CanJumpPanel, Image>();
		ParticleSystem flame = Make<RocketJump, ParticleSystem>();
		Collider energy = Touch("JumpEnergy1");
		int energies = 0, jumps = 0;
		GetJumpEnergy += e => energies++;
		Jump += () => jumps++;
		Frames(1);
		False(panel.enabled);
		// Trace: the first entry gives energy 1, the second is not counted while a jump is held,
		// the tap gives jump 1, and the entry under UnlimJump gives energy 2. The tap after that
		// gives jump 2, so both counts end at 2.
		Enter(robot, energy); Enter(robot, energy);
		True(panel.enabled && flame.isPlaying && CharacterJumpEnergieTrigger.HasJump);
		OnGameTap();
		False(panel.enabled || CharacterJumpEnergieTrigger.HasJump);
		Frames(30);
		// Thirty frames after the jump the flame has stopped.
		False(flame.isPlaying);
		CharacterMotions.UnlimJump = true;
		Enter(robot, energy);
		OnGameTap(); Frames(30);
		CharacterMotions.UnlimJump = false;
		// With UnlimJump set, the tap still jumps, but the panel and flame stay on.
		True(panel.enabled && flame.isPlaying);
		Equal(new[] { 2, 2 }, new[] { energies, jumps });
	}

	[Fact]
	public void KeyAndSpaceTeleport ()
	{
		Transform level = new GameObject().transform;
		// Both triggers sit on the same robot object, so one Enter reaches both handlers.
		CharacterKeyTrigger robot = Make<CharacterKeyTrigger>("Robot", r => r.gameObject.AddComponent<CharacterSpaceTeleportTrigger>());
		robot.transform.SetParent(level);
		int keys = 0, teleported = 0;
		GetKey += () => keys++;
		CharacterTeleported += () => teleported++;
		Collider key = Touch("Key");
		Enter(robot, key);
		True(robot.HasKey && keys == 1 && !key.gameObject.activeSelf);
		// Picking up the key creates a "key_head" object under the robot's parent, not under the
		// robot.
		Transform head = GameObject.Find("key_head").transform;
		Equal(level, head.parent);
		Frames(1);
		Collider portal = Touch("SpaceTeleport");
		portal.transform.position = new Vector3(1, 0, 1);
		GameObject pair = portal.gameObject.AddComponent<SpaceTeleport>().PairTeleport = new GameObject("Pair");
		pair.transform.position = new Vector3(4, 0, 3);
		Enter(robot, portal);
		// The robot moves by the pair's position minus the portal's, (4, 0, 3) - (1, 0, 1) = (3,
		// 0, 2), added to its start at the origin.
		Equal(new Vector3(3, 0, 2), robot.transform.localPosition);
		Frames(1);
		// One frame later the head sits one unit above the robot.
		Equal(new Vector3(3, 1, 2), head.localPosition);
		Equal(1, teleported);
	}

	[Fact]
	public void TheExitWinsTheLevelOnceTheDoorAndEngineWantTheKeyTheSawEndsTheRun ()
	{
		List<string> said = new List<string>();
		ShowMessage += said.Add;
		int[] raised = new int[4];
		Teleport += () => raised[0]++;
		KeyEngineCollider += () => raised[1]++;
		SawTrigger += () => raised[2]++;
		CharacterFallDown += () => raised[3]++;
		BallMotion ball = Ball();
		Collider door = Make<UnlockDoorDisappear, BoxCollider>((d, c) => d.tag = "Door");
		Frames(1);
		// Without the key, the door and the key engine do nothing, although the door contact
		// raises the ClosedDoorNeedKey message.
		Enter(ball, door); Enter(ball, Touch("KeyEngine"));
		True(door.gameObject.activeSelf);
		Enter(ball, Touch("Key"));
		Enter(ball, door); Enter(ball, Touch("KeyEngine"));
		False(door.gameObject.activeSelf);
		Collider exit = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Game/NewElements/Teleport")).AddComponent<BoxCollider>();
		// The exit is entered twice but raises Teleport only once.
		Enter(ball, exit); Enter(ball, exit);
		True(levelManager.IsLevelCompleted("1_1") && levelManager.IsLevelAvailable("1_2"));
		Enter(ball, Object.Instantiate(Resources.Load<GameObject>("Prefabs/Game/NewElements/Saw")).AddComponent<BoxCollider>());
		False(ball.gameObject.activeSelf);
		Equal(new[] { 1, 1, 1, 1 }, raised);
		// Each event fires once, and the messages come in this order: the locked door, the key,
		// the exit, the saw's fall.
		Equal(new[] { MessageType.ClosedDoorNeedKey, MessageType.GetKey, MessageType.TeleportSuccess, MessageType.CharacterFallDown }.Select(MessageDictionary.GetMessage), said);
	}

	[Fact]
	public void AfterTheLevelIsLeftItsCharacterNoLongerJumpsAndTheNextOneWaitsForEnergy ()
	{
		int jumps = 0;
		Jump += () => jumps++;
		CharacterJumpEnergieTrigger robot = Make<CharacterJumpEnergieTrigger>("Robot");
		Frames(1);
		Enter(robot, Touch("JumpEnergy1"));
		// The energy taken in the left scene does not carry over: the robot made after the load
		// starts without a jump.
		Application.LoadLevel("GameScene");
		Make<CharacterJumpEnergieTrigger>("Robot");
		Frames(1);
		False(CharacterJumpEnergieTrigger.HasJump);
		OnGameTap();
		Equal(1, jumps);
	}

	[Fact]
	public void AfterTheExitOrAFallASwipeDoesNotRunTheRobotAgain ()
	{
		// Each round uses a fresh robot, and loading GameScene at the end of the round clears it
		// before the next.
		foreach (System.Action end in new System.Action[] { OnTeleport, OnCharacterFallDown })
		{
			Animator animator = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Characters/Robot")).GetComponent<Animator>();
			Frames(1);
			end();
			OnGameSwipe(SwipeType.Up);
			Equal(0, animator.GetFloat("Speed"));
			False(animator.GetComponent<CharacterController>().enabled);
			Application.LoadLevel("GameScene");
		}
	}

	[Fact]
	public void RobotRuns ()
	{
		GameObject robot = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Characters/Robot"));
		Transform t = robot.transform;
		Make<SwipeDetector>("Input");
		Frames(1);
		Animator animator = robot.GetComponent<Animator>();
		CharacterController controller = robot.GetComponent<CharacterController>();
		// The controller stays off until the first swipe.
		False(controller.enabled);
		Swipe(360, 0);
		True(controller.enabled && animator.GetFloat("Speed") == 1);
		Frames(5);
		// Five frames after a right swipe the robot faces 90 degrees.
		Equal(90, t.eulerAngles.y, 2);
		Make<JumpButton>("Jump").OnClick();
		Frames(25);
		// Heights are checked as ranges because the jump is integrated frame by frame.
		InRange(t.localPosition.y, 1, 1.1f);
		OnTeleport();
		Equal(0, animator.GetFloat("Speed"));
	}

	[Fact]
	public void RobotTurnJumpAndKickRules ()
	{
		CharacterController controller = Make<CharacterMotions, CharacterController>();
		Transform t = controller.transform;
		Frames(1);
		OnGameSwipe(SwipeType.Left); Frames(1);
		// The turn is spread over frames: 20 degrees after the first, and the full 270 by the
		// fifth.
		Equal(340, t.eulerAngles.y, 2);
		Frames(4);
		Equal(270, t.eulerAngles.y, 2);
		OnGetJumpEnergy(1); Frames(20);
		// Energy alone moves the controller's center down to about -0.31, and the jump below
		// brings it back near 0.
		InRange(controller.center.y, -0.33f, -0.29f);
		OnJump(); Frames(60);
		InRange(controller.center.y, -0.01f, 0.03f);
		OnJump(); Frames(60);
		InRange(t.localPosition.y, 1, 1.1f);
		// Sends the robot's own controller as the trigger contact; after it the next jump peaks a
		// level higher, between 2 and 2.2.
		Enter(t, controller);
		OnJump(); Frames(60);
		InRange(t.localPosition.y, 2, 2.2f);
		CharacterMotions.UnlimJump = true;
		OnJump(); Frames(10);
		OnJump(); Frames(60);
		CharacterMotions.UnlimJump = false;
		// Under UnlimJump the two jumps ten frames apart reach between 3.3 and 3.8.
		InRange(t.localPosition.y, 3.3f, 3.8f);
		t.GetComponent<CharacterMotions>().HandleKick();
		Frames(10);
		Equal(90, t.eulerAngles.y, 2);
		OnCharacterFallDown();
		OnGameSwipe(SwipeType.Up); Frames(10);
		// After a fall, a swipe no longer turns the robot.
		Equal(90, t.eulerAngles.y, 2);
	}

	[Fact]
	public void CameraAndAutoHide ()
	{
		Transform level = new GameObject().transform, robot = new GameObject("Robot").transform;
		robot.SetParent(level);
		Transform cam = Make<CharacterTransformBind>("Camera", c => { c.character = robot; c.characterContainer = level; c.IsCamera = true;
			c.CameraStartPosition = new Vector3(0, 10, -10); c.transform.localPosition = new Vector3(0, 4, -4); }).transform;
		GameObject key = Make<CharacterTransformBind>("Key", c => { c.character = robot; c.characterContainer = level; c.AutoHide = true; }).gameObject;
		// For 3.2 seconds the camera stays at the local position set before it woke.
		Frames(32, 0.1f);
		Equal(new Vector3(0, 4, -4), cam.localPosition);
		OnRobotTeleportDisappear(); Frames(150, 0.1f);
		// After OnRobotTeleportDisappear and 15 seconds, the camera is within 0.05 of (2, 9, -12).
		True((cam.localPosition - new Vector3(2, 9, -12)).magnitude < 0.05f);
		robot.localPosition = new Vector3(0, -4.5f, 0);
		Frames(1);
		// A robot below -4.5 hides the AutoHide object but not the camera.
		True(cam.gameObject.activeSelf && !key.activeSelf);
	}

	[Fact]
	public void PackLightAndMenuButton ()
	{
		GameObject warm = new GameObject(), cold = new GameObject(), pack = new GameObject(), shop = new GameObject();
		Transform button = null;
		// Resets pack and shop, then builds fresh light, robot and button components for the given
		// level, so each call shows the state that level id produces.
		void Scene (string levelId)
		{
			levelManager.SetCurrentLevelID(levelId);
			pack.SetActive(false);
			shop.SetActive(true);
			Make<InnerLightSelect>("Light", l => { l.WarmLight = warm; l.ColdLight = cold; });
			Make<CharacterPack>("Robot", p => p.Pack = pack);
			button = Make<CharacterPack>("PackButton", p => { p.Pack = shop; p.IsPackButton = true; }).transform;
			Frames(1);
		}
		Scene("3_2");
		// Level 3_2 selects the cold light and shows the shop button, and the button sits at x =
		// -0.4476.
		True(cold.activeSelf && !warm.activeSelf && shop.activeSelf && !pack.activeSelf);
		Equal(-0.4476f, button.localPosition.x, 4);
		OnUnlimJump();
		True(pack.activeSelf && !shop.activeSelf);
		Scene("1_3");
		// For 1_3, Scene shows the shop and the components hide it again.
		True(warm.activeSelf && !cold.activeSelf && !shop.activeSelf);
		Button menu = null;
		// Image and button start disabled so the assertion shows that a fall enables both.
		Image image = Make<GameMenuButtonAppear, Image>((m, i) => { i.enabled = false; (menu = m.gameObject.AddComponent<Button>()).enabled = false; });
		Frames(1);
		OnCharacterFallDown();
		True(image.enabled && menu.enabled);
	}

	[Fact]
	public void JumpBar ()
	{
		// A sprite is loaded only so its rect width can be measured as the bar fills.
		Image bar = Make<JumpProgress, Image>((j, i) => i.sprite = Resources.Load<Sprite>("Backgrounds/chapter_1"));
		int jumps = 0; Jump += () => jumps++;
		Frames(1);
		// The second tap comes while the bar is empty, so only one Jump is raised.
		OnGameTap(); OnGameTap();
		Equal(1, jumps);
		Frames(1, 1.5f);
		Equal(256, bar.sprite.rect.width);
		Frames(1, 1.5f);
		// After 1.5 s the width is 256, and after 3 s it is the full 512. The bar's layout width
		// stays 250, and the next tap jumps again.
		Equal(512, bar.sprite.rect.width);
		Equal(250, ((RectTransform)bar.transform).sizeDelta.x);
		OnGameTap();
		Equal(2, jumps);
	}

	[Fact]
	public void HudCoinsMessagesAndMenus ()
	{
		GameObject icon = new GameObject();
		icon.SetActive(false);
		Text count = Make<CoinsCountText, Text>((c, t) => c.coinIcon = icon);
		Text message = Make<GameMessageText, Text>();
		RectTransform fallMenu = Make<FallDownMenu, RectTransform>((m, r) => m.CoinIconObject = icon);
		RectTransform winMenu = Make<WinMenu, RectTransform>((m, r) => m.CoinIconObject = icon);
		CoinTrigger coin = Make<CoinTrigger>("Coin");
		Make<CoinTrigger>("Coin");
		Frames(1);
		OnCharacterFallDown();
		OnTeleport();
		// With no coins taken the fall menu sits at -10 and the win menu at -20; after one coin
		// both move to -50.
		Equal(new[] { -10f, -20f }, new[] { fallMenu.anchoredPosition.y, winMenu.anchoredPosition.y });
		Enter(coin, Touch("Wall"));
		Enter(coin, Touch("Player")); Enter(coin, Touch("Player"));
		// The Wall contact is ignored and the second Player contact is not counted again, giving
		// one of two coins.
		Equal("1/2", count.text);
		True(icon.activeSelf && !coin.gameObject.activeSelf);
		OnCharacterFallDown();
		OnTeleport();
		Equal(new[] { -50f, -50f }, new[] { fallMenu.anchoredPosition.y, winMenu.anchoredPosition.y });
		OnShowMessage("Need key"); Frames(99);
		// After 99 frames (1.98 s) the message is still up, with its gap widened; two frames later
		// (2.02 s) it is cleared.
		Equal("Need     key", message.text);
		Frames(2);
		Equal("", message.text);
	}

	[Fact]
	public void KeyEngineAndDoor ()
	{
		GameObject tile = Make<FloorBreakDown>("Tile").gameObject, fire = new GameObject(), smoke = new GameObject();
		ParticleSystem explode = new GameObject().AddComponent<ParticleSystem>();
		// The engine is a child of the tile, so the tile's break takes the engine with it.
		Make<LevelEngine>("Engine", e => { e.transform.SetParent(tile.transform); e.ParticleSystem1 = fire; e.ParticleSystem2 = smoke; e.ParticleSystemExplode = explode.gameObject; });
		BoxCollider box = Make<KeyEngineBoxColliderDisappear, BoxCollider>();
		GameObject door = Make<UnlockDoorDisappear>("Door").gameObject;
		int breaks = 0; FloorTileBreakEvent += () => breaks++;
		Frames(1);
		OnKeyEngineCollider();
		False(fire.activeSelf || smoke.activeSelf || box.enabled);
		True(explode.isPlaying && door.activeSelf);
		Frames(99);
		// The tile is still active at 1.98 s and inactive at 2.02 s, and it breaks once.
		True(tile.activeSelf);
		Frames(2);
		False(tile.activeSelf);
		Equal(1, breaks);
		OnUnlockDoor();
		False(door.activeSelf);
	}

	[Fact]
	public void BatteryRunsDown ()
	{
		List<string> said = new List<string>();
		ShowMessage += said.Add;
		// Five distinct sprites stand for the five charge levels, so Same can tell which is shown.
		Sprite[] charge = Enumerable.Range(1, 5).Select(i => Resources.Load<Sprite>("Backgrounds/chapter_" + i)).ToArray();
		Image image = Make<Battery, Image>((b, i) => { i.sprite = charge[0]; b.Charge3 = charge[1]; b.Charge2 = charge[2]; b.Charge1 = charge[3]; b.Charge0 = charge[4]; });
		for (int i = 0; i < 5; i++)
		{
			// The first frame lets the battery start; each 12-second frame moves it one charge
			// down, and the last step raises a single message.
			Frames(1, i == 0 ? 0.02f : 12);
			Same(charge[i], image.sprite);
		}
		Equal(new[] { "Батарейка села..." }, said);
	}

	[Fact]
	public void FieldFromTheLocation ()
	{
		LocationFieldGenerator field = Make<LocationFieldGenerator>("Field", f => f.location_id = "1");
		field.GenarateField();
		Transform[] cells = field.transform.Cast<Transform>().ToArray();
		// Cells are ordered as generated from location "1", each with its position, its Container
		// turn and its child count.
		Equal("(0.0, 0.0, 0.0)(1.0, 0.0, 0.0)(1.0, 0.0, 1.0)(2.0, 0.0, 0.0)(3.0, 0.0, 1.0)", string.Concat(cells.Select(c => c.position)));
		Equal(new[] { 0f, 0, 90, 0, 0 }, cells.Select(c => c.Find("Container").localEulerAngles.y));
		Equal(new[] { 3, 1, 3, 2, 0 }, cells.Select(c => c.childCount - 1));
		// Numbers from the location data come back as long, so the test compares 90L.
		Equal(90L, cells[2].GetComponent<LocationCellParams>().Parameters["r"]);
		// StartFloorBreak(0) on every cell; one frame later only the first and last cells remain
		// active.
		foreach (Transform c in cells) c.GetComponent<FloorBreakDown>().StartFloorBreak(0);
		Frames(1);
		Equal(new[] { true, false, false, false, true }, cells.Select(c => c.gameObject.activeSelf));
		resourceManager.SetResourceParam("location", "1", "field/cells", new List<object> { new Dictionary<string, object> { { "o", "Prefabs/None" } } });
		// Cells pointing to a prefab path that loads nothing make GenarateField throw an
		// ArgumentException.
		ThrowsAny<System.ArgumentException>(() => field.GenarateField());
		Material gold = new Material("Gold");
		// RandomValue -1 makes the tile pick material2.
		MeshRenderer tile = Make<RandomMaterial, MeshRenderer>((r, m) => { r.material2 = gold; r.RandomValue = -1; });
		Frames(1);
		Same(gold, tile.material);
	}

	/// <summary>
	/// Coins get one frame to start before the player touches them, and the teleport then ends the
	/// level.
	/// </summary>
	static void Win (int coins)
	{
		Collider player = Touch("Player");
		CoinTrigger[] made = Enumerable.Range(0, coins).Select(i => Make<CoinTrigger>("Coin")).ToArray();
		Frames(1);
		foreach (CoinTrigger c in made) Enter(c, player);
		OnTeleport();
	}

	[Fact]
	public void ExitWinsTheLevel ()
	{
		Analitics.Enabled = true;
		GoogleAnalyticsV3.hits.Clear();
		AudioSource sound = Sound();
		Make<Quest1.Common.FPSAnalytics>("FPS");
		// The 100 frames of 0.05 s give 5 game seconds and an average FPS of 20 (1 / 0.05), which
		// appears in the analytics hit.
		Frames(100, 0.05f);
		int changed = 0; OverallCoinsChangedEvent += () => changed++;
		Win(10);
		True(levelManager.IsLevelAvailable("1_2") && chapterManager.IsChapterAvailable("2"));
		// Ten coins on 1_1 open 1_2 and chapter 2, raise OverallCoinsChangedEvent once and set
		// both new-chapter flags.
		Equal(new[] { 10, 5, 1, 1, 1 }, new[] { LevelCompleteScore.Score, LevelCompleteTime.GameSeconds, changed, PlayerPrefs.GetInt("NewChapterAvailable"), PlayerPrefs.GetInt("NewChapterAvailable_menu") });
		Equal(new[] { "1", "2_1" }, characterManager.GetAvailableCharactersIDs());
		StartsWith("goal", sound.played.Last().Key.name);
		Contains("event|FPS|Средние|Средние FPS=20|0", GoogleAnalyticsV3.hits);
	}

	[Fact]
	public void FewerCoinsKeepTheBest ()
	{
		int changed = 0; OverallCoinsChangedEvent += () => changed++;
		Win(2);
		Application.LoadLevel("GameScene");
		Win(1);
		// The second, poorer run keeps the best count of 2 and does not raise the coin-change
		// event again. Two coins do not open a chapter.
		Equal(new long[] { 2, 1 }, new[] { levelManager.GetLevelData("1_1").CoinsUserMaxCount, changed });
		False(PlayerPrefs.HasKey("NewChapterAvailable"));
	}

	[Fact]
	public void SoundsAndMusic ()
	{
		AudioSource sound = Sound();
		Frames(1);
		// The SoundOn flag is read when a manager starts, so only the manager made afterwards is
		// muted.
		PlayerPrefs.SetInt("SoundOn", 0);
		AudioSource muted = Sound();
		Frames(1);
		Equal(new[] { 1f, 0 }, new[] { sound.volume, muted.volume });
		OnCharacterFallDown(); OnGetKey(); OnCoinTrigger(); OnGetJumpEnergy(1); OnJustCollision(0.3f); OnUnlockDoor();
		OnSawTrigger(); OnCharacterTeleported(); OnFloorTileBreak(); OnKeyEngineCollider(); OnTeleport();
		// Each event plays its clip at a fixed volume, in raise order; hit, woodbreak and goal
		// pick among numbered clips.
		Matches("^lose 0.8,key 0.8,coin 0.6,deflate 0.7,hit[1-4] 0.3,unlock 0.6,sawtrigger 1,teleport 1,woodbreak(1 0.4|2 0.3|3 0.35),blaster 0.4,goal[1-4] 1$",
			string.Join(",", sound.played.Select(p => System.FormattableString.Invariant($"{p.Key.name} {p.Value}"))));
		AudioSource music = GameObject.Find("BackgroundMusic").GetComponent<AudioSource>();
		Application.LoadLevel("GameScene");
		// The music object outlives the scene load and loops.
		True(music && music.isPlaying && music.loop);
		PlayerPrefs.SetInt("MusicOn", 0);
		Sound();
		Frames(1);
		False(music.isPlaying);
		// Restores the music setting, a static that would otherwise carry into later tests.
		BackgroundMusicManager.SetMusic(true);
	}
}
