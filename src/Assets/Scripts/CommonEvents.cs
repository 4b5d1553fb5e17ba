/*
 * A static hub of game events. Code raises an event through the matching On method, and scripts
 * subscribe with += and unsubscribe with -=. Each On method checks for null first, because
 * invoking an event with no subscribers throws NullReferenceException. Handlers run at once, in
 * subscription order, on the caller's thread. An exception in one handler stops the rest and
 * passes to the caller. Subscriptions live in static fields, so a handler stays attached until
 * removed, even after its object is gone.
 */
using System;
using UnityEngine;

/// <summary>
/// События игры: кто-то их вызывает через On..., скрипты на них подписываются
/// </summary>
public static class CommonEvents
{
	/// <summary>
	/// SwipeDetector picks the axis with the larger movement, so a diagonal swipe is reported as
	/// its stronger direction.
	/// </summary>
	public enum SwipeType
	{
		Up,
		Down,
		Left,
		Right
	}

	public static event Action<SwipeType> GameSwipe;
	/// <summary>
	/// SwipeDetector passes a vector on the ground plane (x, 0, y), measured in screen heights.
	/// Drag sends it while the finger is down, and the swipe event sends it on release.
	/// </summary>
	public static event Action<Vector3> Game3DSwipe;
	public static event Action<Vector3> Game3DSwipeDrag;
	public static event Action GameTap;
	public static event Action Jump;
	/// <summary>
	/// LevelManager treats this event as the end of a level and records the result.
	/// </summary>
	public static event Action Teleport;
	public static event Action<int> GetJumpEnergy;
	public static event Action Observer;
	public static event Action UnlimJump;
	public static event Action CharacterFallDown;
	public static event Action OverallCoinsChangedEvent;
	public static event Action<string> PurchaseEvent;
	public static event Action KeyEngineCollider;
	public static event Action<string> ShowMessage;
	/// <summary>
	/// CoinTrigger raises this after increasing its count, so handlers see the new number.
	/// </summary>
	public static event Action CoinTrigger;
	public static event Action UnlockDoor;
	public static event Action SawTrigger;
	public static event Action CharacterTeleported;
	/// <summary>
	/// FloorBreakDown raises this when a tile's delay runs out, just before the tile is
	/// deactivated.
	/// </summary>
	public static event Action FloorTileBreakEvent;
	public static event Action<bool> PauseEvent;
	public static event Action<float> JustCollision;
	public static event Action GetKey;
	public static event Action RobotTeleportDisappearEvent;

	public static void OnGameSwipe (SwipeType swipe) { if (GameSwipe != null) GameSwipe(swipe); }
	public static void OnGame3DSwipe (Vector3 direction) { if (Game3DSwipe != null) Game3DSwipe(direction); }
	public static void OnGame3DSwipeDrag (Vector3 direction) { if (Game3DSwipeDrag != null) Game3DSwipeDrag(direction); }
	public static void OnGameTap () { if (GameTap != null) GameTap(); }
	public static void OnJump () { if (Jump != null) Jump(); }
	/// <summary>
	/// The handlers in LevelManager read CoinTrigger's static counters, so these must still hold
	/// the level's values when this is raised.
	/// </summary>
	public static void OnTeleport () { if (Teleport != null) Teleport(); }
	public static void OnGetJumpEnergy (int energy) { if (GetJumpEnergy != null) GetJumpEnergy(energy); }
	public static void OnObserver () { if (Observer != null) Observer(); }
	public static void OnUnlimJump () { if (UnlimJump != null) UnlimJump(); }
	public static void OnCharacterFallDown () { if (CharacterFallDown != null) CharacterFallDown(); }
	public static void OnOverallCoinsChanged () { if (OverallCoinsChangedEvent != null) OverallCoinsChangedEvent(); }
	public static void OnPurchase (string productId) { if (PurchaseEvent != null) PurchaseEvent(productId); }
	public static void OnKeyEngineCollider () { if (KeyEngineCollider != null) KeyEngineCollider(); }
	public static void OnShowMessage (string message) { if (ShowMessage != null) ShowMessage(message); }
	public static void OnCoinTrigger () { if (CoinTrigger != null) CoinTrigger(); }
	public static void OnUnlockDoor () { if (UnlockDoor != null) UnlockDoor(); }
	public static void OnSawTrigger () { if (SawTrigger != null) SawTrigger(); }
	public static void OnCharacterTeleported () { if (CharacterTeleported != null) CharacterTeleported(); }
	public static void OnFloorTileBreak () { if (FloorTileBreakEvent != null) FloorTileBreakEvent(); }
	public static void OnPause (bool pause) { if (PauseEvent != null) PauseEvent(pause); }
	public static void OnJustCollision (float volume) { if (JustCollision != null) JustCollision(volume); }
	public static void OnGetKey () { if (GetKey != null) GetKey(); }
	public static void OnRobotTeleportDisappear () { if (RobotTeleportDisappearEvent != null) RobotTeleportDisappearEvent(); }
}
