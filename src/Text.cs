/*
 * Pooled floating labels. SetCreateAttributes hides a label and adds it to TextsInative. ReUse
 * shows the first pooled label of the requested EText at the given point. FixedUpdate moves PLUS
 * kinds up and LEAST kinds down by 0.14 per step until Wait hides the label and returns it to the
 * pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public enum EText{PLUS1, LEAST1, PLUS10, LEAST10}

public class Text : MonoBehaviour 
{
	public EText TextType;
	
	public static List<Text> TextsInative = new List<Text>();

	Vector3 initialPos = Vector3.zero;
	
	Vector3 velConst = new Vector3(0, 0.14f, 0);

	public void SetCreateAttributes()
	{
		enabled = false;
		GetComponent<Renderer>().enabled = false;
		TextsInative.Add(this);
	}
	
	public static void ReUse(Vector3 pos , EText textType)
	{
		// If no label of that kind is pooled, nothing is shown.
		var itemText = TextsInative.FirstOrDefault(n => n.TextType == textType);
		if(itemText != null)
		{
			itemText.StartCoroutine(itemText.ReUseCoroutine(pos, textType));
		}
	}
	
	IEnumerator ReUseCoroutine(Vector3 pos , EText textType)
	{
		transform.position = new Vector3(pos.x , pos.y , 0);
		initialPos = new Vector3(pos.x , pos.y , 0);
		enabled = true;
		GetComponent<Renderer>().enabled = true;
		// This runs before the first yield, so the label leaves the pool before ReUse returns, and
		// a second call in the same frame gets a different one.
		TextsInative.Remove(this);		
		yield return null;
	}
	
	public void Wait()
	{
		StartCoroutine(WaitCoroutine());
	}
	
	IEnumerator WaitCoroutine()
	{
		enabled = false;
		GetComponent<Renderer>().enabled = false;
		TextsInative.Add(this);
		yield return null;
	}
	
	void FixedUpdate()
	{
		if(!enabled)
		{
			return;
		}
		
		switch(TextType)
		{
			case EText.PLUS1:
			case EText.PLUS10:
			transform.position += velConst;
				// 4 / 0.14 ≈ 28.6, so the label hides on the 29th step, about 0.58 s at Unity's
				// default 0.02 s fixed step.
				if(Mathf.Abs((initialPos-transform.position).magnitude) > 4)
				{
					Wait();
				}
				break;
			
			case EText.LEAST1:
			case EText.LEAST10:
				transform.position -= velConst;
				if(Mathf.Abs((initialPos-transform.position).magnitude) > 4)
				{
					Wait();
				}
				break;
		}
	}	
}
