using System;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// The start: does the engine's part and no more. It loads the game's scene, runs frames at 60 a
/// second and passes touches read from standard input, one a line, in screen pixels:
/// wait S, tap X Y, drag X1 Y1 X2 Y2 S, show, and the save-me popup's and game-over screen's
/// buttons, which the scene lacks: restore, decline, again.
/// </summary>
public static class Program
{
	public const float Frame = 1f / 60f;

	public static void Main()
	{
		// A fixed seed, so that the same input plays the same round.
		UnityEngine.Random.InitState(1);
		GameScene.Build();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			try
			{
				Console.Write(Run(line));
			}
			catch (FormatException)
			{
				Console.WriteLine("bad line: " + line);
			}
		}
		Console.Write(Hud());
	}

	/// <summary>
	/// Runs one input line and returns what it prints.
	/// </summary>
	public static string Run(string line)
	{
		var w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
			return "";
		switch (w[0] + "/" + w.Length)
		{
			case "wait/2": Wait(Number(w[1])); return "";
			case "tap/3": Drag(Number(w[1]), Number(w[2]), Number(w[1]), Number(w[2]), 0); return "";
			case "drag/6": Drag(Number(w[1]), Number(w[2]), Number(w[3]), Number(w[4]), Number(w[5])); return "";
			case "show/1": return Show();
			case "restore/1": return SaveMe(() => GameController.Instance.RestoreLives(1));
			case "decline/1": return SaveMe(() => GameController.Instance.GameOver(true, 0));
			case "again/1": GameController.Instance.OnReloadScene(); return "";
		}
		throw new FormatException();
	}

	/// <summary>
	/// The save-me popup's buttons act only while it is the open popup: the button closes it, then acts.
	/// </summary>
	static string SaveMe(Action act)
	{
		var popup = PopupStack.CurrentPopup;
		if (popup == null || popup.name != GameScene.Controller.save_MePopup.name + "(Clone)")
			return "the save-me popup is not open\n";
		PopupStack.Instance.ClosePopup();
		act();
		return "";
	}

	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	public static void Wait(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds / Frame); i++)
			Host.Frame(Frame);
	}

	/// <summary>
	/// Presses at the start, moves to the end over the given seconds a frame at a time, and
	/// releases; without a move it is a tap.
	/// </summary>
	public static void Drag(float x1, float y1, float x2, float y2, float seconds)
	{
		UICamera.Press(new Vector2(x1, y1));
		Host.Frame(Frame);
		int steps = (int)Math.Round(seconds / Frame);
		for (int i = 1; i <= steps; i++)
		{
			UICamera.Move(new Vector2(x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps));
			Host.Frame(Frame);
		}
		UICamera.Release();
		Host.Frame(Frame);
	}

	/// <summary>
	/// A world point in the screen's pixels.
	/// </summary>
	public static Vector2 Screen(Vector3 world)
	{
		return new Vector2(world.x * 960 + 540, world.y * 960 + 960);
	}

	static string Hud()
	{
		var c = GameScene.Controller;
		return "score " + c.labelScore.text + ", lives " + c.labelLives.text + ", coins " + c.labelCoins.text + "\n";
	}

	static string Show()
	{
		var s = new StringBuilder(Hud());
		foreach (var bin in GameScene.Bins)
		{
			var at = Screen(bin.transform.position);
			s.AppendFormat(CultureInfo.InvariantCulture, "bin {0} {1} at {2:0} {3:0}\n", bin.trashType, bin.labelCapacity.text, at.x, at.y);
		}
		foreach (var item in GameScene.Root.GetComponentsInChildren<TrashItem>())
		{
			var at = Screen(item.transform.position);
			if (at.y > -200 && at.y < 2120)
				s.AppendFormat(CultureInfo.InvariantCulture, "item {0} {1} at {2:0} {3:0}\n", item.TypeOfTrash, item.CurrentState, at.x, at.y);
		}
		s.AppendLine("popup " + (PopupStack.CurrentPopup != null ? PopupStack.CurrentPopup.name : "none"));
		return s.ToString();
	}
}
