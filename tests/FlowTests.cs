/*
 * Drives whole games frame by frame through the stub engine and checks the game's flow: touch
 * steering, firing and item use on Android, damage with its health bar, ship wear and camera
 * shake, pausing by key or button, restarting, going back to the title, and game over with its
 * saved record. Each test starts with NewGame and then feeds input through Input's host methods or
 * the Play helpers. Frames run between inputs and asserts because a press, click or touch is seen
 * for one frame only. Static state such as Game.Score, Game.Paused and the PlayerPrefs record is
 * read directly from the types.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 7 and 17 to 21: touch controls, damage, pause, restart, back and game over.
/// </summary>
public class FlowTests : Play
{
	static SpaceShip Ship => SpaceShip.Current;

	/// <summary>
	/// Adds the touch and runs a frame at once, because Input.AddTouch appends: without the frame,
	/// the next call would put a second touch into the same frame.
	/// </summary>
	static void Touch (TouchPhase phase, float x, float y)
	{
		Input.AddTouch (x, y, phase);
		Frames (1);
	}

	[Fact]
	public void TouchesSteerFireAndUseTheItem ()
	{
		NewGame (paced: false, platform: RuntimePlatform.Android);
		Touch (TouchPhase.Began, 250, 250);
		Assert.True (Shown (Ship.BtnCircle) && Shown (Ship.BtnInnerCircle));
		Touch (TouchPhase.Moved, 150, 250);
		Frames (10);
		// The third argument is a precision in decimal places, so the heading modulo 360 must
		// still differ from 0 after rounding to whole degrees; a 100-pixel drag to the left has to
		// have turned the ship.
		Assert.NotEqual (0, GamePhysics.Angle (SpaceShip.Dir) % 360, 0);
		// A finger lifted off the circle hides it half a second later.
		Touch (TouchPhase.Moved, 20, 250);
		Touch (TouchPhase.Ended, 20, 250);
		// The 600 ms sleep outlasts the half second with a margin, so the test relies on that
		// delay being timed by a clock that keeps running while no frames do.
		System.Threading.Thread.Sleep (600);
		Frames (1);
		Assert.False (Shown (Ship.BtnCircle));

		// A touch on the fire half fires, also over a meteor.
		Meteor.ReUse ();
		Frames (2);
		// Puts the first meteor under screen point (1000, 200), the point the next touch lands on,
		// so the touch falls on a meteor.
		Meteor.Meteors [0].transform.position = Camera.main.ScreenToWorldPoint (new Vector3 (1000, 200, 1));
		// Counts the idle player shots; a shot that is fired leaves this set, so a smaller count
		// after the touch shows that one was fired.
		int shots = Shoot.ShootsInative.Count (s => s.BaseObjType == EObjType.SHOOT);
		Touch (TouchPhase.Began, 1000, 200);
		Frames (1);
		Assert.True (Shown (Ship.BtnShoot));
		Assert.True (Shoot.ShootsInative.Count (s => s.BaseObjType == EObjType.SHOOT) < shots);
		Touch (TouchPhase.Ended, 1000, 200);

		Pickup (EItemType.MISSILE, 3);
		Touch (TouchPhase.Began, 1000, 200);
		Touch (TouchPhase.Ended, 1000, 200);
		Assert.True (Shown (Ship.BtnUseItem));
		var button = Camera.main.WorldToScreenPoint (Ship.BtnUseItem.transform.position);
		Touch (TouchPhase.Began, button.x, button.y);
		// After the tap on the button exactly one missile is enabled, and the button's sprite is
		// then named Missel2.
		Assert.Single (All<Missile> (), m => m.BaseIsEnabled);
		Assert.Equal ("Missel2", Ship.BtnUseItem.GetComponent<SpriteRenderer> ().sprite.name);
	}

	[Fact]
	public void HitsCostLifeTheBarFollowsTheShipWearsAndTheCameraShakes ()
	{
		NewGame (paced: false);
		var camera = Camera.main.transform;
		Meteor.ReUse ();
		Frames (2);
		var meteor = Meteor.Meteors [0];
		meteor.transform.position = Vector3.zero;
		Frames (1);
		// A meteor at the origin hits the ship, and the life it takes equals its x scale: a meteor
		// scaled 12 leaves 88, compared to three decimal places.
		Assert.Equal (100 - meteor.ScaleCopy.x, Ship.Life, 3);
		// The camera rests at (0, 0, -1); the hit moves it away, and within 30 frames it is back.
		Assert.NotEqual (new Vector3 (0, 0, -1), camera.position);
		Frames (30);
		Assert.Equal (new Vector3 (0, 0, -1), camera.position);
		// Expected bar offset: life cut to an int, times 82, then divided by 100f twice; at life
		// 88 that is 7216 / 100f / 100f = 0.7216.
		Assert.Equal ((int)Ship.Life * 82 / 100f / 100f, Game.Current.HealthBar.GetComponent<Renderer> ().material.GetFloat ("_OffSetX"), 4);

		var sprite = Ship.GetComponent<SpriteRenderer> ();
		var shock = Ship.GetComponents<AudioSource> () [1];
		// Dane applies a change of life: 74 - Life sets life to exactly 74, and each -25 after
		// that gives 49 and then 24. Each step crosses one 25-point band, so the sprite goes
		// ship75, ship50, ship25; smoke appears from the second step and the looping shock sound
		// from the third.
		Ship.Dane (74 - Ship.Life, EObjType.ENEMY_SHOOT);
		Assert.Equal ("ship75", sprite.sprite.name);
		Assert.False (Ship.Smoke.activeSelf);
		Ship.Dane (-25, EObjType.ENEMY_SHOOT);
		Assert.Equal ("ship50", sprite.sprite.name);
		Assert.True (Ship.Smoke.activeSelf);
		Assert.False (Ship.Shock.activeSelf);
		Ship.Dane (-25, EObjType.ENEMY_SHOOT);
		Assert.Equal ("ship25", sprite.sprite.name);
		Assert.True (Ship.Shock.activeSelf && shock.isPlaying && shock.loop);
		Frames (1);
		// 0.82 * 0.24 is the bar offset at life 24, that is 24 * 82 / 100 / 100 = 0.1968.
		Assert.Equal (0.82f * 0.24f, Game.Current.HealthBar.GetComponent<Renderer> ().material.GetFloat ("_OffSetX"), 4);
	}

	[Fact]
	public void EnterOrThePauseButtonStopsGameTimeAndShowsRestart ()
	{
		NewGame (paced: false);
		Seconds (2);
		var game = Game.Current;
		// A star that is on screen, so that its movement stopping and starting again can be
		// checked.
		var star = All<Star> ().First (s => s.GetComponent<Renderer> ().isVisible);
		Press (KeyCode.Return);
		Assert.True (Game.Paused);
		Assert.Equal (0, Time.timeScale);
		Assert.True (Shown (game.btnRestartPause));
		var at = star.transform.position;
		Frames (10);
		Assert.Equal (at, star.transform.position);
		Press (KeyCode.Return);
		Assert.False (Game.Paused);
		Assert.False (Shown (game.btnRestartPause));
		Frames (2);
		Assert.NotEqual (at, star.transform.position);

		var pause = GameObject.Find ("btnPause");
		var resume = GameObject.Find ("btnResume");
		// A click left of the right quarter does nothing.
		Input.Click (Screen.width / 2, Camera.main.WorldToScreenPoint (pause.transform.position).y);
		Frames (1);
		Assert.False (Game.Paused);
		Click (pause);
		Assert.True (Game.Paused && !Game.AudioEnabled);
		Assert.True (Shown (resume) && !Shown (pause));
		Click (resume);
		Assert.True (!Game.Paused && Game.AudioEnabled && Time.timeScale == 1);
		Assert.True (Shown (pause) && !Shown (resume));
	}

	[Fact]
	public void RestartWhilePausedShowsLoadingAndStartsAFreshGame ()
	{
		NewGame (paced: false);
		Seconds (8);
		var first = Game.Current;
		Press (KeyCode.Return);
		// Before the new scene loads, the restart shows Loading and hides the ship; the new Game
		// object is only there after two frames.
		Click (first.btnRestartPause);
		Assert.True (Shown (first.Loading));
		Assert.False (Ship.gameObject.activeSelf);
		Frames (2);
		Assert.NotEqual (first, Game.Current);
		Assert.True (Ship.gameObject.activeSelf);
		Assert.False (Game.Paused);
		Assert.Equal (1, Time.timeScale);
		// Score and MaxEnemies are static, so these checks show the restart resets them rather
		// than keeping the values of the first eight seconds.
		Assert.Equal (0, Game.Score);
		Assert.Equal (0, GameSequence.MaxEnemies);
	}

	[Theory]
	[InlineData (KeyCode.Escape)]
	[InlineData (KeyCode.Backspace)]
	public void EscapeOrBackspaceInAGameGoesBackToTheTitle (KeyCode key)
	{
		NewGame (paced: false);
		Press (key);
		// Going back loads StartScreen and does not quit; after 60 frames the title's stars are
		// visible.
		Assert.Equal ("StartScreen", Application.loadedLevelName);
		Assert.False (Engine.QuitRequested);
		Frames (60);
		Assert.True (Visible<Star> () > 0);
	}

	[Fact]
	public void GameOverSavesTheRecordShowsTheScreensAndPlayStartsAgain ()
	{
		// A stored record of 2 is beaten by a score of 3, so the new-record mark is expected on
		// the score screen.
		PlayerPrefs.SetInt ("record", 2);
		NewGame (paced: false);
		Seconds (3);
		for (int kills = 0; kills < 3; kills++) {
			var enemy = SpawnEnemy (new Vector3 (5, 3, 0));
			Hit (enemy.transform.position, EObjType.MISSILE);
		}
		Assert.Equal (3, Game.Score);
		var game = Game.Current;
		// A change of -Life brings life to exactly 0; the record is saved as soon as the game is
		// over, before any screen is shown.
		Ship.Dane (-Ship.Life, EObjType.ENEMY_SHOOT);
		Assert.True (Game.GameOver);
		Assert.Equal (3, PlayerPrefs.GetInt ("record"));
		Frames (2);
		Assert.True (game.GameOverExplosion.activeSelf);
		Assert.True (game.GameOverScapeCapsule.activeSelf);
		Assert.False (Ship.gameObject.activeSelf);
		Seconds (1.5f);
		Assert.False (game.GameOverExplosion.activeSelf);

		// Waits up to 150 frames for the background rather than a fixed count, so the assert below
		// fails only if it never appears.
		for (int i = 0; i < 150 && !Shown (game.GameOverBackground); i++)
			Frames (1);
		Assert.False (game.GameOverScapeCapsule.GetComponent<Renderer> ().isVisible);
		Assert.True (Shown (game.GameOverBackground));
		var music = AudioMusic.Current.GetComponent<AudioSource> ();
		Assert.True (music.isPlaying && !music.loop);
		Assert.Equal ("MusicGameOver", music.clip.name);
		Assert.False (Shown (game.btnForward));
		Seconds (2.1f);
		Assert.True (Shown (game.btnForward));

		Click (game.btnForward);
		Frames (1);
		Assert.True (Shown (game.ScoreScreenBackground));
		Assert.Equal ("3", Status.Digits (game.ScoreCurrent));
		Assert.Equal ("3", Status.Digits (game.ScoreRecord));
		// The game lasted at least the three seconds run above, so the time shown is at least 3.
		Assert.InRange (int.Parse (Status.Digits (game.TimeCurrent)), 3, 10);
		Assert.True (Shown (game.GameOverScoreNew));
		Assert.True (Shown (game.btnPlay));

		Click (game.btnPlay);
		Frames (1);
		Assert.NotEqual (game, Game.Current);
		Assert.False (Game.GameOver);
		Assert.Equal (100, Ship.Life);
		Assert.Equal (3, Game.Record);

		// The record is there in the next run too.
		NewGame (paced: false);
		Assert.Equal (3, Game.Record);
	}
}
