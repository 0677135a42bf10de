// Stand-in for the Unity engine: time, application, screen, input set by the host, saved
// preferences, resources and the yield instructions of coroutines. Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class AsyncOperation : YieldInstruction
	{
	}

	public static class Time
	{
		public static float deltaTime;
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
		/// <summary>
		/// Game time, scaled by timeScale.
		/// </summary>
		public static float time;
		public static float unscaledTime;

		internal static void Reset ()
		{
			deltaTime = time = unscaledTime = 0;
			timeScale = 1;
		}
	}

	public enum RuntimePlatform
	{
		LinuxPlayer,
		Android,
		IPhonePlayer,
		WP8Player
	}

	public static class Application
	{
		public static string loadedLevelName = "";
		public static int loadedLevel = -1;
		public static int targetFrameRate = -1;
		public static bool runInBackground;
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

		/// <summary>
		/// Loads at the start of the next frame.
		/// </summary>
		public static void LoadLevel (string name)
		{
			Engine.Load (name);
		}

		public static AsyncOperation LoadLevelAsync (string name)
		{
			Engine.Load (name);
			return new AsyncOperation ();
		}

		public static void Quit ()
		{
			Engine.QuitRequested = true;
		}

		internal static void Reset ()
		{
			loadedLevelName = "";
			loadedLevel = -1;
			targetFrameRate = -1;
			platform = RuntimePlatform.LinuxPlayer;
		}
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	public enum KeyCode
	{
		A,
		Backspace,
		Escape,
		LeftArrow,
		Return,
		RightArrow,
		RightControl,
		Space
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Ended
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>
	/// The host presses and releases keys, clicks and touches between frames; a press, release,
	/// click or touch is seen for one frame.
	/// </summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode> (), down = new HashSet<KeyCode> (), up = new HashSet<KeyCode> ();
		static bool clicked;

		public static Vector3 mousePosition;
		public static Touch[] touches = new Touch[0];

		public static int touchCount {
			get { return touches.Length; }
		}

		public static bool GetKey (KeyCode key)
		{
			return held.Contains (key);
		}

		public static bool GetKeyDown (KeyCode key)
		{
			return down.Contains (key);
		}

		public static bool GetKeyUp (KeyCode key)
		{
			return up.Contains (key);
		}

		public static bool GetMouseButtonDown (int button)
		{
			return button == 0 && clicked;
		}

		public static void SetKey (KeyCode key, bool pressed)
		{
			if (pressed && held.Add (key))
				down.Add (key);
			if (!pressed && held.Remove (key))
				up.Add (key);
		}

		public static void Click (float x, float y)
		{
			mousePosition = new Vector3 (x, y, 0);
			clicked = true;
		}

		public static void AddTouch (float x, float y, TouchPhase phase)
		{
			touches = touches.Concat (new[] { new Touch { position = new Vector2 (x, y), phase = phase } }).ToArray ();
		}

		internal static void EndFrame ()
		{
			down.Clear ();
			up.Clear ();
			clicked = false;
			touches = new Touch[0];
		}

		internal static void Reset ()
		{
			held.Clear ();
			EndFrame ();
		}
	}

	/// <summary>
	/// Kept in a plain key=value file: PLAYERPREFS_FILE names it, else PlayerPrefs.txt in the
	/// working folder.
	/// </summary>
	public static class PlayerPrefs
	{
		public static string FilePath = Environment.GetEnvironmentVariable ("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt";

		static Dictionary<string, string> Read ()
		{
			if (!File.Exists (FilePath))
				return new Dictionary<string, string> ();
			return File.ReadAllLines (FilePath).Select (l => l.Split (new[] { '=' }, 2)).Where (p => p.Length == 2)
				.GroupBy (p => p [0]).ToDictionary (g => g.Key, g => g.Last () [1]);
		}

		public static int GetInt (string key)
		{
			int value;
			return Read ().TryGetValue (key, out var text) && int.TryParse (text, out value) ? value : 0;
		}

		public static void SetInt (string key, int value)
		{
			var all = Read ();
			all [key] = value.ToString ();
			File.WriteAllLines (FilePath, all.Select (p => p.Key + "=" + p.Value));
		}
	}

	/// <summary>
	/// Gives a blank placeholder named after the path.
	/// </summary>
	public static class Resources
	{
		public static T Load<T> (string path) where T : Object, new()
		{
			return new T { name = path };
		}
	}

	public static class LayerMask
	{
		/// <summary>
		/// Unity's built-in layers; the host adds the project's own.
		/// </summary>
		public static readonly List<string> Names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		public static int NameToLayer (string name)
		{
			return Names.IndexOf (name);
		}
	}
}
