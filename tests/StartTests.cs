/*
 * Checks that game start loads the shipped chapters, levels, characters and locations, and that
 * winning the first level records its coins. Two of three coins are collected by a tagged player,
 * then a teleport completes "1_1". That unlocks "1_2", keeps a best of 2 coins, and adds those 2
 * to the overall total.
 */
using System.Linq;
using Quest1;
using Quest1.Level;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void StartLoadsTheShippedContentAndAWonLevelKeepsItsCoins ()
	{
		Assert.Equal(new[] { "1", "2", "3", "4", "5", "day" }, ResourceManagerBehaviour.chapterManager.GetAllChaptersData().Select(c => c.Id));
		Assert.Equal(44, ResourceManagerBehaviour.resourceManager.GetResourcesCount(LevelManager.SOURCE));
		Assert.Equal("Robot", ResourceManagerBehaviour.characterManager.GetCurrentCharacterData().Name);
		Assert.Equal(new[] { "1", "2" }, ResourceManagerBehaviour.locationManager.GetAllLocationsIDs());
		LevelManager levels = ResourceManagerBehaviour.levelManager;
		Assert.True(levels.IsLevelAvailable("1_1"));
		Assert.False(levels.IsLevelAvailable("1_2"));

		// Coins react only to an object tagged "Player" that has a collider.
		GameObject player = new GameObject("Player") { tag = "Player" };
		Collider playerCollider = player.AddComponent<SphereCollider>();
		CoinTrigger[] coins = { Make<CoinTrigger>("Coin"), Make<CoinTrigger>("Coin"), Make<CoinTrigger>("Coin") };
		Host.Frame(0.5f);
		coins[0].SendMessage("OnTriggerEnter", playerCollider);
		coins[1].SendMessage("OnTriggerEnter", playerCollider);
		// The total is read before the teleport, because the collected coins are added when the
		// level is won and not when they are picked up.
		long before = levels.CoinsOverallCount;

		CommonEvents.OnTeleport();

		Assert.True(levels.IsLevelCompleted("1_1"));
		Assert.Equal(2, levels.GetLevelData("1_1").CoinsUserMaxCount);
		Assert.True(levels.IsLevelAvailable("1_2"));
		Assert.Equal(before + 2, levels.CoinsOverallCount);
	}
}
