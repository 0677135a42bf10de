/*
 * Runs the title scene. Awake lifts a leftover pause and restores audio, caps the frame rate,
 * hands its star and meteor lists to the static pools, and starts a meteor loop; Start adds a
 * faster star loop. Update handles Return, Escape and clicks, and finds the clicked BaseButton
 * with a 2D raycast. The controls page sits below the title area: the camera slides down to y -50
 * and back up to y 0. Both slides share the moving field, so the slide started last wins.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StartScreen : MonoBehaviour 
{
	public List<Meteor> Meteoros;
	public List<Star> Stars;
	public GameObject Title;
	public GameObject CaptainMonkey;
	public GameObject BtnPlay;
	public GameObject BtnControls;
	public GameObject BtnControlsBack;	
	public GameObject Loading;
	public Camera Camera;
	
	/// <summary>
	/// Each slide coroutine writes its direction here when it starts, and the upward slide checks
	/// it on every frame.
	/// </summary>
	Vector3 moving = new Vector3(0, -1, 0);
		
	void Awake()
	{			
		Title.GetComponent<PosObj> ().enabled = false;

		// Time.timeScale and the listener volume are global, so a pause left over from the game
		// scene would otherwise freeze this screen.
		if (Game.Paused) {
						Game.Paused = false;
						Time.timeScale = 1;
						Game.AudioEnabled = true;
						AudioListener.volume = 1;
				}
		Game.GameOver = false;

		Application.targetFrameRate = 30;

		// These are reference assignments, so ReUse drains the inspector lists themselves.
		Star.starInactive = Stars;
		Meteor.MeteorsInative = Meteoros;

		if (!Util.IsMobilePlattaform()) {
						Util.SetGOVisible (BtnControls);
				} else {			
						Util.SetGOInvisible (BtnControls);
				}		

		StartCoroutine(ReUseMeteoroCoroutine(0.2f));
	}

	void Start()
	{
		StartCoroutine(ReUseStarCoroutine(0.01f));
	}

	public void ReUseStar()
	{
		// When the pool is empty the loops keep running but do nothing.
		if(!Game.GameOver && Star.starInactive.Count > 0)
		{
			Star.ReUse(Util.ScreenRandomPosition());
		}
	}
	
	private IEnumerator ReUseStarCoroutine(float time)
	{
		while(!Game.GameOver)
		{
			ReUseStar();
			// WaitForSeconds resumes on the first frame after the delay, so at 30 fps 0.01 s
			// yields about one star per frame.
			yield return new WaitForSeconds(time);
		}
	}
	
	public void ReUseMeteoro()
	{
		if(!Game.GameOver && Meteor.MeteorsInative.Count > 0)
		{
			Meteor.ReUse();
		}
	}

	private IEnumerator ReUseMeteoroCoroutine(float time)
	{		
		while(!Game.GameOver)
		{
			ReUseMeteoro();
			yield return new WaitForSeconds(time);
		}
	}

	void Update()
	{
		// GetKeyDown fires once per press, so a long press starts LoadProgress once.
		if (Input.GetKeyDown (KeyCode.Return)) {									
			StartCoroutine (LoadProgress ());
		} 

		// Application.Quit has no effect in the editor.
		if (Input.GetKey (KeyCode.Escape)) {
			Application.runInBackground = false;
			Application.Quit();
		}


		if (Input.GetMouseButtonDown (0)) {
			// A zero-direction ray returns the collider under the point; hidden buttons have their
			// colliders turned off, so they cannot be clicked.
			RaycastHit2D hit = Physics2D.Raycast((Vector2)UnityEngine.Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

			if(hit.collider != null)
			{
				var obj = hit.collider.GetComponent<BaseButton>();

				if(obj != null)
				{					
					switch(obj.ButtonType)
					{
					case EButton.PLAY:
						StartCoroutine(LoadProgress());
						break;

					case EButton.CONTROLS:
						ShowControls();
						break;

					case EButton.CONTROLS_BACK:
						ShowScreen();
						break;
					}
				}
			}
		}
	}

	public void ShowControls()
	{
		Util.SetGOInvisible (BtnControls);
		Util.SetGOInvisible (BtnControlsBack);

		StartCoroutine(ShowControlsCoroutine());
	}

	public void ShowScreen()
	{		
		if (!Util.IsMobilePlattaform()) {
						Util.SetGOVisible (BtnControls);
				} else {			
						Util.SetGOInvisible (BtnControls);
				}		

		Util.SetGOInvisible (BtnControlsBack);

		StartCoroutine(ShowScreenCoroutine());
	}

	IEnumerator ShowControlsCoroutine()
	{
		moving = new Vector3(0, -1, 0);

		// The loop tests Camera.main but moves the Camera field, so the field must hold the main
		// camera or the loop never ends; from y 0 it takes about 50 frames.
		while (UnityEngine.Camera.main.transform.position.y > -50) {
						Camera.transform.Translate (moving);
						yield return new WaitForEndOfFrame ();
				}

		// The back button appears only after the slide ends, so it cannot start a slide back
		// halfway down.
		Util.SetGOVisible (BtnControlsBack);
	}

	IEnumerator ShowScreenCoroutine()
	{
		moving = new Vector3(0, 1, 0);
		
		while (UnityEngine.Camera.main.transform.position.y < 0) {
			// A click on Controls during the slide turns the shared direction down, and that slide
			// takes over.
			if (moving.y < 0)
				yield break;
			Camera.transform.Translate(moving);
			yield return new WaitForEndOfFrame();
		}

		if (!Util.IsMobilePlattaform()) {
						Util.SetGOVisible (BtnControls);
				} else {			
						Util.SetGOInvisible (BtnControls);
				}				
	}

	IEnumerator LoadProgress()
	{		
		Util.SetGOInvisible (BtnControls);
		Util.SetGOInvisible (BtnPlay);
		Util.SetGOInvisible (CaptainMonkey);
		Util.SetGOInvisible (Title);		
		Util.SetGOVisible (Loading);		
		// The AsyncOperation is not kept; the scene switches when loading finishes, and the
		// coroutine ends after one frame.
		Application.LoadLevelAsync("Game");
		yield return null;
	}
}
