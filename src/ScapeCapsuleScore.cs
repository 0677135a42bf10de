/*
 * Drifts the capsule upward in its own local space while it slowly rotates. ShowTalk shows either
 * the Help bubble or the Growl bubble and plays the matching sound, keeping the bubble up for the
 * length of that clip. It does this only while the capsule is visible.
 */
using System.Collections;
using UnityEngine;

public class ScapeCapsuleScore : MonoBehaviour
{
	public GameObject Growl;

	public GameObject Help;

	private int growlCount;

	private bool inScreen;

	private void Awake ()
	{
		Help.GetComponent<Renderer> ().enabled = false;
		Growl.GetComponent<Renderer> ().enabled = false;
		growlCount = 0;
	}

	private void FixedUpdate ()
	{
		transform.Translate (0f, 0.09f, 0f);
		transform.Rotate (new Vector3 (0, 0, -0.4f));
	}

	public void ShowTalk ()
	{
		StartCoroutine (ShowTalkAction ());
	}

	public IEnumerator ShowTalkAction ()
	{
		// While the capsule is off screen, nothing is shown and growlCount does not advance.
		if (inScreen) {
			// growlCount cycles through 0, 1 and 2, so visible calls go growl, help, growl and
			// then repeat.
			if (growlCount == 1) {
				Help.GetComponent<Renderer> ().enabled = true;
				AudioEffect.Current.PlayHelp ();
				yield return new WaitForSeconds (AudioEffect.Current.Help.length);
				Help.GetComponent<Renderer> ().enabled = false;
			} else {
				Growl.GetComponent<Renderer> ().enabled = true;
				AudioEffect.Current.PlayGrowl ();
				yield return new WaitForSeconds (AudioEffect.Current.Growl.length);
				Growl.GetComponent<Renderer> ().enabled = false;
			}
			growlCount++;
			if (growlCount == 3) {
				growlCount = 0;
			}
		}
	}

	private void OnBecameVisible ()
	{
		inScreen = true;
	}

	private void OnBecameInvisible ()
	{
		inScreen = false;
	}
}
