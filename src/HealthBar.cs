/*
 * Pins the bar near the top-left of the view and shows health by setting a shader offset once the
 * frame ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HealthBar : MonoBehaviour
{
	void Awake ()
	{
		transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0.02f, 0.88f, 10));
	}

	public void SetHealth (int life)
	{
		StartCoroutine (SetHealthCoroutine (life));
	}

	IEnumerator SetHealthCoroutine (int life)
	{
		yield return new WaitForEndOfFrame ();

		// The offset is life times 0.0082, so life 100 gives 0.82 and life 0 gives 0.
		float m = ((life * 82) / 100.0f);
		float offset = m / 100.0f;

		GetComponent <Renderer> ().material.SetFloat ("_OffSetX", offset);
	}
}
