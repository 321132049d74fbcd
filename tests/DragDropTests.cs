using UnityEngine;
using Xunit;

public class DragDropTests : GameTest
{
	static Transform Slot(int column, int k)
	{
		return GameScene.ColumnControllers[column].FirstPart.transform.GetChild(10 - k);
	}

	static void Swipe(Component c, float dx, float dy, float seconds = 0.1f)
	{
		var a = At(c);
		Program.Drag(a.x, a.y, a.x + dx, a.y + dy, seconds);
	}

	static string Label(int bin)
	{
		return GameScene.Bins[bin].labelCapacity.text;
	}

	[Fact]
	public void DraggedItemScoresInItsBinAndASecondCatchPaysTheCombo()
	{
		StillPlay();
		var bin = GameScene.Bins[1];
		Drag(Place(0, 7, TrashType.Glass), At(bin));
		Drag(Place(2, 7, TrashType.Glass), At(bin));
		Wait(1);
		Assert.Equal("25", Score);
		Assert.Equal("2", Coins);
		Assert.Equal("2/10", Label(1));
	}

	/// A wrong type costs a life and fills nothing; a catch after the combo window pays no combo.
	[Fact]
	public void WrongTypeDropCostsALifeAndALateCatchPaysNoCombo()
	{
		StillPlay();
		var bin = GameScene.Bins[1];
		Drag(Place(0, 7, TrashType.Food), At(bin));
		Wait(1);
		Assert.Equal("2", Lives);
		Assert.Equal("0", Score);
		Assert.Equal("0/10", Label(1));
		Drag(Place(0, 7, TrashType.Glass), At(bin));
		Wait(2);
		Drag(Place(0, 7, TrashType.Glass), At(bin));
		Wait(1);
		Assert.Equal("20", Score);
		Assert.Equal("2/10", Label(1));
	}

	/// A tapped toxic item leaves its effect in the slot for a moment; the stack stops there.
	[Fact]
	public void DragAboveAFreshEffectGathersTheStackDownToIt()
	{
		StillPlay();
		var top = Place(0, 10, TrashType.Food);
		var second = Place(0, 9, TrashType.Food);
		Tap(Place(0, 8, TrashType.Toxic));
		var below = Place(0, 7, TrashType.Food);
		Drag(top, At(GameScene.Bins[0]), 0.6f);
		Wait(1);
		Assert.Equal(ItemState.InCache, second.CurrentState);
		Assert.Equal(ItemState.Idle, below.CurrentState);
	}

	/// The stack ends at the first item of another type.
	[Fact]
	public void FlickSendsTheItemWithTheSameTypeItemsBelowAsOneStack()
	{
		StillPlay();
		var top = Place(0, 10, TrashType.Food);
		Place(0, 9, TrashType.Food);
		Place(0, 8, TrashType.Food);
		var stop = new[] { Place(0, 7, TrashType.Glass), Place(0, 6, TrashType.Food) };
		Swipe(top, 0, -100);
		Wait(1);
		Assert.Equal("40", Score);
		Assert.Equal("3", Coins);
		Assert.Equal("1/10", Label(0));
		Assert.All(stop, i => Assert.Equal(ItemState.Idle, i.CurrentState));
	}

	/// A slow, short or sideways drag parks the item again; a slow drag that passed a same-type item still sends the stack.
	[Fact]
	public void SlowShortOrSidewaysDragIsNoFlick()
	{
		StillPlay();
		var items = new[] { Place(0, 7, TrashType.Food), Place(1, 7, TrashType.Glass), Place(2, 7, TrashType.Paper) };
		Swipe(items[0], 0, -100, 0.5f);
		Swipe(items[1], 0, -40);
		Swipe(items[2], 60, -100);
		Wait(1);
		Assert.Equal("0", Score);
		Assert.All(items, i => Assert.Equal(ItemState.Idle, i.CurrentState));
		Place(3, 6, TrashType.Plastic);
		Swipe(Place(3, 7, TrashType.Plastic), 0, -300, 0.5f);
		Wait(1);
		Assert.Equal("25", Score);
		Assert.Equal("1/10", Label(3));
	}

	[Fact]
	public void SwipeDownOnASlotSendsTheNearestItemBelowToTheBin()
	{
		StillPlay();
		var paper = Place(1, 5, TrashType.Paper);
		Place(1, 7, TrashType.Glass);
		Swipe(Slot(1, 9), 0, -200);
		Wait(1);
		Assert.Equal("10", Score);
		Assert.Equal("1/10", Label(1));
		Assert.Equal(ItemState.Idle, paper.CurrentState);
	}

	/// Sideways or short swipes send nothing; with nothing below, the lowest item goes; same-type items below go as a stack.
	[Fact]
	public void SwipeRules()
	{
		StillPlay();
		var food = Place(0, 6, TrashType.Food);
		var glass = Place(1, 6, TrashType.Glass);
		Place(2, 8, TrashType.Paper);
		Place(3, 7, TrashType.Plastic);
		Place(3, 6, TrashType.Plastic);
		Swipe(Slot(0, 9), 120, -200);
		Swipe(Slot(1, 9), 0, -40);
		Swipe(Slot(2, 6), 0, -200);
		Swipe(Slot(3, 9), 0, -200);
		Wait(1);
		Assert.Equal(ItemState.Idle, food.CurrentState);
		Assert.Equal(ItemState.Idle, glass.CurrentState);
		Assert.Equal("1/10", Label(2));
		Assert.Equal("1/10", Label(3));
		Assert.Equal("35", Score);
	}

	[Fact]
	public void DroppedItemParksInAnEmptySlotAndSwapsWithAnOccupiedOne()
	{
		StillPlay();
		var food = Place(0, 7, TrashType.Food);
		Drag(food, At(Slot(1, 7)));
		Wait(0.5f);
		Assert.Same(Slot(1, 7), food.transform.parent);
		Assert.True(At(food) == At(Slot(1, 7)));
		var glass = Place(2, 7, TrashType.Glass);
		Drag(food, At(glass));
		Wait(0.5f);
		Assert.Same(Slot(2, 7), food.transform.parent);
		Assert.Same(Slot(1, 7), glass.transform.parent);
		Assert.True(At(glass) == At(Slot(1, 7)));
		Assert.Equal(ItemState.Idle, glass.CurrentState);
	}

	[Fact]
	public void DraggedBinSwapsPlacesWithTheOtherBin()
	{
		StillPlay();
		Bin food = GameScene.Bins[0], glass = GameScene.Bins[1];
		Transform left = food.transform.parent, right = glass.transform.parent;
		Drag(food, At(glass));
		Wait(0.5f);
		Assert.Same(right, food.transform.parent);
		Assert.Same(left, glass.transform.parent);
		Assert.True(At(glass) == At(left));
		Swipe(Place(1, 7, TrashType.Food), 0, -100);
		Wait(1);
		Assert.Equal("10", Score);
		Assert.Equal("3", Lives);
	}

	/// Leaving the column's band while carrying a stack drops the stack at once, before the release.
	[Fact]
	public void LeavingTheColumnWithAStackDropsIt()
	{
		StillPlay();
		Place(0, 8, TrashType.Food);
		Drag(Place(0, 9, TrashType.Food), At(GameScene.Bins[1]), 1);
		Assert.Equal("25", Score);
		Assert.Equal("1/10", Label(0));
	}
}
