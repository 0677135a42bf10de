/*
 * Works the title scene through clicks and keys: the drifting backdrop, Play loading the game
 * scene, the Controls camera slide and its Android variant, and quitting. Screen looks up the
 * single StartScreen on each read, so it finds the one in whichever title scene is loaded.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 1 to 4: the title scene.
/// </summary>
public class TitleTests : Play
{
	static StartScreen Screen => All<StartScreen> ().Single ();

	[Fact]
	public void StarsAndMeteorsDriftAcrossAt45Degrees ()
	{
		Title (paced: false);
		Seconds (4);
		Assert.True (Visible<Star> () > 10);
		var meteor = All<Meteor> ().First (m => m.BaseIsEnabled);
		var star = All<Star> ().First (s => s.GetComponent<Renderer> ().isVisible);
		Vector3 meteorFrom = meteor.transform.position, starFrom = star.transform.position;
		Frames (3);
		foreach (var moved in new[] { meteor.transform.position - meteorFrom, star.transform.position - starFrom }) {
			Assert.True (moved.x > 0 && moved.y < 0, moved.ToString ());
			// A ratio of x to y near -1 means equal moves right and down, that is 45 degrees.
			Assert.InRange (moved.x / moved.y, -1.01f, -0.99f);
		}

		// They come again when the title is back after a game over.
		Press (KeyCode.Return);
		Frames (3);
		// Dane with minus the life ends the game; Escape then returns to the title.
		SpaceShip.Current.Dane (-SpaceShip.Current.Life, EObjType.ENEMY_SHOOT);
		Press (KeyCode.Escape);
		Assert.Equal ("StartScreen", Application.loadedLevelName);
		Seconds (4);
		Assert.True (Visible<Star> () > 10);
		Assert.Contains (All<Meteor> (), m => m.BaseIsEnabled);
	}

	[Fact]
	public void PlayHidesTheTitleShowsLoadingAndLoadsTheGame ()
	{
		Title ();
		// In the click's frame the title and buttons hide and Loading shows; the next frame has
		// scene 1 loaded.
		Click (Screen.BtnPlay);
		Assert.False (Shown (Screen.Title) || Shown (Screen.BtnPlay) || Shown (Screen.BtnControls));
		Assert.True (Shown (Screen.Loading));
		Frames (1);
		Assert.Equal ("Game", Application.loadedLevelName);
		Assert.Equal (1, Application.loadedLevel);
		Assert.NotNull (SpaceShip.Current);
	}

	[Fact]
	public void ControlsSlideTheCameraDownAndBackBringsItUp ()
	{
		Title (paced: false);
		Click (Screen.BtnControls);
		Assert.False (Shown (Screen.BtnControls));
		Frames (60);
		Assert.Equal (-50, Camera.main.transform.position.y);
		Assert.True (Shown (Screen.BtnControlsBack));
		// Controls clicked while the camera slides back up takes it down again, and no further.
		Click (Screen.BtnControlsBack);
		// After 45 frames the camera is still on its way up when Controls is clicked again.
		Frames (45);
		Click (Screen.BtnControls);
		Frames (60);
		Assert.Equal (-50, Camera.main.transform.position.y);
		Click (Screen.BtnControlsBack);
		Frames (60);
		Assert.Equal (0, Camera.main.transform.position.y);
		Assert.True (Shown (Screen.BtnControls));
		Assert.False (Shown (Screen.BtnControlsBack));

		// On an Android title the Controls button is not shown.
		Title (paced: false, platform: RuntimePlatform.Android);
		Assert.False (Shown (Screen.BtnControls));
	}

	[Theory]
	[InlineData (KeyCode.Escape)]
	[InlineData (KeyCode.Backspace)]
	public void EscapeOrBackspaceOnTheTitleQuits (KeyCode key)
	{
		Title ();
		Assert.False (Engine.QuitRequested);
		Press (key);
		Assert.True (Engine.QuitRequested);
	}
}
