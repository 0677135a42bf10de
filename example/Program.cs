using System;
using UnityEngine;

/// <summary>
/// Starts the game as Unity would: loads StartScreen, then runs frames from an input script read on
/// standard input, a command a line:
///   run N                    run N frames (30 a second), then print a status line
///   down KEY / up KEY        press or release a key (Space, LeftArrow, RightArrow, Return,
///                            Escape, Backspace, RightControl)
///   click X Y                a mouse click at screen pixel X Y (origin bottom left, 1280x720)
///   touch PHASE X Y          a touch (Began, Moved or Ended) at X Y
/// A status line is also printed at each scene load. It ends when the script ends or the game
/// quits. Option: --platform Android (or IPhonePlayer) for the touch controls.
/// </summary>
public static class Program
{
	public static int Main (string[] args)
	{
		var platform = RuntimePlatform.LinuxPlayer;
		int at = Array.IndexOf (args, "--platform");
		if (at >= 0 && at + 1 < args.Length)
			platform = Enum.Parse<RuntimePlatform> (args [at + 1], true);
		Scenes.Start (platform);
		string scene = "";
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine ()) != null) {
			var words = line.Split (new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words [0].StartsWith ("#"))
				continue;
			try {
				switch (words [0]) {
				case "run":
					for (int i = int.Parse (words [1]); i > 0 && !Engine.QuitRequested; i--) {
						Engine.Frame ();
						if (Application.loadedLevelName != scene) {
							scene = Application.loadedLevelName;
							Console.WriteLine (Status.Line ());
						}
					}
					Console.WriteLine (Status.Line ());
					break;
				case "down":
				case "up":
					Input.SetKey (Enum.Parse<KeyCode> (words [1], true), words [0] == "down");
					break;
				case "click":
					Input.Click (float.Parse (words [1]), float.Parse (words [2]));
					break;
				case "touch":
					Input.AddTouch (float.Parse (words [2]), float.Parse (words [3]), Enum.Parse<TouchPhase> (words [1], true));
					break;
				default:
					Console.Error.WriteLine ("unknown command: " + line);
					break;
				}
			} catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException) {
				Console.Error.WriteLine ("bad command: " + line);
			}
		}
		if (Engine.QuitRequested)
			Console.WriteLine ("quit");
		return 0;
	}
}
