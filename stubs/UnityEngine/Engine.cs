// Stand-in for the Unity engine: the player loop that a host drives. It loads scenes that the host
// builds in code, sends the scripts their messages, runs coroutines, fixed steps, triggers,
// animations and visibility, frame by frame. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal float until;
		internal long stamp;
		internal bool stopped;
	}

	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject> ();
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>> ();
		static readonly List<Coroutine> coroutines = new List<Coroutine> ();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo> ();
		static readonly HashSet<long> contacts = new HashSet<long> ();
		static readonly Stopwatch clock = Stopwatch.StartNew ();
		static string pending;
		static float fixedTime;
		static long tick, updateTick;

		/// <summary>
		/// Exceptions and errors logged while running the scripts.
		/// </summary>
		public static int Exceptions { get; private set; }

		/// <summary>
		/// Frames wait for real time at Application.targetFrameRate, since the scripts read the clock.
		/// </summary>
		public static bool Pace = true;

		public static bool QuitRequested { get; internal set; }

		public static int FrameCount { get; private set; }

		/// <summary>
		/// Registers a scene builder by name, in build order.
		/// </summary>
		public static void AddScene (string name, Action build)
		{
			scenes.Add (new KeyValuePair<string, Action> (name, build));
		}

		/// <summary>
		/// Forgets every object, scene, coroutine and setting, for a fresh start.
		/// </summary>
		public static void Reset ()
		{
			foreach (var go in objects)
				Destroy (go);
			objects.Clear ();
			scenes.Clear ();
			coroutines.Clear ();
			contacts.Clear ();
			pending = null;
			fixedTime = 0;
			Exceptions = 0;
			FrameCount = 0;
			QuitRequested = false;
			Time.Reset ();
			Input.Reset ();
			Application.Reset ();
		}

		internal static void Load (string name)
		{
			pending = name;
		}

		internal static IEnumerable<GameObject> Live ()
		{
			return objects.Where (g => g.activeSelf && !g.destroyed);
		}

		static IEnumerable<T> LiveComponents<T> () where T : Component
		{
			return Live ().SelectMany (g => g.components.OfType<T> ()).ToList ();
		}

		internal static void LogError (string message)
		{
			Exceptions++;
			Console.Error.WriteLine (message);
		}

		public static void Frame ()
		{
			long started = clock.ElapsedTicks;
			if (pending != null)
				LoadPending ();
			AwakeAll ();
			foreach (var mb in LiveComponents<MonoBehaviour> ())
				StartIfNeeded (mb);

			float rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
			// Unity measures deltaTime from the real time each frame took. Here it is fixed at one
			// over the target rate (60 when none is set), times timeScale.
			Time.deltaTime = 1f / rate * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.unscaledTime += 1f / rate;
			while (Time.timeScale > 0 && fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f) {
				fixedTime += Time.fixedDeltaTime;
				Broadcast ("FixedUpdate");
				Triggers ();
				Resume (c => c.wait is WaitForFixedUpdate);
			}
			updateTick = ++tick;
			// Unity also sends LateUpdate after Update and animation, and OnGUI while rendering.
			// This loop sends neither message.
			Broadcast ("Update");
			Resume (c => c.wait == null ? c.stamp < updateTick : c.wait is WaitForSeconds && Time.time >= c.until - 1e-5f);
			foreach (var animation in LiveComponents<Animation> ())
				animation.Advance (Time.deltaTime);
			foreach (var animator in LiveComponents<Animator> ())
				animator.Advance (Time.deltaTime);
			Visibility ();
			Resume (c => c.wait is WaitForEndOfFrame);
			Input.EndFrame ();
			FrameCount++;
			if (Pace) {
				long frameTicks = (long)(Stopwatch.Frequency / rate);
				long left = started + frameTicks - clock.ElapsedTicks;
				if (left > 0)
					Thread.Sleep (TimeSpan.FromSeconds ((double)left / Stopwatch.Frequency));
			}
		}

		static void LoadPending ()
		{
			string name = pending;
			pending = null;
			int index = scenes.FindIndex (s => s.Key == name);
			if (index < 0) {
				LogError ("Scene '" + name + "' couldn't be loaded: it is not registered.");
				return;
			}
			foreach (var go in objects.Where (g => !g.keep).ToList ())
				Destroy (go);
			objects.RemoveAll (g => g.destroyed);
			contacts.Clear ();
			Application.loadedLevelName = name;
			Application.loadedLevel = index;
			scenes [index].Value ();
			foreach (var go in Live ().ToList ())
				PlayAutomatically (go);
		}

		static void Destroy (GameObject go)
		{
			go.destroyed = true;
			foreach (var c in go.components)
				c.destroyed = true;
			StopCoroutines (go);
		}

		static void AwakeAll ()
		{
			foreach (var go in Live ().ToList ())
				Awake (go);
		}

		static void Awake (GameObject go)
		{
			foreach (var mb in go.components.OfType<MonoBehaviour> ().ToList ()) {
				if (!mb.awoken && go.activeSelf) {
					mb.awoken = true;
					Send (mb, "Awake");
				}
			}
		}

		static void StartIfNeeded (MonoBehaviour mb)
		{
			if (!mb.started && mb.awoken && mb.enabled && mb.gameObject.activeSelf && !mb.destroyed) {
				mb.started = true;
				Send (mb, "Start");
			}
		}

		internal static void Activated (GameObject go)
		{
			Awake (go);
			PlayAutomatically (go);
			foreach (var animator in go.components.OfType<Animator> ())
				animator.Restart ();
		}

		static void PlayAutomatically (GameObject go)
		{
			foreach (var animation in go.components.OfType<Animation> ())
				if (animation.playAutomatically && animation.clip != null)
					animation.Play ();
		}

		internal static void Deactivated (GameObject go)
		{
			StopCoroutines (go);
			foreach (var animation in go.components.OfType<Animation> ())
				animation.Stop ();
			foreach (var renderer in go.components.OfType<Renderer> ())
				renderer.wasVisible = false;
		}

		/// <summary>
		/// Sends a message to the enabled behaviours of active objects, starting them first if needed.
		/// </summary>
		static void Broadcast (string message)
		{
			foreach (var mb in LiveComponents<MonoBehaviour> ()) {
				if (!mb.enabled || !mb.gameObject.activeSelf || mb.destroyed)
					continue;
				StartIfNeeded (mb);
				Send (mb, message);
			}
		}

		/// <summary>
		/// Sends a message to every behaviour of the object, enabled or not.
		/// </summary>
		internal static void SendToAll (GameObject go, string message, params object[] args)
		{
			foreach (var mb in go.components.OfType<MonoBehaviour> ().ToList ())
				if (go.activeSelf && !go.destroyed)
					Send (mb, message, args);
		}

		static void Send (MonoBehaviour mb, string message, params object[] args)
		{
			var type = mb.GetType ();
			string key = type.FullName + "." + message;
			if (!methods.TryGetValue (key, out var method)) {
				for (var t = type; t != null && method == null; t = t.BaseType)
					method = t.GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
						null, args.Select (a => a.GetType ()).ToArray (), null);
				methods [key] = method;
			}
			if (method == null)
				return;
			try {
				var result = method.Invoke (mb, args);
				if (result is IEnumerator routine)
					StartCoroutine (mb, routine);
			} catch (TargetInvocationException e) {
				LogError (e.InnerException.ToString ());
			}
		}

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeSelf || owner.destroyed) {
				LogError ("Coroutine couldn't be started because the game object '" + owner.gameObject.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add (c);
			Step (c);
			return c;
		}

		static void Step (Coroutine c)
		{
			bool more;
			try {
				more = c.routine.MoveNext ();
			} catch (Exception e) {
				LogError (e.ToString ());
				more = false;
			}
			if (!more || c.stopped) {
				coroutines.Remove (c);
				return;
			}
			c.wait = c.routine.Current;
			c.stamp = tick;
			if (c.wait is WaitForSeconds seconds)
				c.until = Time.time + seconds.seconds;
		}

		/// <summary>
		/// Resumes the coroutines that are ready and yielded before this point of the frame.
		/// </summary>
		static void Resume (Func<Coroutine, bool> ready)
		{
			tick++;
			foreach (var c in coroutines.Where (ready).ToList ())
				if (!c.stopped && c.stamp < tick)
					Step (c);
		}

		internal static void StopCoroutines (MonoBehaviour owner)
		{
			foreach (var c in coroutines.Where (c => c.owner == (object)owner).ToList ()) {
				c.stopped = true;
				coroutines.Remove (c);
			}
		}

		static void StopCoroutines (GameObject go)
		{
			foreach (var mb in go.components.OfType<MonoBehaviour> ())
				StopCoroutines (mb);
		}

		/// <summary>
		/// Circle overlaps between enabled colliders; a new overlap sends OnTriggerEnter2D to both.
		/// </summary>
		static void Triggers ()
		{
			// Unity sends OnTriggerEnter2D only when one collider of the pair is a trigger and one
			// has a Rigidbody2D, and it also sends Stay and Exit messages. This stub checks
			// neither condition and sends only the enter message.
			var colliders = LiveComponents<Collider2D> ().Where (c => c.enabled).ToList ();
			var now = new HashSet<long> ();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider2D a = colliders [i], b = colliders [j];
					if (!a.Overlaps (b))
						continue;
					long key = ((long)a.GetInstanceID () << 32) | (uint)b.GetInstanceID ();
					now.Add (key);
					if (contacts.Contains (key))
						continue;
					SendToAll (a.gameObject, "OnTriggerEnter2D", b);
					SendToAll (b.gameObject, "OnTriggerEnter2D", a);
				}
			}
			contacts.Clear ();
			contacts.UnionWith (now);
		}

		static void Visibility ()
		{
			foreach (var renderer in LiveComponents<Renderer> ()) {
				bool visible = renderer.isVisible;
				if (visible == renderer.wasVisible)
					continue;
				renderer.wasVisible = visible;
				SendToAll (renderer.gameObject, visible ? "OnBecameVisible" : "OnBecameInvisible");
			}
		}
	}
}
