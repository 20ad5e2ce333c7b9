// The start: does Unity's part for the game's scripts. It loads the scene file beside it, runs
// the engine stand-in's frame loop and feeds the player's input from the commands typed on
// standard input (see README.md).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using ALRITRA.Engine.Gfx;
using ALRITRA.Engine.Player;
using ALRITRA.Engine.Localization;

/// <summary>
/// Screen size in pixels that turns touch sides and mouse fractions into positions: a left touch
/// lands at (240, 320) and a right one at (720, 320).
/// </summary>
public static class Program
{
	static readonly Vector2 ScreenSize = new Vector2(960, 640);

	public static int Main()
	{
		Runtime.Reset();
		Runtime.LoadScene(Path.Combine(AppContext.BaseDirectory, "Main.scene.json"));
		// Prints what the scene load logged before the first command is read.
		PrintLog();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// Splits into at most two parts, the command word and everything after it, so "touch
			// left 5" gives "touch" and "left 5".
			string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			string arg = words.Length > 1 ? words[1] : "";
			// A failing command, such as "frames" with no number, prints its exception and the
			// loop goes on to print the log and read the next line.
			try
			{
				switch (words[0])
				{
					case "frames": Runtime.Frames(int.Parse(arg)); break;
					case "click": Click(arg); break;
					case "touch": Touch(arg); break;
					case "mouse": Mouse(arg); break;
					case "scan": metaioCallback.DeliverTrackingEvent(arg); Runtime.Frame(); break;
					case "show": Show(); break;
					// Quitting returns at once, so whatever this command logged is not printed.
					case "quit": return 0;
					default: Console.WriteLine("unknown command: " + words[0]); break;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e);
			}
			PrintLog();
		}
		// End of standard input also ends with 0.
		return 0;
	}

	static void PrintLog()
	{
		foreach (string logLine in Runtime.TakeLog())
			Console.WriteLine(logLine);
	}

	static void Click(string name)
	{
		GameObject target = Runtime.Find(name);
		if (target == null)
			Console.WriteLine("no active object " + name);
		else if (!Runtime.Click(target))
			Console.WriteLine(name + " has no enabled collider");
	}

	static void Touch(string arg)
	{
		string[] parts = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// "left" picks a quarter of the width; any other word picks three quarters.
		float x = parts[0] == "left" ? ScreenSize.x / 4 : ScreenSize.x * 3 / 4;
		// For "touch right 3", the first frame gets Began and the next two get Stationary, then
		// Ended takes a fourth frame.
		int frames = parts.Length > 1 ? int.Parse(parts[1]) : 1;
		Vector2 position = new Vector2(x, ScreenSize.y / 2);
		for (int i = 0; i < frames; i++)
		{
			HostInput.SetTouch(position, i == 0 ? TouchPhase.Began : TouchPhase.Stationary);
			Runtime.Frame();
		}
		// Ended gets a frame of its own before the touches are cleared, so the game sees the
		// release.
		HostInput.SetTouch(position, TouchPhase.Ended);
		Runtime.Frame();
		HostInput.ClearTouches();
	}

	static void Mouse(string arg)
	{
		string[] parts = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// The numbers are shares of the screen: "mouse 0.5 0.25" presses at (480, 160), and a
		// missing second number throws, which Main catches.
		HostInput.PressMouse(new Vector3(float.Parse(parts[0]) * ScreenSize.x, float.Parse(parts[1]) * ScreenSize.y, 0));
		Runtime.Frame();
	}

	static void Show()
	{
		Inventory inventory = PlayerManager.Instance.GetInventory();
		string music = Runtime.PlayingLoopClips().FirstOrDefault(clip => clip.StartsWith("BGM"));
		Console.WriteLine("screen: " + ScreenManager.Instance.CurrentScreen);
		Console.WriteLine("music: " + (music ?? "none"));
		Console.WriteLine("sound: " + (Runtime.LastSound ?? "none"));
		Console.WriteLine("premium: " + inventory.GetBalance(Inventory.Currencies.Premium));
		Console.WriteLine("standard: " + inventory.GetBalance(Inventory.Currencies.Standard));
		CharacterStats.CharacterIDs character = PlayerManager.Instance.SelectedCharacter;
		Console.WriteLine("character: " + (int)character + " " + CharacterStats.GetCharacterName(character));
		PlayerActions player = PlayerActions.Instance;
		// With no PlayerActions instance the run line is skipped.
		if (player != null)
			Console.WriteLine("run: " + player._currentPlayerState + " distance " + player.GetTotalDistance() + " coins " + Coin.getTempCollectAmount());
		// A text counts as shown only when its renderer is enabled, its object is active and this
		// private counter, read by reflection, is above zero.
		FieldInfo pen = typeof(TextRenderer).GetField("quadPen", BindingFlags.NonPublic | BindingFlags.Instance);
		foreach (GameObject go in Runtime.Objects)
		{
			TextRenderer text = go.GetComponent<TextRenderer>();
			if (text != null && text.enabled && Runtime.IsActive(text.gameObject) && (int)pen.GetValue(text) > 0)
				Console.WriteLine("text: " + LocalizationManager.Instance.GetLocalizedString(text.ThisRenderersText) + text.additionalText);
		}
	}
}
