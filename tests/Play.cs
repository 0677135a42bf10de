using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Starts the game the way the example program does and drives it through the engine's input; a
/// test built on it fails if the engine logged an exception.
/// </summary>
public abstract class Play : IDisposable
{
	protected readonly string Prefs = Path.GetTempFileName ();

	protected Play ()
	{
		PlayerPrefs.FilePath = Prefs;
		UnityEngine.Random.InitState (7);
	}

	public virtual void Dispose ()
	{
		File.Delete (Prefs);
		Assert.Equal (0, Engine.Exceptions);
	}

	/// <summary>
	/// The title, after its first frames; unpaced frames suit what no wall clock times.
	/// </summary>
	protected static void Title (bool paced = true, RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
	{
		Scenes.Start (platform);
		Engine.Pace = paced;
		Frames (3);
	}

	/// <summary>
	/// From the title into a new game by Enter, as a player starts one.
	/// </summary>
	protected static void NewGame (bool paced = true, RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
	{
		Title (paced, platform);
		Press (KeyCode.Return);
		Frames (3);
		Assert.Equal ("Game", Application.loadedLevelName);
	}

	protected static void Frames (int count)
	{
		for (int i = 0; i < count; i++)
			Engine.Frame ();
	}

	protected static void Seconds (float seconds)
	{
		Frames ((int)Math.Ceiling (seconds * Application.targetFrameRate));
	}

	protected static void Press (KeyCode key)
	{
		Input.SetKey (key, true);
		Frames (1);
		Input.SetKey (key, false);
		Frames (1);
	}

	/// <summary>
	/// A mouse click on the screen point where an object is.
	/// </summary>
	protected static void Click (GameObject target)
	{
		var screen = Camera.main.WorldToScreenPoint (target.transform.position);
		Input.Click (screen.x, screen.y);
		Frames (1);
	}

	protected static T[] All<T> () where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectsOfType<T> ();
	}

	protected static int Visible<T> () where T : Component
	{
		return All<T> ().Count (c => c.GetComponent<Renderer> ().isVisible);
	}

	protected static bool Shown (GameObject go)
	{
		return go.activeSelf && go.GetComponent<Renderer> ().enabled;
	}

	/// <summary>
	/// Things of the given types touching the point together for a moment, as a shot or a ship
	/// would.
	/// </summary>
	protected static void Hit (Vector3 at, params EObjType[] types)
	{
		var probes = new System.Collections.Generic.List<GameObject> ();
		foreach (var type in types) {
			var probe = new GameObject ("Probe" + type);
			probe.transform.position = at;
			probe.AddComponent<CircleCollider2D> ().radius = 0.2f;
			probe.AddComponent<Base> ().BaseObjType = type;
			probes.Add (probe);
		}
		Frames (2);
		foreach (var probe in probes)
			probe.SetActive (false);
	}

	/// <summary>
	/// An enemy from the pool, brought in at a point.
	/// </summary>
	protected static Enemy SpawnEnemy (Vector3 at)
	{
		var enemy = Enemy.EnimiesInative.First ();
		Enemy.ReUse (at);
		Frames (2);
		return enemy;
	}

	/// <summary>
	/// Drops a capsule of the given kind on the ship, which flies into it.
	/// </summary>
	protected static void Pickup (EItemType type, int count)
	{
		var item = Item.ItemsInative.First ();
		Item.ReUse (SpaceShip.Current.transform.position);
		item.itemType = type;
		item.ItemCount = count;
		Frames (3);
	}
}
