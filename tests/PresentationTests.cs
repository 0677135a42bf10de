/*
 * Checks what the player sees and hears: voice captions and the gap between them, the music for
 * each phase, the four score-digit sprites, the title's scroll and bubbles, and screen-fixed
 * buttons and rising texts. Each test changes one thing directly, such as calling a talk method,
 * setting Game.Score, shaking the camera or taking a text from the pool. It then steps frames and
 * reads the sprites, renderers and AudioSource state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 22 to 25: voice lines, music, score digits and what keeps the screen in place.
/// </summary>
public class PresentationTests : Play
{
	[Fact]
	public void VoiceLinesShowCaptionAndSpeakerOneAtATimeFiveSecondsApart ()
	{
		NewGame ();
		var talk = AudioTalk.Current;
		// Boom comes two frames after Got it!, so only Got it! plays and Boom's clip count stays
		// at zero.
		talk.GotIt ();
		Frames (2);
		talk.Boom ();
		Frames (2);
		Assert.True (talk.gui.enabled && Shown (talk.talkCaptain));
		Assert.Equal ("Got it!", talk.gui.text);
		Assert.Equal (1, talk.Captain_GotIt.playCount);
		Assert.Equal (0, talk.Captain_Boom.playCount);
		Seconds (1.3f);
		Assert.False (talk.gui.enabled || Shown (talk.talkCaptain));
		// Within five seconds of the last line another is dropped.
		talk.EatIt ();
		Frames (2);
		Assert.False (talk.gui.enabled);
		Assert.Equal (0, talk.Captain_EatIt.playCount);
		// Counted from Got it!, the waits add up to just over five seconds, so this line is shown.
		Seconds (3.8f);
		talk.MonkeyHuhuhaha ();
		Frames (2);
		Assert.True (talk.gui.enabled && Shown (talk.talkMonkey) && !Shown (talk.talkCaptain));
		Assert.Equal ("Huhuhaha!", talk.gui.text);
	}

	[Fact]
	public void MusicPlaysForTheArmorAfterItAndAtGameOver ()
	{
		NewGame (paced: false);
		var music = AudioMusic.Current.GetComponent<AudioSource> ();
		Seconds (1);
		Assert.Equal ("MusicGame", music.clip.name);
		Assert.True (music.isPlaying && music.loop);
		Pickup (EItemType.ARMOR, 1);
		Press (KeyCode.RightControl);
		Assert.Equal ("MusicArmor", music.clip.name);
		Assert.True (music.isPlaying && music.loop);
		// 35 s after the armor mounted, the game music is back and looping.
		Seconds (35);
		Assert.Equal ("MusicGame", music.clip.name);
		Assert.True (music.isPlaying && music.loop);

		// Dane adds its argument, so minus the life leaves 0: the music stops, and the game-over
		// track starts within 150 frames and does not loop.
		SpaceShip.Current.Dane (-SpaceShip.Current.Life, EObjType.ENEMY_SHOOT);
		Assert.False (music.isPlaying);
		for (int i = 0; i < 150 && !music.isPlaying; i++)
			Frames (1);
		Assert.Equal ("MusicGameOver", music.clip.name);
		Assert.False (music.loop);
	}

	[Fact]
	public void ScoreDigitsShowOneToFourDigitsRightAligned ()
	{
		NewGame (paced: false);
		var score = Game.Current.GameScore;
		foreach (var shown in new[] { "7", "42", "305", "1234" }) {
			Game.Score = int.Parse (shown);
			Frames (2);
			var digits = new[] { score.n0, score.n1, score.n2, score.n3 };
			for (int n = 0; n < 4; n++) {
				// Right alignment: for "42", at is -2, -1, 0 and 1, so n0 and n1 are hidden, n2
				// shows "4" and n3 shows "2".
				int at = n - (4 - shown.Length);
				Assert.Equal (at >= 0, digits [n].enabled);
				if (at >= 0)
					Assert.Equal (shown [at].ToString (), digits [n].sprite.name);
			}
		}
		// A score above four digits shows as 9999, and a negative score shows as 0.
		Game.Score = 12345;
		Frames (2);
		Assert.Equal ("9999", Status.Digits (score));
		Game.Score = -5;
		Frames (2);
		Assert.Equal ("0", Status.Digits (score));
		// More than four digits, or none, leave every digit hidden.
		score.SetScore ("12345");
		Assert.Equal ("-", Status.Digits (score));
		score.SetScore ("");
		Assert.Equal ("-", Status.Digits (score));
	}

	[Fact]
	public void TheTitleSortsScrollsAndTheCapsuleGrowlsThenCallsForHelp ()
	{
		Title (paced: false);
		var screen = All<StartScreen> ().Single ();
		Assert.Equal (20, screen.Title.GetComponent<Renderer> ().sortingOrder);
		var background = All<ScrollUV> ().Single ().GetComponent<Renderer> ().material;
		float offset = background.mainTextureOffset.x;
		Frames (30);
		// Thirty frames move the background texture by 0.1 along x.
		Assert.Equal (offset + 0.1f, background.mainTextureOffset.x, 3);

		var capsule = All<ScapeCapsuleScore> ().Single ();
		var bubbles = new System.Collections.Generic.List<string> ();
		// Records each change of bubble, so a bubble shown over many frames counts once; growl
		// must come before help.
		for (int i = 0; i < 250; i++) {
			Frames (1);
			string bubble = Shown (capsule.Growl) ? "growl" : Shown (capsule.Help) ? "help" : null;
			if (bubble != null && bubble != bubbles.LastOrDefault ())
				bubbles.Add (bubble);
		}
		Assert.Equal (new[] { "growl", "help" }, bubbles);
		Assert.Equal (1, AudioEffect.Current.Growl.playCount);
		Assert.Equal (1, AudioEffect.Current.Help.playCount);
	}

	[Fact]
	public void ButtonsKeepTheirViewportPlaceAndPlusOneTextsRiseBackToThePool ()
	{
		NewGame (paced: false);
		var pause = GameObject.Find ("btnPause");
		// Each shaken frame moves the camera away from its rest point, while the pause button
		// stays at viewport (0.93, 0.9).
		CameraEffects.Current.Shake (0.1f);
		for (int i = 0; i < 5; i++) {
			Frames (1);
			Assert.NotEqual (new Vector3 (0, 0, -1), Camera.main.transform.position);
			Assert.Equal (Camera.main.ViewportToWorldPoint (new Vector3 (0.93f, 0.9f, 10)), pause.transform.position);
		}

		var text = Text.TextsInative.First ();
		// The +1 text rises above y = 2 within five frames, and twenty frames later it is hidden
		// and back in its pool.
		Text.ReUse (new Vector3 (1, 1, 0), EText.PLUS1);
		Frames (5);
		Assert.True (text.transform.position.y > 2);
		Assert.True (Shown (text.gameObject));
		Frames (20);
		Assert.False (Shown (text.gameObject));
		Assert.Contains (text, Text.TextsInative);
	}
}
