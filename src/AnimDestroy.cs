/*
 * Hides the object's renderer immediately, then deactivates the whole object once the current
 * frame has finished.
 */
using UnityEngine;
using System.Collections;

public class AnimDestroy : MonoBehaviour {

	public void Disable()
	{
		StartCoroutine(WaitDisable());
	}

    IEnumerator WaitDisable()
    {
        GetComponent<Renderer>().enabled = false;
        // Deactivation waits until the end of the frame, after rendering.
        yield return new WaitForEndOfFrame();
        gameObject.SetActive(false);
    }
}
