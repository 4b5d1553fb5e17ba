/*
 * Exercises the store, ad, social, analytics, settings and character-selection services through
 * small scene objects built by the shared `GameTest` helpers. The test doubles keep static state:
 * recorded analytics hits, shown ads, the next ad result or error, posted scores and the shown
 * leaderboard. The constructor resets most of it before each test, and tests that need a clean
 * store or sign-in state clear it themselves. Most tests build components with `Make`, advance
 * time with `Host.Frame` or `Frames`, then trigger a click or a `CommonEvents` event and check the
 * prefs, events and recorded service calls that follow.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GooglePlayGames;
using Quest1;
using Quest1.Character;
using Quest1.GUI;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ServiceTests : GameTest
{
	public ServiceTests ()
	{
		// Analytics may have been switched off by an earlier test, and the hit and ad lists are
		// static. Clearing them here lets each test assert on exact sequences. Every ad shown
		// defaults to a finished result unless a test overrides it.
		Analitics.Enabled = true;
		GoogleAnalyticsV3.hits.Clear();
		Advertisement.shown.Clear();
		Advertisement.nextResult = ShowResult.Finished;
	}

	// the store keeps its products (and their receipts) for the process: these tests start it afresh
	static void ResetStore ()
	{
		// The controller is a private static field, so reflection is the only way to clear it.
		// Once it is null, the next `PurchaseManager` has to initialize again and starts with no
		// owned products.
		typeof(PurchaseManager).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	static string Logged (Action action)
	{
		TextWriter error = Console.Error;
		StringWriter log = new StringWriter();
		Console.SetError(log);
		// The `finally` puts the real error writer back even when the action throws, so a failing
		// test cannot leave standard error redirected.
		try { action(); } finally { Console.SetError(error); }
		return log.ToString();
	}

	static Text Price (string product)
	{
		// The `Text` is added in the same setup as `Product`, so the price setter has a label to
		// write into when it runs.
		return Make<PurchasePriceSetter>("Price", p => { p.gameObject.AddComponent<Text>(); p.Product = product; }).GetComponent<Text>();
	}

	static CharacterButtonsCreator Panel ()
	{
		// The prefab is a button with a child named "Lock". The panel clones it once per
		// character, and `Locked` reads that child's active flag to tell whether a character is
		// locked.
		GameObject button = new GameObject("Button");
		new GameObject("Lock").transform.parent = button.transform;
		button.AddComponent<CharacterSelectionBoxButton>();
		return Make<CharacterButtonsCreator>("Panel", p => p.CharacterPrefab = button);
	}

	static bool Locked (CharacterButtonsCreator panel, string id)
	{
		// Clones are found by character id, because the panel names each button after its
		// character, as the ordering test below shows.
		return panel.transform.FindChild(id).FindChild("Lock").gameObject.activeSelf;
	}

	static void Events (Action raise, int count)
	{
		for (int i = 0; i < count; i++)
		{
			// The ad count is taken before the event and must be unchanged four steps later, so an
			// ad never appears at once. The two further steps give a delayed ad time to show
			// before the next event is raised.
			int shown = Advertisement.shown.Count;
			raise();
			Frames(4, 0.1f);
			Assert.Equal(shown, Advertisement.shown.Count);
			Frames(2, 0.1f);
		}
	}

	[Fact]
	public void NoAdsIsBoughtOnlyWhenTheStoreLetsThePurchaseThrough ()
	{
		ResetStore();
		PurchaseManager iap = Make<PurchaseManager>("UnityIAP");
		Text price = Price("no_ads");
		BuyNoAdsButton button = Make<BuyNoAdsButton>("BuyNoAds");
		Assert.Equal("?", price.text);
		// One frame is enough for the store to initialize. Before that, the price label shows "?";
		// afterwards it shows the store price.
		Host.Frame(0.02f);
		Assert.True(PurchaseManager.IsInitialized());
		Assert.Equal("$0.99", price.text);

		int ended = 0;
		string bought = null;
		iap.PurchaseProcesEnded += () => ended++;
		CommonEvents.PurchaseEvent += id => bought = id;
		// Without `AcceptNextPurchase` the store refuses the purchase. The process still ends
		// once, but the NoAds pref stays 0 and the button stays visible.
		button.Click();
		Assert.Equal(1, ended);
		Assert.Equal(0, PlayerPrefs.GetInt("NoAds"));
		Assert.True(button.gameObject.activeSelf);

		UnityPurchasing.AcceptNextPurchase();
		button.Click();
		Assert.Equal(1, PlayerPrefs.GetInt("NoAds"));
		Assert.Equal("no_ads", bought);
		Assert.False(button.gameObject.activeSelf);
		// Asking for the price of a product that is already owned gives "---" instead of a price.
		price.GetComponent<PurchasePriceSetter>().SetProduct("no_ads");
		Assert.Equal("---", price.text);
		// The store is reset again so the no-ads receipt does not carry over into later tests.
		ResetStore();
	}

	[Fact]
	public void PriceAndRestoreBeforeTheStoreIsReadyAndOffApple ()
	{
		ResetStore();
		PurchaseManager iap = Make<PurchaseManager>("UnityIAP");
		RestorePurchase restore = Make<RestorePurchase>("Restore", r => r.IAP = iap);
		// A restore before the store is initialized only logs a failure. After initialization, the
		// restore is refused because the platform does not support it, and no purchase is granted
		// either way.
		Assert.Contains("RestorePurchases FAIL. Not initialized.", Logged(restore.Click));
		Assert.Equal(LabelLocalization.GetPriceLoadingText(), Price("jumps").text);
		Host.Frame(0.02f);
		Assert.Contains("Not supported on this platform", Logged(restore.Click));
		Assert.Equal(0, PlayerPrefs.GetInt("NoAds"));
	}

	[Fact]
	public void EveryThirdWonLevelShowsAVideoHalfASecondLater ()
	{
		Make<AdsView>("Ads");
		Host.Frame(0.02f);
		// Three won levels in a row lead to exactly one "video" ad and one analytics hit for it.
		Events(CommonEvents.OnTeleport, 3);
		Assert.Equal(new[] { "video" }, Advertisement.shown);
		Assert.Contains("event|Unity Ads|Show Ads|Default|0", GoogleAnalyticsV3.hits);
	}

	[Fact]
	public void AdsStayOffAfterNoAdsAndAnAdErrorIsOnlyLogged ()
	{
		PlayerPrefs.SetInt("NoAds", 1);
		Make<AdsView>("Ads");
		Host.Frame(0.02f);
		// With NoAds set, neither won levels nor falls show any ad.
		Events(CommonEvents.OnTeleport, 3);
		Events(CommonEvents.OnCharacterFallDown, 3);
		Assert.Empty(Advertisement.shown);

		Restart();
		PlayerPrefs.SetInt("NoAds", 0);
		Make<AdsView>("Ads");
		Host.Frame(0.02f);
		// The queued error is consumed by the third fall, which shows nothing and is reported to
		// analytics with the "Short" label. After that, a single further fall is enough to show
		// the short video.
		Advertisement.nextError = "no fill";
		Events(CommonEvents.OnCharacterFallDown, 3);
		Assert.Null(Advertisement.nextError);
		Assert.Contains("event|Unity Ads|Ошибка: no fill|Short|0", GoogleAnalyticsV3.hits);
		Events(CommonEvents.OnCharacterFallDown, 1);
		Assert.Equal(new[] { "shortVideo" }, Advertisement.shown);
	}

	[Fact]
	public void AWatchedRewardedVideoUnlocksItsCharacter ()
	{
		CharacterButtonsCreator panel = Panel();
		GetByRewardVideo video = Make<GetByRewardVideo>("Video", v => { v.CharacterId = "2_1"; v.ChsPanel = panel; });
		Host.Frame(0.02f);
		// The character starts locked. After a finished rewarded video it becomes available, and
		// its lock on the panel is hidden right away.
		Assert.True(Locked(panel, "2_1"));
		video.Click();
		Assert.Equal(new[] { "rewardedVideo" }, Advertisement.shown);
		Assert.True(ResourceManagerBehaviour.characterManager.IsCharacterAvailable("2_1"));
		Assert.False(Locked(panel, "2_1"));
		Assert.Equal(new[] { "event|Unity Ads|Show Ads|Reward Ads-Finished|0" }, GoogleAnalyticsV3.hits);
	}

	[Fact]
	public void ARewardedVideoGrantsItsProductOnlyWhenFinished ()
	{
		PurchaseManager iap = Make<PurchaseManager>("UnityIAP");
		// An empty `CharacterId` means the reward is the product and not a character.
		GetByRewardVideo video = Make<GetByRewardVideo>("Video", v => { v.IAP = iap; v.CharacterId = ""; v.ProductId = "no_ads"; });
		Host.Frame(0.02f);
		string bought = null;
		CommonEvents.PurchaseEvent += id => bought = id;
		// Skipped and failed videos grant nothing. Only the finished one raises the purchase event
		// and sets no-ads, yet all three results are reported to analytics in order.
		Advertisement.nextResult = ShowResult.Skipped;
		video.Click();
		Advertisement.nextResult = ShowResult.Failed;
		video.Click();
		Assert.Null(bought);
		Assert.False(PurchaseManager.IsNoAds());

		Advertisement.nextResult = ShowResult.Finished;
		video.Click();
		Assert.Equal("no_ads", bought);
		Assert.True(PurchaseManager.IsNoAds());
		Assert.Equal(new[] { "Skipped", "Failed", "Finished" }.Select(r => "event|Unity Ads|Show Ads|Reward Ads-" + r + "|0"), GoogleAnalyticsV3.hits);
	}

	[Fact]
	public void TheLeaderboardButtonSignsInPostsTheCoinsAndShowsTheBoard ()
	{
		// Signs out first because the shared manager and the fake platform keep their state
		// between tests.
		SocialGameManager.DefaultManager.SignOut();
		PlayGamesPlatform.Instance.scores.Clear();
		PlayGamesPlatform.Instance.shownLeaderboard = null;
		PlayerPrefs.SetInt("level_coins_1_1", 7);
		// One click signs in, posts the coin total (7 from the only level set here), and opens the
		// board.
		Make<SocialGameLeaderboardBtn>("Leaderboard").OnClick();
		Assert.True(SocialGameManager.DefaultManager.isSignedIn);
		Assert.Equal(new long[] { 7 }, PlayGamesPlatform.Instance.scores["LEADERBOARD_ID_PLACEHOLDER"]);
		Assert.Equal("LEADERBOARD_ID_PLACEHOLDER", PlayGamesPlatform.Instance.shownLeaderboard);
		SocialGameManager.DefaultManager.SignOut();
	}

	[Fact]
	public void SignInIsAutomaticOnlyAfterAnEarlierOneAndARefusedOneShowsNothing ()
	{
		SocialGameManager manager = SocialGameManager.DefaultManager;
		manager.SignOut();
		PlayGamesPlatform.Instance.scores.Clear();
		PlayGamesPlatform.Instance.shownLeaderboard = null;
		PlayerPrefs.SetInt("level_coins_1_1", 3);
		Make<SocialGameInit>("Social");
		Host.Frame(0.02f);
		// Without the `SocialSignIn` pref, startup does not sign in and posts nothing.
		Assert.False(manager.isSignedIn);

		PlayerPrefs.SetInt("SocialSignIn", 1);
		Make<SocialGameInit>("Social");
		Host.Frame(0.02f);
		Assert.True(manager.isSignedIn);
		Make<SocialGameInit>("Social");
		Host.Frame(0.02f);
		// Both inits after the pref is set post the score 3. The first one signs in and the second
		// finds the player already signed in, which gives two entries.
		Assert.Equal(new long[] { 3, 3 }, PlayGamesPlatform.Instance.scores["LEADERBOARD_ID_PLACEHOLDER"]);

		manager.SignOut();
		Assert.False(manager.isSignedIn);
		// Signing out also clears the pref, so the next start will not sign in on its own.
		Assert.Equal(0, PlayerPrefs.GetInt("SocialSignIn"));
		PlayGamesPlatform.signInAccepted = false;
		Make<SocialGameLeaderboardBtn>("Leaderboard").OnClick();
		// The refusal flag is put back at once so that later tests can sign in.
		PlayGamesPlatform.signInAccepted = true;
		Assert.False(manager.isSignedIn);
		Assert.Null(PlayGamesPlatform.Instance.shownLeaderboard);
		// A refused sign-in neither opens the board nor posts a score; the count stays at the two
		// from before.
		Assert.Equal(2, PlayGamesPlatform.Instance.scores["LEADERBOARD_ID_PLACEHOLDER"].Count);
	}

	[Fact]
	public void AnalyticsGoToGoogleUntilSwitchedOff ()
	{
		Analitics.Provider.LogScreen("Menu");
		Analitics.Enabled = false;
		Analitics.Provider.LogScreen("Shop");
		// Switching analytics off stores `StatisticsOff` = 1, and the "Shop" screen sent while off
		// is dropped.
		Assert.Equal(1, PlayerPrefs.GetInt("StatisticsOff"));
		Analitics.Enabled = true;
		Assert.Equal(new[] { "screen|Menu" }, GoogleAnalyticsV3.hits);
	}

	[Fact]
	public void SettingsButtonsFlipTheirPrefAndTheMusicAndOpenTheShops ()
	{
		Sprite on = new Sprite(), off = new Sprite();
		SetingsCheckButton music = Make<SetingsCheckButton>("Music", b =>
		{
			b.gameObject.AddComponent<Image>();
			b.ParamName = "MusicOn";
			b.BackgroundMusicParam = true;
			b.CheckedImageSprite = on;
			b.UnCheckedImageSprite = off;
		});
		Host.Frame(0.02f);
		Image image = music.GetComponent<Image>();
		Assert.Same(on, image.sprite);
		music.Click();
		// The music toggle creates or uses a root object named "BackgroundMusic". It is destroyed
		// at the end so it does not outlive the test.
		AudioSource source = GameObject.Find("/BackgroundMusic").GetComponent<AudioSource>();
		Assert.Same(off, image.sprite);
		Assert.Equal(0, PlayerPrefs.GetInt("MusicOn"));
		Assert.False(source.isPlaying);
		music.Click();
		Assert.Same(on, image.sprite);
		Assert.Equal(1, PlayerPrefs.GetInt("MusicOn"));
		Assert.True(source.isPlaying);
		UnityEngine.Object.Destroy(source.gameObject);

		// The two shop buttons on the same component load their scenes directly.
		music.ClickShop2();
		Assert.Equal("PurchaseJumps", Application.loadedLevelName);
		music.ClickShop1();
		Assert.Equal("SelectCharacterScene", Application.loadedLevelName);
	}

	[Fact]
	public void EachSettingsToggleFlipsItsOwnPref ()
	{
		// `SoundOn` is left unset and still turns to 0 on its first click, so a missing pref
		// counts as on. `MusicOn` goes from 0 to 1.
		PlayerPrefs.SetInt("MusicOn", 0);
		SetingsCheckButton[] toggles = new[] { "SoundOn", "MusicOn" }.Select(p => Make<SetingsCheckButton>(p, b => { b.gameObject.AddComponent<Image>(); b.ParamName = p; })).ToArray();
		Host.Frame(0.02f);
		toggles[0].Click();
		toggles[1].Click();
		Assert.Equal(new[] { 0, 1 }, new[] { PlayerPrefs.GetInt("SoundOn"), PlayerPrefs.GetInt("MusicOn") });
	}

	[Fact]
	public void ATapOnACharacterButtonPicksItOnlyWhenUnlocked ()
	{
		CharacterButtonsCreator panel = Panel();
		Host.Frame(0.02f);
		ResourceManagerBehaviour.characterManager.SetCharacterAvailable("2_1");
		string picked = "";
		foreach (string id in new[] { "3", "2_1" })
		{
			// Tapping the locked "3" leaves the current character at "1". The unlocked "2_1" is
			// picked, and `SetCurrentCharacter` commits each pick.
			panel.transform.FindChild(id).gameObject.SendMessage("OnMouseUpAsButton");
			panel.SetCurrentCharacter();
			picked += ResourceManagerBehaviour.characterManager.GetCurrentCharacterID() + " ";
		}
		Assert.Equal("1 2_1 ", picked);
	}

	[Fact]
	public void JumpsAreCountedBoughtAndUnlimited ()
	{
		// Jump counts start at 5. Using one leaves 4, so the two purchased sets together add 15 to
		// reach 19. `Restart` shows the count survives through the prefs.
		Assert.Equal(5, AssetManager.GetJumpsCount());
		AssetManager.UseJump();
		AssetManager.AddJumpsCount1set();
		AssetManager.AddJumpsCount2set();
		Restart();
		Assert.Equal(19, AssetManager.GetJumpsCount());

		Assert.False(AssetManager.HasInfiniteJumps());
		PlayerPrefs.SetInt("HasUnlimJump", 1);
		// Spawning the character prefab with `HasUnlimJump` set turns on the static `UnlimJump`.
		// It is reset afterwards because it is static.
		UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Characters/Robot"));
		Assert.True(CharacterMotions.UnlimJump);
		CharacterMotions.UnlimJump = false;
	}

	[Fact]
	public void CharactersArePickedUnlockedAndShownStill ()
	{
		CurrentCharacterView view = Make<CurrentCharacterView>("View");
		CharacterButtonsCreator panel = Panel();
		Host.Frame(0.02f);
		// Buttons come out in id order, and only "1" starts unlocked.
		Assert.Equal(new[] { "1", "2_1", "2_2", "3" }, panel.transform.Cast<Transform>().Select(t => t.name));
		Assert.Equal(new[] { false, true, true, true }, new[] { "1", "2_1", "2_2", "3" }.Select(id => Locked(panel, id)));
		CharacterMotions robot = view.GetComponentInChildren<CharacterMotions>();
		// The preview character is shown still: both its motion script and its camera are
		// disabled.
		Assert.False(robot.enabled);
		Assert.False(view.GetComponentInChildren<Camera>().enabled);

		// Picking the locked "3" is ignored. Picking "2_1" works only after it is made available
		// and `EnableCharacter` hides its lock.
		panel.PickCharacter("3");
		panel.SetCurrentCharacter();
		Assert.Equal("1", ResourceManagerBehaviour.characterManager.GetCurrentCharacterID());
		ResourceManagerBehaviour.characterManager.SetCharacterAvailable("2_1");
		panel.EnableCharacter("2_1");
		Assert.False(Locked(panel, "2_1"));
		panel.SetCurrentCharacter();
		Assert.Equal("2_1", ResourceManagerBehaviour.characterManager.GetCurrentCharacterID());

		CommonEvents.OnPurchase("2_1");
		// Buying "2_1" replaces the preview. Unity's bool conversion makes the destroyed robot
		// compare as false, and a ball now sits under the view.
		Assert.False(robot);
		Assert.NotNull(view.GetComponentInChildren<BallMotion>());
	}
}
