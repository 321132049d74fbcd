using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh install: a new world, clean prefs, a fixed seed, and the catalogue's
/// managers reloaded. Play builds the example's scene, as the program does.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly List<string> Messages = new List<string>();

	protected GameTest()
	{
		NewLaunch();
		PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "game-tests-prefs.json");
		PlayerPrefs.DeleteAll();
		UnityEngine.Random.InitState(3);
		HeartsManager.Instantiate();
		BinItemsManager.Instantiate();
		TrashItemManager.Instantiate();
		BillingStore.Paid = false;
		Prime31.Chartboost.interstitialsShown = 0;
		GA.events.Clear();
		Messenger.AddListener("GameOver", OnGameOver);
	}

	public virtual void Dispose()
	{
		Messenger.RemoveListener("GameOver", OnGameOver);
		Host.Reset();
	}

	void OnGameOver()
	{
		Messages.Add("GameOver");
	}

	/// <summary>
	/// The app starts again: the engine's objects go and PlayerInfo is made anew, counting the launch.
	/// </summary>
	protected static void NewLaunch()
	{
		Host.Reset();
		typeof(PlayerInfo).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	/// <summary>
	/// Marks every tutorial as played, so a round runs without popups.
	/// </summary>
	protected static void TutorialsPlayed()
	{
		var s = GameSettings.Instance;
		s.IsPlayLearnToPlay = s.IsPlayHeapTutorial = s.IsPlayToxicTutorial = s.IsPlayBinTutorial = s.IsPlaySlideGrabTutorial = false;
	}

	protected static void Play(bool tutorials = false)
	{
		if (!tutorials)
			TutorialsPlayed();
		GameScene.Build();
		Host.Frame(Program.Frame);
	}

	/// <summary>
	/// Stops the columns with the game's own pause and returns their items to the pool, so a test
	/// places what it needs.
	/// </summary>
	protected static void Still()
	{
		GameController.Instance.currentStateGame = GameState.Pause;
		foreach (var column in GameScene.ColumnControllers)
			CacheManager.Instance.AddItem(column.gameObject);
	}

	/// <summary>
	/// Starts a round, stops and empties its columns (Still) and lets two seconds pass.
	/// </summary>
	protected static void StillPlay()
	{
		Play();
		Still();
		Wait(2);
	}

	/// <summary>
	/// Puts a pooled item of the type in a slot of a column's on-screen part, as a column fills
	/// its slots. Slots count from the bottom: slot 4 sits at the bins' height, each slot above is
	/// 256 pixels higher.
	/// </summary>
	protected static TrashItem Place(int column, int slot, TrashType type)
	{
		var item = CacheManager.Instance.NextItem();
		item.parent = GameScene.ColumnControllers[column].FirstPart.transform.GetChild(10 - slot);
		item.localPosition = Vector3.zero;
		item.localScale = Vector3.one;
		var trash = item.GetComponent<TrashItem>();
		trash.configurate = TrashItemManager.Instance.GetConfigTrashItem(type);
		return trash;
	}

	protected static Vector2 At(Component c)
	{
		return Program.Screen(c.transform.position);
	}

	protected static void Drag(Component from, Vector2 to, float seconds = 0.3f)
	{
		var a = At(from);
		Program.Drag(a.x, a.y, to.x, to.y, seconds);
	}

	protected static void Tap(Component c)
	{
		Drag(c, At(c), 0);
	}

	protected static void Wait(float seconds)
	{
		Program.Wait(seconds);
	}

	protected static string Score { get { return GameScene.Controller.labelScore.text; } }
	protected static string Lives { get { return GameScene.Controller.labelLives.text; } }
	protected static string Coins { get { return GameScene.Controller.labelCoins.text; } }
}
