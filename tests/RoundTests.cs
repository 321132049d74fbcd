/*
 * Checks what a fresh round shows, and what two items falling unaided into their bins do to score,
 * coins, bin count and lives.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests : GameTest
{
	[Fact]
	public void RoundStartsWithOwnedLivesBalanceAndPooledItems()
	{
		PlayerInfo.Instance.Balance = 42;
		Play();
		Assert.Equal("3", Lives);
		Assert.Equal("42", Coins);
		Assert.Equal("0", Score);
		var items = GameScene.Root.GetComponentsInChildren<TrashItem>();
		Assert.NotEmpty(items);
		Assert.All(items, i => Assert.Equal(ItemState.Idle, i.CurrentState));
		Assert.Equal(120 - items.Length, CacheManager.Instance.listTrashItems.size);
	}

	[Fact]
	public void ItemReachingTheBottomFallsIntoItsColumnsBin()
	{
		StillPlay();
		Place(0, 5, TrashType.Food);
		Place(1, 5, TrashType.Food);
		// Two food items then fall for 3 s: column 0's lands in its own bin for 10 points, a coin
		// and 1/10, and column 1's costs a life.
		GameController.Instance.currentStateGame = GameState.Play;
		Wait(3);
		Assert.Equal("10", Score);
		Assert.Equal("1", Coins);
		Assert.Equal("1/10", GameScene.Bins[0].labelCapacity.text);
		Assert.Equal("2", Lives);
	}
}
