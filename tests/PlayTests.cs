/*
 * Plays whole rounds through the helpers Place, Drag, Tap and Wait. Each test starts a round,
 * usually with StillPlay, and puts items into column slots. It then moves them, advances game time
 * and checks the results. Those results are the Score, Lives and Coins labels, the controller's
 * state, Time.timeScale, the popup on top of PopupStack, and what was saved or reported. Throw and
 * DieNearBest build the common moves of dropping items into a bin and dying just short of the best
 * score, while WaitPopup, AssertPaused and AssertResumes check the pause that popups bring. The
 * singletons read here (GameController, PlayerInfo, GameSettings, TrashItemManager) carry state
 * from step to step, so later asserts depend on what earlier throws did.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
	static GameController Game { get { return GameController.Instance; } }
	/// <summary>
	/// Name of the top popup, or null when none is open; opened popups are clones, hence the
	/// "(Clone)" suffix in the names compared below.
	/// </summary>
	static string Popup { get { return PopupStack.CurrentPopup != null ? PopupStack.CurrentPopup.name : null; } }
	/// <summary>
	/// First item under the controller's transferingPanel, where the tutorials below find the item
	/// they lift; null when the panel holds none.
	/// </summary>
	static TrashItem Lifted { get { return Game.transferingPanel.GetComponentInChildren<TrashItem>(); } }
	/// <summary>
	/// Scores sent to the "best_score" board; the cast assumes the active social platform is a
	/// GoogleSocial.
	/// </summary>
	static List<long> Reported { get { return ((GoogleSocial)Social.Active).scores["best_score"]; } }

	/// <summary>
	/// Drags a new item of the type from slot 8 of a column onto the bin under it.
	/// </summary>
	static void Throw(TrashType type, int bin = 0, int times = 1)
	{
		// Each throw places a fresh item in the column with the bin's own index, so bin also picks
		// the column; a times of zero or less throws nothing.
		for (int i = 0; i < times; i++)
		{
			Drag(Place(bin, 8, type), At(GameScene.Bins[bin]));
			Wait(0.2f);
		}
	}

	/// <summary>
	/// Scores four catches, makes the best score 10 more, and loses the three lives.
	/// </summary>
	static void DieNearBest()
	{
		Throw(TrashType.Food, 0, 4);
		// With the best set 10 above the shown score, losing the three lives below ends the round
		// just short of the best, whatever the four catches scored.
		PlayerInfo.Instance.BestScore = int.Parse(Score) + 10;
		// Three Glass items into bin 0 cost the three lives, as in
		// LastLifeLostEndsRoundSavingScoreCoinsAndBest.
		Throw(TrashType.Glass, 0, 3);
	}

	static void WaitPopup()
	{
		// Polls at most 60 times 0.25 s, which is 15 s of game time, and returns quietly if no
		// popup opens, so the caller's asserts then fail on the null name.
		for (int i = 0; i < 60 && Popup == null; i++)
			Wait(0.25f);
	}

	static void AssertPaused()
	{
		// A pause must show both in the controller's state and in a zero time scale.
		Assert.Equal(GameState.Pause, Game.currentStateGame);
		Assert.Equal(0, Time.timeScale);
	}

	static void AssertResumes()
	{
		// The popup must already be gone, while the play state and full time scale are checked
		// only after 0.6 s.
		Assert.Null(Popup);
		Wait(0.6f);
		Assert.Equal(GameState.Play, Game.currentStateGame);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void FullBinTakesNoMoreAndTapEmptiesItPayingTheBonus()
	{
		StillPlay();
		var bin = GameScene.Bins[0];
		Throw(TrashType.Food);
		// Tapping a bin that holds one item does not empty it: the label still reads 1/10 a second
		// later.
		Tap(bin);
		Wait(1);
		Assert.Equal("1/10", bin.labelCapacity.text);
		Throw(TrashType.Food, 0, 9);
		Assert.Equal("10/10", bin.labelCapacity.text);
		var score = int.Parse(Score);
		// An eleventh item into the full bin costs a life and adds no score.
		Throw(TrashType.Food);
		Assert.Equal("2", Lives);
		Assert.Equal(score, int.Parse(Score));
		// Tapping the full bin pays 50 at once, but its label reads 0/10 only after the one-second
		// wait.
		Tap(bin);
		Assert.Equal(score + 50, int.Parse(Score));
		Wait(1);
		Assert.Equal("0/10", bin.labelCapacity.text);
	}

	[Fact]
	public void ToxicTapPaysCoinsAndToxicInBinEndsRound()
	{
		StillPlay();
		// Tapping a toxic item in a slot pays coins (the label then reads 5), while one thrown
		// into bin 2 takes the lives to 0 and ends the round.
		Tap(Place(1, 8, TrashType.Toxic));
		Wait(0.5f);
		Assert.Equal("5", Coins);
		Throw(TrashType.Toxic, 2);
		Wait(2);
		Assert.Equal("0", Lives);
		Assert.Equal(GameState.GameOver, Game.currentStateGame);
		// Exactly one GameOver message is expected, and both the games-played count and the
		// tutorial counter step to 1.
		Assert.Equal(new[] { "GameOver" }, Messages);
		Assert.Equal(new[] { 1, 1 }, new[] { PlayerInfo.Instance.GamesPlayed, PlayerPrefsExt.GetInt("CountGameForTutorial") });
	}

	[Fact]
	public void HeapTapSplitsIntoItemsInEmptySlotsNearIt()
	{
		StillPlay();
		var heap = Place(1, 8, TrashType.Heap);
		var at = heap.transform.position;
		Tap(heap);
		Wait(0.5f);
		Assert.Equal(ItemState.InCache, heap.CurrentState);
		// Only items under a ColumnController count, so items elsewhere under Root are left out; 2
		// or 3 pieces each sit 0.26 to 0.27 from where the heap was, and none is a heap.
		var items = GameScene.Root.GetComponentsInChildren<TrashItem>().Where(i => i.GetComponentInParent<ColumnController>() != null).ToList();
		Assert.InRange(items.Count, 2, 3);
		Assert.All(items, i => Assert.InRange((i.transform.position - at).magnitude, 0.26f, 0.27f));
		Assert.All(items, i => Assert.NotEqual(TrashType.Heap, i.TypeOfTrash));
	}

	/// <summary>
	/// A heap at the top with one empty slot in reach splits into one piece.
	/// </summary>
	[Fact]
	public void HeapTapWithFewEmptySlotsSplitsIntoFewerPieces()
	{
		StillPlay();
		// Fills every slot of every column except slots 9 and 10 of column 0, then puts the heap
		// in slot 10, leaving slot 9 as the one empty slot.
		for (int c = 0; c < GameScene.Columns; c++)
			for (int s = 0; s < 11; s++)
				if (c > 0 || s < 9)
					Place(c, s, TrashType.Food);
		var heap = Place(0, 10, TrashType.Heap);
		Tap(heap);
		Wait(0.5f);
		Assert.Equal(ItemState.InCache, heap.CurrentState);
		// Child 1 of the column's FirstPart is slot 9, by the child = 10 − slot mapping the next
		// test writes out.
		Assert.NotNull(GameScene.ColumnControllers[0].FirstPart.transform.GetChild(1).GetComponentInChildren<TrashItem>());
	}

	/// <summary>
	/// A heap whose neighbouring slots are full splits into the empty slots two rows away.
	/// </summary>
	[Fact]
	public void HeapTapReachesEmptySlotsBeyondFullNeighbours()
	{
		StillPlay();
		// Fills the 3 by 3 block of columns 0 to 2 and slots 6 to 8 except its centre, column 1
		// slot 7, where the heap then goes.
		for (int c = 0; c < 3; c++)
			for (int s = 6; s < 9; s++)
				if (c != 1 || s != 7)
					Place(c, s, TrashType.Food);
		Tap(Place(1, 7, TrashType.Heap));
		Wait(0.5f);
		var part = GameScene.ColumnControllers[1].FirstPart.transform;
		// Slots 5 and 9, two slots either side of the heap in its own column, are children 5 and 1
		// of FirstPart.
		Assert.NotNull(part.GetChild(10 - 5).GetComponentInChildren<TrashItem>());
		Assert.NotNull(part.GetChild(10 - 9).GetComponentInChildren<TrashItem>());
	}

	[Fact]
	public void CatchesMoveThroughLevelsAndDrawToxicAndHeapAtTheirFrequencies()
	{
		StillPlay();
		var column = GameScene.ColumnControllers[3];
		var tween = column.SecondPart.GetComponent<TweenPosition>();
		var drawn = new List<string>();
		for (int i = 0; i < 25; i++)
		{
			// c = i / 10 sends catches 0 to 9 to column and bin 0, catches 10 to 19 to column and
			// bin 1, and catches 20 to 24 to column and bin 2, each item matching its bin's type.
			int c = i / 10;
			var item = Place(c, 8, GameScene.BinTypes[c]);
			drawn.Add(item.spriteObject.spriteName);
			// Only column 3 is watched. Its randomRange and tween duration are read just before
			// and just after the tenth catch, stepping from 6 and 19–22 to 5 and 17–20. After all
			// 25 catches they end at 5 and 15–18.
			if (i == 9)
			{
				Assert.Equal(6, column.randomRange);
				Assert.InRange(tween.duration, 19, 22);
			}
			Drag(item, At(GameScene.Bins[c]));
			Wait(0.2f);
			if (i == 9)
			{
				Assert.Equal(5, column.randomRange);
				Assert.InRange(tween.duration, 17, 20);
			}
		}
		Assert.Equal(5, column.randomRange);
		Assert.InRange(tween.duration, 15, 18);
		// Place keeps the sprite the pool drew, so it tells what the catches made come next.
		Assert.Equal("Toxic_1", drawn[15]);
		Assert.Equal("Heap_1", drawn[20]);
		// Indices 15 and 20 are the 16th and 21st items, and these two are the only toxic or heap
		// sprites among all 25.
		Assert.Equal(2, drawn.Count(d => d == "Toxic_1" || d == "Heap_1"));
	}

	[Fact]
	public void LastLifeLostEndsRoundSavingScoreCoinsAndBest()
	{
		PlayerInfo.Instance.Balance = 7;
		StillPlay();
		Throw(TrashType.Food);
		Throw(TrashType.Glass, 0, 3);
		Wait(2);
		Assert.Equal(GameState.GameOver, Game.currentStateGame);
		Assert.Equal(new[] { "GameOver" }, Messages);
		var p = PlayerInfo.Instance;
		// Starting from a balance of 7, the one catch leaves score and best at 10 and the balance
		// at 8, and this first round is counted once.
		Assert.Equal(new[] { 10, 10, 8, 1 }, new[] { p.Score, p.BestScore, p.Balance, p.GamesPlayed });
		// The round's score of 10 is the only one sent to the board.
		Assert.Equal(new long[] { 10 }, Reported);
	}

	[Fact]
	public void SaveMeNearBestPausesAndRestoreResumesOncePerRound()
	{
		StillPlay();
		DieNearBest();
		Wait(2);
		// After the wait the SaveMe popup is up and the game is paused, and no GameOver message
		// has gone out yet.
		Assert.Equal("SaveMePopup(Clone)", Popup);
		AssertPaused();
		Assert.Empty(Messages);
		// Program.Run("restore") resumes the round with one life.
		Program.Run("restore");
		AssertResumes();
		Assert.Equal("1", Lives);
		// Losing that life ends the round without a second SaveMe popup.
		Throw(TrashType.Glass);
		Wait(2);
		Assert.Null(Popup);
		Assert.Equal(GameState.GameOver, Game.currentStateGame);
		Assert.Contains("GameOver", Messages);
	}

	[Fact]
	public void AgainStartsNewRoundAfterGameOver()
	{
		StillPlay();
		Throw(TrashType.Food);
		// GameOver(true, 0) ends the round directly; the games-played count is read after it, so
		// the assert below shows that "again" adds none.
		Game.GameOver(true, 0);
		Wait(0.5f);
		var played = PlayerInfo.Instance.GamesPlayed;
		Program.Run("again");
		Wait(0.5f);
		Assert.Equal(GameState.Play, Game.currentStateGame);
		Assert.Equal(1, Time.timeScale);
		// The new round shows score 0, three lives and coins at 1, while PlayerInfo still holds
		// the last round's score of 10.
		Assert.Equal(new[] { "0", "3", "1" }, new[] { Score, Lives, Coins });
		Assert.Equal(10, PlayerInfo.Instance.Score);
		Assert.Equal(new[] { played, 1 }, new[] { PlayerInfo.Instance.GamesPlayed, PlayerInfo.Instance.BalanceInGames });
		// Column 0 holds items again, so the new round has placed items.
		Assert.NotEmpty(GameScene.ColumnControllers[0].GetComponentsInChildren<TrashItem>());
	}

	[Fact]
	public void LearnToPlayPopupPausesLiftsFirstItemAndDraggingItResumes()
	{
		Play(tutorials: true);
		WaitPopup();
		// With tutorials on, the LearnToPlay popup opens and pauses the game, and half a second
		// later its first item sits on transferingPanel.
		Assert.Equal("LearnToPlayPopup(Clone)", Popup);
		AssertPaused();
		Wait(0.5f);
		var item = Lifted;
		Assert.NotNull(item);
		// Dragging the item 100 units down puts it back under a SlotController and closes the
		// popup.
		Drag(item, At(item) + new Vector2(0, -100));
		Assert.NotNull(item.transform.parent.GetComponent<SlotController>());
		AssertResumes();
		// On the next launch the popup does not come back within 5 s.
		NewLaunch();
		Play(tutorials: true);
		Wait(5);
		Assert.Null(Popup);
	}

	[Fact]
	public void HeapAndToxicTutorialsLiftTheItemAndTapResumes()
	{
		// LearnToPlay is off and both heap and toxic making are on, so only those two tutorials
		// open; their order isn't fixed, hence the sort before comparing.
		GameSettings.Instance.IsPlayLearnToPlay = false;
		TrashItemManager.Instance.isMakeHeap = TrashItemManager.Instance.isMakeToxic = true;
		Play(tutorials: true);
		var seen = new List<string>();
		for (int n = 0; n < 2; n++)
		{
			WaitPopup();
			AssertPaused();
			Wait(0.5f);
			seen.Add(Popup + Lifted.TypeOfTrash);
			Tap(Lifted);
			AssertResumes();
		}
		seen.Sort();
		Assert.Equal(new[] { "HeapPopup(Clone)Heap", "ToxicPopup(Clone)Toxic" }, seen);
		// Both tutorial flags end false once each tutorial has been shown.
		Assert.False(GameSettings.Instance.IsPlayHeapTutorial || GameSettings.Instance.IsPlayToxicTutorial);
	}

	/// <summary>
	/// A toxic tutorial dismissed by dragging the item leaves it tappable: the tap sends it to the coins.
	/// </summary>
	[Fact]
	public void ToxicTutorialDismissedByDragLeavesTheItemTappable()
	{
		GameSettings.Instance.IsPlayLearnToPlay = false;
		TrashItemManager.Instance.isMakeToxic = true;
		Play(tutorials: true);
		WaitPopup();
		Wait(0.5f);
		var item = Lifted;
		Drag(item, At(item) + new Vector2(0, -100));
		AssertResumes();
		Tap(item);
		Assert.Equal(ItemState.Parking, item.CurrentState);
	}

	[Fact]
	public void BinFullTutorialLiftsTheBinAndTapResumes()
	{
		Play();
		// The bin tutorial flag is set after Play has started the round; ten catches then fill bin
		// 0 and open ReloadBinPopup.
		GameSettings.Instance.IsPlayBinTutorial = true;
		Still();
		Wait(2);
		Throw(TrashType.Food, 0, 10);
		Assert.Equal("ReloadBinPopup(Clone)", Popup);
		AssertPaused();
		Wait(0.5f);
		var bin = GameScene.Bins[0];
		// While the popup is up, the bin is moved under transferingPanel; the tap returns it to
		// its holder BinHolder0 and clears the flag.
		Assert.Equal(Game.transferingPanel.transform, bin.transform.parent);
		Tap(bin);
		Assert.Equal("BinHolder0", bin.transform.parent.name);
		AssertResumes();
		Assert.False(GameSettings.Instance.IsPlayBinTutorial);
	}

	[Fact]
	public void SlideGrabTutorialOpensAtTheStartOfTheSecondRoundAndItsButtonResumes()
	{
		Play(tutorials: true);
		// No popup opens in the first round. After that round ends and the game relaunches,
		// SlideGrabPopup opens as the second round starts, with time stopped and its flag already
		// cleared.
		Assert.Null(Popup);
		Game.GameOver(true, 0);
		Wait(0.5f);
		NewLaunch();
		Play(tutorials: true);
		Assert.Equal("SlideGrabPopup(Clone)", Popup);
		Assert.Equal(0, Time.timeScale);
		Assert.False(GameSettings.Instance.IsPlaySlideGrabTutorial);
		Wait(0.5f);
		// Tapping the popup's UIButton closes it and resumes play.
		Tap(PopupStack.CurrentPopup.GetComponentInChildren<UIButton>());
		AssertResumes();
	}

	[Fact]
	public void UnlimitedBinNeverFillsAndLongCombosPayTheTopTier()
	{
		// bin_food_3 gives bin 0 no capacity: eleven catches cost no life, and the capacity label
		// stays hidden.
		BinItemsManager.Instance.SetItem("bin_food_3");
		StillPlay();
		Throw(TrashType.Food, 0, 11);
		Assert.Equal("3", Lives);
		Assert.False(GameScene.Bins[0].labelCapacity.gameObject.activeSelf);
		// 110 is eleven catches at the 10 points one catch gives; the 175 on top is 5, then 10,
		// then eight times 20, the pay the test name calls combos.
		Assert.Equal(110 + 5 + 10 + 20 * 8, int.Parse(Score));
	}

	[Fact]
	public void SaveMeDeclinedOrOutsideTheRangeEndsTheRound()
	{
		StillPlay();
		DieNearBest();
		Assert.Equal("SaveMePopup(Clone)", Popup);
		var score = int.Parse(Score);
		// Declining ends the round at once with one GameOver and keeps the shown score in
		// PlayerInfo.
		Program.Run("decline");
		Wait(0.5f);
		Assert.Equal(GameState.GameOver, Game.currentStateGame);
		Assert.Equal(new[] { "GameOver" }, Messages);
		Assert.Equal(score, PlayerInfo.Instance.Score);
		Program.Run("again");
		Still();
		// In the new round the score stays 0, at least 10 below the best, so losing all lives ends
		// it with no SaveMe popup and a second GameOver.
		Throw(TrashType.Glass, 0, 3);
		Wait(2);
		Assert.Null(Popup);
		Assert.Equal(new[] { "GameOver", "GameOver" }, Messages);
	}
}
