// Stand-in for the Unity engine: renderers, camera, 2D colliders, audio and animation components.
// Nothing is drawn or heard: each holds the state the scripts set and read. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Sprite : Object
	{
	}

	public class Texture : Object
	{
		public TextureWrapMode wrapMode;
	}

	public enum TextureWrapMode
	{
		Repeat
	}

	public class Texture2D : Texture
	{
		public Texture2D (int width, int height)
		{
		}

		public void SetPixel (int x, int y, Color color)
		{
		}

		public void Apply ()
		{
		}
	}

	public static class GUI
	{
		public static void DrawTexture (Rect position, Texture image)
		{
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float> ();

		public Vector2 mainTextureOffset;

		public void SetFloat (string property, float value)
		{
			floats [property] = value;
		}

		public float GetFloat (string property)
		{
			return floats.TryGetValue (property, out var value) ? value : 0;
		}
	}

	public class Renderer : Component
	{
		internal bool wasVisible;
		Material shared;

		public bool enabled = true;
		public int sortingOrder;

		public Material material {
			get { return shared ?? (shared = new Material ()); }
			set { shared = value; }
		}

		/// <summary>
		/// Enabled, active, and some of its unit square (scaled) inside the main camera's view.
		/// </summary>
		public bool isVisible {
			get {
				var camera = Camera.main;
				if (!enabled || !gameObject.activeSelf || destroyed || camera == null)
					return false;
				Vector3 p = transform.position, c = camera.transform.position, s = transform.localScale;
				float halfHeight = camera.orthographicSize, halfWidth = halfHeight * Screen.width / Screen.height;
				return Math.Abs (p.x - c.x) < halfWidth + Math.Abs (s.x) / 2 && Math.Abs (p.y - c.y) < halfHeight + Math.Abs (s.y) / 2;
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
	}

	public class GUIText : Behaviour
	{
		public string text = "";
	}

	/// <summary>
	/// Orthographic and axis-aligned at its position; rotation is ignored.
	/// </summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public int cullingMask = -1;

		static Camera current;

		public static Camera main {
			get {
				if (current == null || !current.enabled || !current.gameObject.activeSelf)
					current = Object.FindObjectsOfType<Camera> ().FirstOrDefault (c => c.enabled);
				return current;
			}
		}

		float HalfHeight {
			get { return orthographicSize; }
		}

		float HalfWidth {
			get { return orthographicSize * Screen.width / Screen.height; }
		}

		public Vector3 ViewportToWorldPoint (Vector3 v)
		{
			Vector3 c = transform.position;
			return new Vector3 (c.x + (v.x - 0.5f) * 2 * HalfWidth, c.y + (v.y - 0.5f) * 2 * HalfHeight, c.z + v.z);
		}

		public Vector3 WorldToViewportPoint (Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3 ((p.x - c.x) / (2 * HalfWidth) + 0.5f, (p.y - c.y) / (2 * HalfHeight) + 0.5f, p.z - c.z);
		}

		public Vector3 ScreenToViewportPoint (Vector3 s)
		{
			return new Vector3 (s.x / Screen.width, s.y / Screen.height, s.z);
		}

		public Vector3 ScreenToWorldPoint (Vector3 s)
		{
			return ViewportToWorldPoint (ScreenToViewportPoint (s));
		}

		public Vector3 WorldToScreenPoint (Vector3 p)
		{
			Vector3 v = WorldToViewportPoint (p);
			return new Vector3 (v.x * Screen.width, v.y * Screen.height, v.z);
		}
	}

	public class Collider2D : Behaviour
	{
		internal virtual bool Contains (Vector2 point)
		{
			return false;
		}

		internal virtual bool Overlaps (Collider2D other)
		{
			return false;
		}
	}

	/// <summary>
	/// A circle in x and y, its radius scaled by the larger of the object's x and y scale.
	/// </summary>
	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		float WorldRadius {
			get { return radius * Math.Max (Math.Abs (transform.localScale.x), Math.Abs (transform.localScale.y)); }
		}

		float Distance (Vector2 point)
		{
			Vector3 p = transform.position;
			return (float)Math.Sqrt ((p.x - point.x) * (p.x - point.x) + (p.y - point.y) * (p.y - point.y));
		}

		internal override bool Contains (Vector2 point)
		{
			return Distance (point) <= WorldRadius;
		}

		internal override bool Overlaps (Collider2D other)
		{
			var circle = other as CircleCollider2D;
			return circle != null && Distance (circle.transform.position) < WorldRadius + circle.WorldRadius;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public static class Physics2D
	{
		/// <summary>
		/// With a zero direction: the first enabled collider, in creation order, holding the point.
		/// </summary>
		public static RaycastHit2D Raycast (Vector2 origin, Vector2 direction)
		{
			return new RaycastHit2D { collider = Object.FindObjectsOfType<Collider2D> ().FirstOrDefault (c => c.enabled && c.Contains (origin)) };
		}
	}

	public class AudioClip : Object
	{
		public float length = 1;

		/// <summary>
		/// How many times a source has played this clip, for the host to read.
		/// </summary>
		public int playCount;
	}

	/// <summary>
	/// Plays nothing: a clip counts as playing for its length of unscaled time, or until Stop when
	/// looping.
	/// </summary>
	public class AudioSource : Behaviour
	{
		float until;
		bool looping;

		public AudioClip clip;
		public bool loop;
		public bool mute;

		public bool isPlaying {
			get { return looping || Time.unscaledTime < until; }
		}

		public void Play ()
		{
			if (clip == null)
				return;
			clip.playCount++;
			looping = loop;
			until = Time.unscaledTime + clip.length;
		}

		public void Stop ()
		{
			looping = false;
			until = 0;
		}

		public void PlayOneShot (AudioClip shot)
		{
			shot.playCount++;
			until = Math.Max (until, Time.unscaledTime + shot.length);
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1;
	}

	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object
	{
		public float length = 1;
		public bool loop;
		public List<AnimationEvent> events = new List<AnimationEvent> ();

		/// <summary>
		/// Moves a play head from time by delta, sending the events passed to the object; returns the
		/// new time, or a negative one when a clip that does not loop has ended.
		/// </summary>
		internal float Advance (GameObject target, float time, float delta)
		{
			float to = time + delta;
			bool end = to >= length;
			foreach (var e in events.ToList ())
				if (e.time >= time && (e.time < to || end && e.time <= length))
					Engine.SendToAll (target, e.functionName);
			if (!end)
				return to;
			if (!loop)
				return -1;
			to -= length;
			foreach (var e in events.Where (e => e.time < to).ToList ())
				Engine.SendToAll (target, e.functionName);
			return to;
		}
	}

	/// <summary>
	/// Plays named clips; the default clip plays when the object becomes active if playAutomatically.
	/// </summary>
	public class Animation : Behaviour
	{
		AnimationClip playing;
		float time;

		public AnimationClip clip;
		public bool playAutomatically = true;
		public List<AnimationClip> clips = new List<AnimationClip> ();

		public bool isPlaying {
			get { return playing != null; }
		}

		public bool Play ()
		{
			return Play (clip);
		}

		public bool Play (string animation)
		{
			return Play (clips.Concat (new[] { clip }).FirstOrDefault (c => c != null && c.name == animation));
		}

		bool Play (AnimationClip next)
		{
			playing = next;
			time = 0;
			return next != null;
		}

		public void Stop ()
		{
			playing = null;
		}

		internal void Advance (float delta)
		{
			if (!enabled || playing == null)
				return;
			var current = playing;
			float to = current.Advance (gameObject, time, delta);
			if (playing == current) {
				time = to;
				if (to < 0)
					playing = null;
			}
		}
	}

	/// <summary>
	/// Plays its clip from the start each time it is enabled, while it stays enabled.
	/// </summary>
	public class Animator : Behaviour
	{
		float time;

		public AnimationClip clip;

		internal override void EnabledChanged ()
		{
			Restart ();
		}

		internal void Restart ()
		{
			time = 0;
		}

		internal void Advance (float delta)
		{
			if (enabled && clip != null && time >= 0)
				time = clip.Advance (gameObject, time, delta);
		}
	}
}
