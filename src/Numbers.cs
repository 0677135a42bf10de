/*
 * Shows a number of up to four digits with four sprite renderers. n3 is the rightmost digit and n0
 * the leftmost, so shorter numbers stay right-aligned. Every call hides all four renderers first
 * and then enables one renderer per digit.
 */
using System;
using System.Collections;
using UnityEngine;

public class Numbers : MonoBehaviour
{
	public SpriteRenderer n0;

	public SpriteRenderer n1;

	public SpriteRenderer n2;

	public SpriteRenderer n3;

	/// <summary>
	/// Sprites are indexed by digit value, so the array needs the ten digit images in order 0 to 9.
	/// </summary>
	public Sprite[] sprites;

	private void Awake ()
	{
		n0.GetComponent<Renderer> ().enabled = false;
		n1.GetComponent<Renderer> ().enabled = false;
		n2.GetComponent<Renderer> ().enabled = false;
		n3.GetComponent<Renderer> ().enabled = false;
	}

	public void Reset ()
	{
		n0.GetComponent<Renderer> ().enabled = false;
		n1.GetComponent<Renderer> ().enabled = false;
		n2.GetComponent<Renderer> ().enabled = false;
		n3.GetComponent<Renderer> ().enabled = false;
	}

	public void SetScore (string score)
	{
		// Code in the coroutine runs before its first yield, so the digits update inside this
		// call.
		StartCoroutine (SetScoreCoroutine (score));
	}

	private IEnumerator SetScoreCoroutine (string score)
	{
		n0.GetComponent<Renderer> ().enabled = false;
		n1.GetComponent<Renderer> ().enabled = false;
		n2.GetComponent<Renderer> ().enabled = false;
		n3.GetComponent<Renderer> ().enabled = false;
		// Any length outside 1 to 4, such as an empty string or "12345", leaves all four renderers
		// hidden.
		int length = score.Length;
		if (length == 1) {
			n3.GetComponent<Renderer> ().enabled = true;
			// Convert.ToByte parses the one-character string as a decimal number: "7" selects
			// sprites[7]. A character that is not a digit throws a FormatException.
			n3.sprite = sprites [Convert.ToByte (string.Empty + score [0])];
		}
		if (length == 2) {
			n3.GetComponent<Renderer> ().enabled = true;
			// Digits are placed right-aligned. For example, "42" puts 2 on n3 and 4 on n2, and n1
			// and n0 stay hidden.
			n3.sprite = sprites [Convert.ToByte (string.Empty + score [1])];
			n2.GetComponent<Renderer> ().enabled = true;
			n2.sprite = sprites [Convert.ToByte (string.Empty + score [0])];
		}
		if (length == 3) {
			n3.GetComponent<Renderer> ().enabled = true;
			n3.sprite = sprites [Convert.ToByte (string.Empty + score [2])];
			n2.GetComponent<Renderer> ().enabled = true;
			n2.sprite = sprites [Convert.ToByte (string.Empty + score [1])];
			n1.GetComponent<Renderer> ().enabled = true;
			n1.sprite = sprites [Convert.ToByte (string.Empty + score [0])];
		}
		if (length == 4) {
			n3.GetComponent<Renderer> ().enabled = true;
			n3.sprite = sprites [Convert.ToByte (string.Empty + score [3])];
			n2.GetComponent<Renderer> ().enabled = true;
			n2.sprite = sprites [Convert.ToByte (string.Empty + score [2])];
			n1.GetComponent<Renderer> ().enabled = true;
			n1.sprite = sprites [Convert.ToByte (string.Empty + score [1])];
			n0.GetComponent<Renderer> ().enabled = true;
			n0.sprite = sprites [Convert.ToByte (string.Empty + score [0])];
		}
        yield return null;
	}
}
