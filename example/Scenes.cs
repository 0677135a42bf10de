// The host's part: builds the scenes StartScreen and Game in code, as Unity's scene loader would
// from the scene files, which are not part of the project. Art and sound are blank placeholders
// with distinct names.
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// This spot lies far outside the 14-unit-high view of a camera at y 0. Pooled and idle objects
	/// wait here so they never count as visible.
	/// </summary>
	static readonly Vector3 Park = new Vector3 (0, -1000, 0);

	/// <summary>
	/// Resets the engine, registers both scenes in build order and loads StartScreen on the next frame.
	/// </summary>
	public static void Start (RuntimePlatform platform)
	{
		// Reset drops the objects and scenes of an earlier start, so Start can run again.
		Engine.Reset ();
		Application.platform = platform;
		// Engine.Reset does not clear LayerMask.Names, so this check keeps a second Start from
		// appending the names twice. From an empty list, the blanks put NoPrint at index 2 and
		// PlayShare at index 3.
		if (!LayerMask.Names.Contains ("NoPrint"))
			LayerMask.Names.AddRange (new[] { "", "", "NoPrint", "PlayShare" });
		// Registration order sets the build index that LoadPending stores in
		// Application.loadedLevel: StartScreen gets 0 and Game gets 1.
		Engine.AddScene ("StartScreen", BuildStartScreen);
		Engine.AddScene ("Game", BuildGame);
		Application.LoadLevel ("StartScreen");
	}

	static void BuildStartScreen ()
	{
		// Each builder makes its own camera, because loading a scene destroys every object not
		// marked to keep.
		var camera = MainCamera ();
		// Buttons first: a click takes the first collider under it.
		var play = Button ("BtnPlay", EButton.PLAY, new Vector3 (0, -1.5f, 0), 1.2f, true);
		var controls = Button ("BtnControls", EButton.CONTROLS, new Vector3 (0, -4.5f, 0), 1.2f, true);
		// Like every hidden button, its collider is off until it is shown, so Raycast skips it.
		var back = Button ("BtnControlsBack", EButton.CONTROLS_BACK, new Vector3 (0, -55, 0), 1.2f, false);

		var title = Sprite ("Title", new Vector3 (0, 3.5f, 0), true);
		title.AddComponent<PosObj> ().Pos = new Vector3 (0.5f, 0.75f, 0);
		title.AddComponent<LayerOrder> ().order = 20;

		var screen = Make ("StartScreen", Vector3.zero).AddComponent<StartScreen> ();
		screen.Title = title;
		screen.CaptainMonkey = Sprite ("CaptainMonkey", new Vector3 (-7, -2, 0), true);
		screen.BtnPlay = play;
		screen.BtnControls = controls;
		screen.BtnControlsBack = back;
		screen.Loading = Sprite ("Loading", Vector3.zero, false);
		screen.Camera = camera;
		// Ten meteors and sixty stars are made up front as pools. Stars have their renderer on but
		// sit at the parking spot until moved.
		screen.Meteoros = Enumerable.Range (0, 10).Select (i => Pooled ("Meteor", 0.5f).AddComponent<Meteor> ()).ToList ();
		screen.Stars = Enumerable.Range (0, 60).Select (i => Sprite ("Star", Park, true).AddComponent<Star> ()).ToList ();

		var buttons = Make ("Buttons", Vector3.zero).AddComponent<Buttons> ();
		// These pause and resume sprites are parked and hidden, so the start screen's Buttons has
		// renderers to set without showing anything.
		buttons.btnPause = Sprite ("btnPause", Park, false).GetComponent<SpriteRenderer> ();
		buttons.btnResume = Sprite ("btnResume", Park, false).GetComponent<SpriteRenderer> ();

		var effects = Make ("AudioEffect", Vector3.zero);
		// The nine sources are added before AudioEffect. Sounds then gives each public AudioClip
		// field of AudioEffect a one-second clip.
		for (int i = 0; i < 9; i++)
			effects.AddComponent<AudioSource> ();
		Sounds (effects.AddComponent<AudioEffect> (), 1);

		var background = Make ("Background", new Vector3 (0, 0, 5));
		background.AddComponent<MeshRenderer> ();
		background.AddComponent<ScrollUV> ();

		var capsule = Sprite ("ScapeCapsuleScore", new Vector3 (-8, -9, 0), true);
		var capsuleScore = capsule.AddComponent<ScapeCapsuleScore> ();
		capsuleScore.Growl = Sprite ("Growl", new Vector3 (-5, 0, 0), false);
		capsuleScore.Help = Sprite ("Help", new Vector3 (-5, 0, 0), false);
		// The clip loops every 3 seconds and sends ShowTalk at 1 second on each pass, to the
		// behaviours on the capsule.
		capsule.AddComponent<Animation> ().clip = Clip ("aCapsuleTalk", 3, true, On (1, "ShowTalk"));
	}

	static void BuildGame ()
	{
		var camera = MainCamera ().gameObject;
		camera.AddComponent<CameraEffects> ();
		// With playAutomatically off, activation does not start the zoom. Play by name searches
		// clips first and then the default clip, so both names can be found.
		var zoom = camera.AddComponent<Animation> ();
		zoom.playAutomatically = false;
		zoom.clip = Clip ("aArmorMountCamera", 1.5f, false);
		zoom.clips.Add (Clip ("aArmorMountCameraBack", 1.5f, false));

		// Buttons first: a click or touch takes the first collider under it.
		var pause = Button ("btnPause", EButton.PAUSE, View (0.93f, 0.9f), 0.8f, true);
		// Resume sits exactly on pause but starts hidden with its collider off, so only the shown
		// one of the two takes a click.
		var resume = Button ("btnResume", EButton.RESUME, View (0.93f, 0.9f), 0.8f, false);
		pause.AddComponent<PosObj> ().Pos = new Vector3 (0.93f, 0.9f, 0);
		resume.AddComponent<PosObj> ().Pos = new Vector3 (0.93f, 0.9f, 0);
		var restartPause = Button ("btnRestartPause", EButton.RESTART_PAUSE, View (0.88f, 0.6f), 0.8f, false);
		var forward = Button ("btnForward", EButton.FORWARD, View (0.5f, 0.3f), 1, false);
		var playAgain = Button ("btnPlay", EButton.RESTART, View (0.5f, 0.15f), 1, false);
		var useItem = Button ("BtnUseItem", EButton.USE_ITEM, View (0.93f, 0.12f), 0.8f, false);
		var shoot = Button ("BtnShoot", EButton.SHOOT, View (0.8f, 0.3f), 1, false);
		// Both move buttons share one centre, and Raycast returns the first enabled collider
		// holding the point. A touch within 0.8 units therefore hits the inner button, while one
		// between 0.8 and 3.4 units hits the outer circle.
		var inner = Button ("BtnInnerCircle", EButton.MOVE, View (0.2f, 0.3f), 0.8f, false);
		var circle = Button ("BtnCircle", EButton.MOVE, View (0.2f, 0.3f), 3.4f, false);

		// The four counters stack down the view at x 0.4: y is 0.92, 0.77, 0.62 and 0.47 for i = 0
		// to 3.
		var numbers = new[] { "GameScore", "vlCurrentScore", "vlRecord", "TimeCurrent" }
			.Select ((name, i) => Digits (name, View (0.4f, 0.92f - i * 0.15f))).ToArray ();
		var health = Make ("HealthBar", Vector3.zero);
		health.AddComponent<MeshRenderer> ();

		var shipObject = Sprite ("SpaceShip", Vector3.zero, true);
		shipObject.AddComponent<CircleCollider2D> ().radius = 0.3f;
		shipObject.AddComponent<AudioSource> ();
		shipObject.AddComponent<AudioSource> ();
		var ship = shipObject.AddComponent<SpaceShip> ();
		ship.AudioClips = new[] { Sound ("Laser", 0.2f), Sound ("Shock", 1) };
		ship.sprites = new[] { Art ("ship"), Art ("ship75"), Art ("ship50"), Art ("ship25") };
		// Each public Sprite[] field other than sprites gets three sprites: the field name with
		// its first seven characters cut off, plus 1 to 3. A field named abcdefgFire gets Fire1,
		// Fire2 and Fire3, so every such name needs at least seven characters.
		foreach (var field in typeof (SpaceShip).GetFields ().Where (f => f.FieldType == typeof (Sprite[]) && f.Name != "sprites"))
			field.SetValue (ship, Enumerable.Range (1, 3).Select (n => Art (field.Name.Substring (7) + n)).ToArray ());
		// Each public single Sprite field gets a placeholder named exactly as the field.
		foreach (var field in typeof (SpaceShip).GetFields ().Where (f => f.FieldType == typeof (Sprite)))
			field.SetValue (ship, Art (field.Name));
		ship.Shield = Inactive (Sprite ("Shield", Vector3.zero, true));
		// The shield starts at scale zero; Status reports its x scale while it is active.
		ship.Shield.transform.localScale = Vector3.zero;
		ship.Shock = Inactive (Sprite ("Shock", Vector3.zero, true));
		ship.Smoke = Inactive (Sprite ("ShipSmoke", Vector3.zero, true));
		ship.BtnCircle = circle;
		ship.BtnInnerCircle = inner;
		ship.BtnShoot = shoot;
		ship.BtnUseItem = useItem;
		ship.ItensCountDesk = Sprite ("ItensCountDesk", View (0.1f, 0.8f), false);
		var armor = Sprite ("Armor", Vector3.zero, true);
		armor.AddComponent<Armor> ();
		var mount = armor.AddComponent<Animation> ();
		// All three events fall within the 1.5-second clip. EnableArmor sits at the very end and
		// still fires, because the clip's Advance sends events up to the clip length on the step
		// that reaches the end.
		mount.clip = Clip ("aArmorMount", 1.5f, false, On (0.3f, "ArmSound"), On (0.8f, "JointSound"), On (1.5f, "EnableArmor"));
		mount.clips.Add (Clip ("aArmorUnmont", 1, false, On (1, "DisableArmor")));
		// Armor is inactive, so its default mount clip plays only when the object is activated,
		// since playAutomatically is still true.
		ship.Armor = Inactive (armor);

		var music = Make ("AudioMusic", Vector3.zero);
		music.AddComponent<AudioSource> ();
		var audioMusic = music.AddComponent<AudioMusic> ();
		// Clip lengths are the seconds a source reports isPlaying unless it loops.
		audioMusic.Armor = Sound ("MusicArmor", 60);
		audioMusic.Game = Sound ("MusicGame", 60);
		audioMusic.GameOver = Sound ("MusicGameOver", 20);
		// The game track loops from the scene's load, as Unity's play-on-awake does off the iPhone.
		audioMusic.PlayMusicGame ();

		var voice = Make ("AudioTalk", Vector3.zero);
		voice.AddComponent<AudioSource> ();
		var talk = voice.AddComponent<AudioTalk> ();
		// A disabled GUIText means nobody is speaking; Status reads gui.enabled to print the
		// caption.
		talk.gui = voice.AddComponent<GUIText> ();
		talk.gui.enabled = false;
		talk.talkCaptain = Sprite ("talkCaptain", View (0.1f, 0.1f), false);
		talk.talkMonkey = Sprite ("talkMonkey", View (0.1f, 0.1f), false);
		// Every public AudioClip field of AudioTalk gets a 1.2-second clip named after the field.
		Sounds (talk, 1.2f);

		var main = Make ("Game", Vector3.zero);
		var game = main.AddComponent<Game> ();
		var buttons = main.AddComponent<Buttons> ();
		buttons.btnPause = pause.GetComponent<SpriteRenderer> ();
		buttons.btnResume = resume.GetComponent<SpriteRenderer> ();
		main.AddComponent<GameSequence> ();
		game.btnForward = forward;
		game.btnPlay = playAgain;
		game.btnRestartPause = restartPause;
		game.Loading = Sprite ("Loading", Vector3.zero, false);
		var explosion = Sprite ("GameOverExplosion", Vector3.zero, true);
		// The Disable event sits at the clip's end, so it fires on the frame the one-second clip
		// finishes.
		explosion.AddComponent<Animation> ().clip = Clip ("aGameOverExplosion", 1, false, On (1, "Disable"));
		explosion.AddComponent<AnimDestroy> ();
		game.GameOverExplosion = explosion;
		game.GameOverScapeCapsule = Sprite ("GameOverScapeCapsule", Vector3.zero, true);
		game.GameOverScapeCapsule.AddComponent<ScapeCapsule> ();
		game.HealthBar = health.AddComponent<HealthBar> ();
		game.GameScore = numbers [0];
		game.ScoreCurrent = numbers [1];
		game.ScoreRecord = numbers [2];
		game.TimeCurrent = numbers [3];
		game.GameOverScoreNew = Sprite ("GameOverScoreNew", View (0.7f, 0.62f), false);
		game.GameOverBackground = Sprite ("GameOverBackground", Vector3.zero, false);
		game.ScoreScreenBackground = Sprite ("ScoreScreenBackground", Vector3.zero, false);

		// Pool sizes here are 40 stars, 20 meteors, 40 shots of each of three types (120 in all),
		// 20 player missiles and 10 enemy missiles.
		game.Stars = Enumerable.Range (0, 40).Select (i => Sprite ("Star", Park, true).AddComponent<Star> ()).ToList ();
		game.Meteors = Enumerable.Range (0, 20).Select (i => Pooled ("Meteor", 0.5f).AddComponent<Meteor> ()).ToList ();
		game.Shoots = new[] { EObjType.SHOOT, EObjType.ENEMY_SHOOT, EObjType.ARMOR_SHOOT }
			.SelectMany (type => Enumerable.Range (0, 40).Select (i => Pooled<Shoot> (type, 0.1f))).ToList ();
		game.Missiles = new[] { EObjType.MISSILE, EObjType.MISSILE_ARMOR }
			.SelectMany (type => Enumerable.Range (0, 10).Select (i => Pooled<Missile> (type, 0.2f))).ToList ();
		game.MissilesEnemy = Enumerable.Range (0, 10).Select (i => Pooled<MissileEnemy> (EObjType.MISSILE_ENEMY, 0.2f)).ToList ();
		// The six fighter missiles are created but not stored in any list here.
		for (int i = 0; i < 6; i++)
			Pooled<MissileFighter> (EObjType.MISSILE_FIGHTER, 0.2f);
		game.Explosions = Enumerable.Range (0, 20).Select (i => Explosion ()).ToList ();
		// Alternating by index gives five NORMAL and five TWOSHOOTS enemies, named EnemyNORMAL and
		// EnemyTWOSHOOTS.
		for (int i = 0; i < 10; i++)
			Enemy (i % 2 == 0 ? EEnemyType.NORMAL : EEnemyType.TWOSHOOTS);
		for (int i = 0; i < 8; i++)
			Pooled ("Item", 0.4f).AddComponent<Item> ();
		for (int i = 0; i < 6; i++)
			Mine ();
		for (int i = 0; i < 2; i++)
			Fighter ();
		// This makes 12 pointers for each of the three types, 36 in all, named for example
		// PointerENEMY. Radius 0 gives them no collider.
		foreach (var type in new[] { EObjType.ENEMY, EObjType.FIGHTER, EObjType.ITEM })
			for (int i = 0; i < 12; i++)
				Pooled ("Pointer" + type, 0).AddComponent<OutScreenPointer> ().RefType = type;
		for (int i = 0; i < 6; i++)
			Pooled ("Plus1", 0).AddComponent<Text> ().TextType = EText.PLUS1;
		// One hidden, parked sprite is made for each value of ESceneGameItem, named after that
		// value.
		foreach (ESceneGameItem type in System.Enum.GetValues (typeof (ESceneGameItem)))
			Sprite (type.ToString (), Park, false).AddComponent<SceneElementsGame> ().ItemType = type;
	}

	static Camera MainCamera ()
	{
		var camera = Make ("Main Camera", new Vector3 (0, 0, -1)).AddComponent<Camera> ();
		// An orthographic size of 7 makes the view 14 units high, which View relies on.
		camera.orthographicSize = 7;
		return camera;
	}

	/// <summary>
	/// A point of the view of the main camera at (0, 0, -1), in the plane z = 0.
	/// </summary>
	static Vector3 View (float x, float y)
	{
		// The 14 is twice the camera's orthographic size of 7; the width scales by the screen's
		// aspect. At 1280x720, View(0.93, 0.9) gives x = 0.43 × 14 × 1.778 ≈ 10.70 and y = 0.4 ×
		// 14 = 5.6. These points are computed once, for a camera at the origin.
		return new Vector3 ((x - 0.5f) * 14f * Screen.width / Screen.height, (y - 0.5f) * 14f, 0);
	}

	static GameObject Make (string name, Vector3 position)
	{
		var go = new GameObject (name);
		go.transform.position = position;
		return go;
	}

	static GameObject Sprite (string name, Vector3 position, bool shown)
	{
		var go = Make (name, position);
		var renderer = go.AddComponent<SpriteRenderer> ();
		renderer.sprite = Art (name);
		// Hidden means only the renderer is off; the object stays active.
		renderer.enabled = shown;
		return go;
	}

	static GameObject Inactive (GameObject go)
	{
		go.SetActive (false);
		return go;
	}

	static GameObject Button (string name, EButton type, Vector3 position, float radius, bool shown)
	{
		var go = Sprite (name, position, shown);
		var collider = go.AddComponent<CircleCollider2D> ();
		collider.radius = radius;
		// A collider that matches the shown state keeps hidden buttons from catching clicks,
		// because Raycast only takes enabled colliders.
		collider.enabled = shown;
		go.AddComponent<BaseButton> ().ButtonType = type;
		return go;
	}

	/// <summary>
	/// Parked off screen with renderer and collider off, until its pool hands it out.
	/// </summary>
	static GameObject Pooled (string name, float radius)
	{
		var go = Sprite (name, Park, false);
		// A radius of 0 means no collider at all, for objects that never collide.
		if (radius > 0) {
			var collider = go.AddComponent<CircleCollider2D> ();
			collider.radius = radius;
			collider.enabled = false;
		}
		return go;
	}

	static T Pooled<T> (EObjType type, float radius) where T : Base, new()
	{
		// Objects are named after the type and the object type, for example ShootSHOOT, and the
		// art gets the same name.
		var item = Pooled (typeof (T).Name + type, radius).AddComponent<T> ();
		item.BaseObjType = type;
		var smoke = Pooled ("Smoke", 0);
		smoke.AddComponent<ParticleEmitter> ();
		// Each T must declare a public instance field named Smoke, which receives this parked
		// emitter object.
		typeof (T).GetField ("Smoke").SetValue (item, smoke);
		return item;
	}

	static Explosion Explosion ()
	{
		var go = Pooled ("Explosion", 0);
		var animator = go.AddComponent<Animator> ();
		animator.clip = Clip ("aExplosion", 0.5f, false, On (0.5f, "Destroy"));
		// The disabled Animator waits for the Explosion to enable it; each enable restarts the
		// clip, whose Destroy event falls at its 0.5-second end.
		animator.enabled = false;
		return go.AddComponent<Explosion> ();
	}

	static void Enemy (EEnemyType type)
	{
		var enemy = Pooled ("Enemy" + type, 0.5f).AddComponent<Enemy> ();
		enemy.Type = type;
		enemy.Sprites = new[] { Art ("enemy"), Art ("enemy70"), Art ("enemy40") };
		// The smoke keeps its renderer on but starts inactive. SpaceFire stays active but hidden.
		enemy.Smoke = Inactive (Sprite ("EnemySmoke", Park, true));
		enemy.SpaceFire = Sprite ("SpaceFire", Park, false);
	}

	static void Mine ()
	{
		var go = Pooled ("Mine", 0.4f);
		var animator = go.AddComponent<Animator> ();
		animator.clip = Clip ("aMine", 1, true);
		animator.enabled = false;
		var beep = go.AddComponent<AudioSource> ();
		beep.clip = Sound ("MineBeep", 1);
		// A looping source reports isPlaying until Stop is called.
		beep.loop = true;
		go.AddComponent<Mine> ();
	}

	static void Fighter ()
	{
		var go = Pooled ("Fighter", 0.5f);
		go.AddComponent<AudioSource> ();
		var fighter = go.AddComponent<Fighter> ();
		fighter.AudioClips = new[] { Sound ("FighterLaser", 0.2f) };
		fighter.Sprites = new[] { Art ("fighter"), Art ("fighter75"), Art ("fighter50"), Art ("fighter25") };
		fighter.Shock = Inactive (Sprite ("FighterShock", Park, true));
		fighter.Smoke = Inactive (Sprite ("FighterSmoke", Park, true));
		fighter.SpaceFire = Sprite ("FighterFire", Park, false);
	}

	static Numbers Digits (string name, Vector3 position)
	{
		var numbers = Make (name, position).AddComponent<Numbers> ();
		// Digit sprites are named "0" to "9", which is what Status.Digits concatenates back into
		// the number.
		numbers.sprites = Enumerable.Range (0, 10).Select (n => Art ("" + n)).ToArray ();
		// Four digit renderers sit 0.6 units apart to the right of the position, named for example
		// GameScore0 to GameScore3. All start showing zero.
		var digits = Enumerable.Range (0, 4).Select (n => Sprite (name + n, position + new Vector3 (n * 0.6f, 0, 0), true).GetComponent<SpriteRenderer> ()).ToArray ();
		foreach (var digit in digits)
			digit.sprite = numbers.sprites [0];
		numbers.n0 = digits [0];
		numbers.n1 = digits [1];
		numbers.n2 = digits [2];
		numbers.n3 = digits [3];
		return numbers;
	}

	/// <summary>
	/// Gives every AudioClip field of the component a placeholder clip named after the field.
	/// </summary>
	static void Sounds (MonoBehaviour component, float length)
	{
		// GetFields returns only public fields, so private clip fields stay null.
		foreach (var field in component.GetType ().GetFields ().Where (f => f.FieldType == typeof (AudioClip)))
			field.SetValue (component, Sound (field.Name, length));
	}

	static Sprite Art (string name)
	{
		return new Sprite { name = name };
	}

	static AudioClip Sound (string name, float length)
	{
		return new AudioClip { name = name, length = length };
	}

	static AnimationClip Clip (string name, float length, bool loop, params AnimationEvent[] events)
	{
		// The events are copied into a new list, and a clip given none gets an empty list.
		return new AnimationClip { name = name, length = length, loop = loop, events = events.ToList () };
	}

	static AnimationEvent On (float time, string function)
	{
		return new AnimationEvent { time = time, functionName = function };
	}
}
