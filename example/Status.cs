/*
 * Builds one line of key=value pairs describing what the current scene would show, reading state
 * straight off the live objects. The line always starts with the scene name and frame count. It
 * then takes one of two branches: StartScreen fields, or game fields while Game.Current is set.
 * Every line ends with the caption, music, camera height and error count. Shown reports whether an
 * object is active with its renderer enabled. Visible counts components whose renderer lies inside
 * the main camera's view, so pooled objects parked off screen are not counted.
 */
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// One line of what the screen would show, read off the running scene.
/// </summary>
public static class Status
{
	public static string Line ()
	{
		// Starts as, for example, "[Game] frame=120"; each Add then appends " key=value".
		var line = new StringBuilder ("[" + Application.loadedLevelName + "] frame=" + Engine.FrameCount);
		if (Application.loadedLevelName == "StartScreen") {
			// First throws when no StartScreen exists, so this branch relies on BuildStartScreen
			// having run for the loaded scene.
			var screen = Object.FindObjectsOfType<StartScreen> ().First ();
			Add (line, "title", Shown (screen.Title));
			Add (line, "play", Shown (screen.BtnPlay));
			Add (line, "controls", Shown (screen.BtnControls));
			Add (line, "back", Shown (screen.BtnControlsBack));
			Add (line, "loading", Shown (screen.Loading));
			Add (line, "stars", Visible<Star> ());
			Add (line, "meteors", Visible<Meteor> ());
			var capsule = Object.FindObjectsOfType<ScapeCapsuleScore> ().First ();
			// When both bubbles are on, growl is reported, because it is tested first.
			Add (line, "bubble", Shown (capsule.Growl) == "on" ? "growl" : Shown (capsule.Help) == "on" ? "help" : "-");
		} else if (Game.Current != null) {
			var game = Game.Current;
			var ship = SpaceShip.Current;
			Add (line, "score", Digits (game.GameScore));
			Add (line, "life", ship.Life.ToString ("0.##"));
			// C# % keeps the sign of its left operand, so an angle of 450 prints "90" but -30
			// prints "-30".
			Add (line, "heading", (GamePhysics.Angle (SpaceShip.Dir) % 360).ToString ("0"));
			Add (line, "item", ship.itemType);
			var desk = ship.ItensCountDesk.GetComponent<SpriteRenderer> ();
			Add (line, "desk", desk.enabled && desk.sprite != null ? desk.sprite.name : "-");
			Add (line, "enemies", Visible<Enemy> ());
			Add (line, "meteors", Visible<Meteor> ());
			Add (line, "items", Visible<Item> ());
			// Player and armor shots share one count here, while enemy shots are counted on the
			// next line.
			Add (line, "shots", Visible<Shoot> (s => s.BaseObjType != EObjType.ENEMY_SHOOT));
			Add (line, "enemyShots", Visible<Shoot> (s => s.BaseObjType == EObjType.ENEMY_SHOOT));
			// Ship and armor missiles (both Missile) and fighter missiles are summed into one
			// count.
			Add (line, "missiles", Visible<Missile> () + Visible<MissileFighter> ());
			Add (line, "enemyMissiles", Visible<MissileEnemy> ());
			Add (line, "mines", Visible<Mine> ());
			Add (line, "explosions", Visible<Explosion> ());
			Add (line, "fighter", Visible<Fighter> ());
			// While the shield is active it reports its growing scale, for example "0.50"; it
			// starts at scale zero in BuildGame.
			Add (line, "shield", ship.Shield.activeSelf ? ship.Shield.transform.localScale.x.ToString ("0.00") : "off");
			Add (line, "armor", ship.Armor.activeSelf ? "on" : "off");
			Add (line, "joystick", Shown (ship.BtnCircle));
			Add (line, "fireButton", Shown (ship.BtnShoot));
			Add (line, "itemButton", Shown (ship.BtnUseItem));
			Add (line, "paused", Game.Paused ? "yes" : "no");
			Add (line, "restart", Shown (game.btnRestartPause));
			Add (line, "over", Game.GameOver ? "yes" : "no");
			Add (line, "gameOverScreen", Shown (game.GameOverBackground));
			Add (line, "forward", Shown (game.btnForward));
			Add (line, "scoreScreen", Shown (game.ScoreScreenBackground));
			Add (line, "scoreDigits", Digits (game.ScoreCurrent));
			Add (line, "record", Digits (game.ScoreRecord));
			Add (line, "time", Digits (game.TimeCurrent));
			Add (line, "newRecord", Shown (game.GameOverScoreNew));
			Add (line, "playButton", Shown (game.btnPlay));
			Add (line, "loading", Shown (game.Loading));
		}
		var talk = AudioTalk.Current;
		bool speaking = talk != null && talk.gui.enabled;
		// Reads as, for example, "Hello"(captain): the speaker is the monkey only while the monkey
		// portrait is shown.
		Add (line, "caption", speaking ? "\"" + talk.gui.text + "\"" + (Shown (talk.talkMonkey) == "on" ? "(monkey)" : "(captain)") : "-");
		var music = AudioMusic.Current != null ? AudioMusic.Current.GetComponent<AudioSource> () : null;
		// AudioSource.isPlaying stays true for the clip's length, or until Stop for a looping
		// clip.
		Add (line, "music", music != null && music.isPlaying ? music.clip.name : "-");
		Add (line, "cameraY", Camera.main.transform.position.y.ToString ("0.0"));
		Add (line, "errors", Engine.Exceptions);
		return line.ToString ();
	}

	static void Add (StringBuilder line, string key, object value)
	{
		line.Append (' ').Append (key).Append ('=').Append (value);
	}

	static string Shown (GameObject go)
	{
		// This needs a Renderer on the object; every object passed here is made by Scenes.Sprite,
		// which adds a SpriteRenderer.
		return go.activeSelf && go.GetComponent<Renderer> ().enabled ? "on" : "off";
	}

	static int Visible<T> (System.Func<T, bool> which = null) where T : Component
	{
		// The filter runs before isVisible. isVisible is false for disabled, inactive or off-view
		// renderers, which excludes anything at the parking spot.
		return Object.FindObjectsOfType<T> ().Count (c => (which == null || which (c)) && c.GetComponent<Renderer> ().isVisible);
	}

	/// <summary>
	/// The digits a Numbers shows, left to right, or "-" when none is shown.
	/// </summary>
	public static string Digits (Numbers numbers)
	{
		// The digit sprites are named "0" to "9" by Scenes.Digits, so enabled digits showing 1, 2
		// and 5 give "125". If all four are disabled, the result is "-".
		string shown = string.Concat (new[] { numbers.n0, numbers.n1, numbers.n2, numbers.n3 }.Where (n => n.enabled).Select (n => n.sprite.name));
		return shown.Length > 0 ? shown : "-";
	}
}
