/*
 * Polls input every frame. Backspace leaves the Game scene or quits from StartScreen, and Return
 * toggles pause in Game or starts it from StartScreen. Left clicks are raycast onto BaseButton
 * sprites, whose type picks the action.
 */
using UnityEngine;

public class Buttons : MonoBehaviour {

	public SpriteRenderer btnPause;
	private GameObject btnPlayAgain;
	public SpriteRenderer btnResume;

	/// <summary>
	/// Latches so the game-over hiding of pause and resume runs once.
	/// </summary>
	private bool gameOver;

	// Use this for initialization
	void Start () {
		gameOver = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (!gameOver)
			if (Game.GameOver) {
				Util.SetGOInvisible (btnPause.gameObject);
				Util.SetGOInvisible (btnResume.gameObject);
				
				gameOver = true;
			}

		if (Input.GetKeyDown (KeyCode.Backspace)) {
			if (Application.loadedLevelName == "Game") {
				Application.LoadLevel ("StartScreen");
			} else if (Application.loadedLevelName == "StartScreen") {
				Application.Quit ();
			}
		}

		if (Input.GetKeyDown (KeyCode.Return)) {
			if (Application.loadedLevelName == "Game") {

				// Unlike the PAUSE and RESUME buttons, the keyboard toggle leaves
				// Game.AudioEnabled unchanged.
				if (Game.Paused) {
					Game.Resume ();

					Util.SetGOInvisible (btnResume.gameObject);
					Util.SetGOVisible (btnPause.gameObject);
				} else {
					Game.Current.Pause ();

					Util.SetGOInvisible (btnPause.gameObject);
					Util.SetGOVisible (btnResume.gameObject);
				}
			} else if (Application.loadedLevelName == "StartScreen") {
				Application.LoadLevel ("Game");
			}
		}

		if (Input.GetMouseButtonDown (0)) {
			// Clicks count only in the right quarter of the screen during play, or anywhere after
			// game over. With integer division a width of 1280 gives 1280 / 4 * 3 = 960, so x must
			// exceed 960.
			if (Game.GameOver || Input.mousePosition.x > Screen.width / 4 * 3) {
				// A zero direction makes the cast test only the point under the cursor.
				RaycastHit2D hit = Physics2D.Raycast (Camera.main.ScreenToWorldPoint (Input.mousePosition), Vector2.zero);
				if (hit.collider != null) {
					BaseButton button = hit.collider.GetComponent<BaseButton> ();
					if (button != null) {
						switch (button.ButtonType) {
						case EButton.PLAY:
							break;
						case EButton.RESTART:
							Application.LoadLevelAsync ("Game");
							break;
						case EButton.RESTART_PAUSE:
							StartCoroutine(Game.Current.LoadProgress());
							break;
						case EButton.PAUSE:
							Game.Current.Pause ();
							Game.AudioEnabled = false;
							Util.SetGOInvisible (btnPause.gameObject);
							Util.SetGOVisible (btnResume.gameObject);
							break;
						case EButton.RESUME:
							Game.Resume ();
							Game.AudioEnabled = true;
							Util.SetGOInvisible (btnResume.gameObject);
							Util.SetGOVisible (btnPause.gameObject);
							break;
						case EButton.FORWARD:
							Game.Current.ForwardButton();
							break;
						}
					}
				}
			}
		}
	}
}
