/*
 * Static helpers used by the scene scripts: delayed and immediate show and hide, random palette
 * colours, random points in or around the main camera's view, a nearest-visible-enemy search,
 * drift against the ship, an edge pointer for off-screen targets, and a mobile platform check.
 * Most of them call Camera.main, so the scene needs a camera tagged MainCamera. CameraSize scales
 * every drift speed here and in Star.MoveByShip.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using System.Collections;

public static class Util
{
	/// <summary>
	/// Changing this scales all movement that follows the ship.
	/// </summary>
	public static float CameraSize = 3;		
	
	static Color indianRed = new Color32(176, 23, 31, 255);
	static Color orangeRed = new Color32(255, 69, 0, 255);
	static Color purple = new Color32(160, 32, 240, 255);
	static Color deepPink = new Color32(255, 20, 147, 255);
	static Color brown = new Color32(139, 69, 19, 255);
	static Color lime = new Color32(20, 205, 50, 255);
	static Color orange = new Color32(255, 165, 0, 255);
	static Color gold = new Color32(255, 215, 0, 255);
	static Color salmon = new Color32(255, 69, 0, 255);
	static Color chocolate = new Color32(210, 105, 30, 255);
	static Color olive = new Color32(107, 142, 35, 255);
	static Color maroon = new Color32(128, 0, 0, 255);
	static Color other = new Color32(210, 105, 30, 255);
	
	/// <summary>
	/// The do-while always waits at least one frame, even if the animation is not playing.
	/// </summary>
	public static IEnumerator WaitForAnimation ( Animation animation )
	{
		do
		{
			yield return null;
		} while ( animation.isPlaying );
	}	
	
	public static void SetVisible(MonoBehaviour behavior)
	{
		behavior.StartCoroutine(SetVisibleCoroutine(behavior));
	}
	
	public static IEnumerator SetVisibleCoroutine(MonoBehaviour behavior)
	{		
		// The change waits for the next physics step. The object must have a Renderer; a
		// Collider2D is optional.
		yield return new WaitForFixedUpdate();
		
		// Unity's overloaded null check also catches a behaviour destroyed during the wait.
		if(behavior != null)
		{
			behavior.enabled = true;			
			behavior.GetComponent<Renderer>().enabled = true;
			
			if(behavior.GetComponent<Collider2D>() != null)
			{
				behavior.GetComponent<Collider2D>().enabled = true;
			}
		}
	}
	
	public static void SetInvisible(MonoBehaviour behavior)
	{
		// Behaviours that are already disabled are skipped; SetVisible has no such check.
		if(behavior != null && behavior.enabled)
		{
			behavior.StartCoroutine(SetInvisibleCoroutine(behavior));
		}
	}
	
	public static IEnumerator SetInvisibleCoroutine(MonoBehaviour behavior)
	{		
		yield return new WaitForFixedUpdate();
		
		if(behavior != null)
		{
			behavior.enabled = false;
			behavior.GetComponent<Renderer>().enabled = false;
			
			if(behavior.GetComponent<Collider2D>() != null)
			{
				behavior.GetComponent<Collider2D>().enabled = false;
			}
		}
	}	
	
	public static void SetGOVisible(GameObject gameObject)
	{
		// This acts at once, unlike the coroutine versions, and it also needs a Renderer.
		gameObject.GetComponent<Renderer>().enabled = true;		
		if(gameObject.GetComponent<Collider2D>() != null)
		{
			gameObject.GetComponent<Collider2D>().enabled = true;
		}		
	}
	
	public static void SetGOInvisible(GameObject gameObject)
	{		
		gameObject.GetComponent<Renderer>().enabled = false;
		if(gameObject.GetComponent<Collider2D>() != null)
		{
			gameObject.GetComponent<Collider2D>().enabled = false;
		}
	}
	
	public static Color RandomColor()
	{
		// The integer range gives 0..16; green sits at both 1 and 5, so it comes up 2 times in 17.
		int value = UnityEngine.Random.Range(0, 17);
		switch (value) {
		case 0:
			return indianRed;
		case 1:
			return Color.green;
		case 2:
			return Color.yellow;
		case 3:
			return Color.magenta;
		case 4:
			return Color.red;
		case 5:
			return Color.green;
		case 6:
			return orangeRed;
		case 7:
			return purple;
		case 8:
			return deepPink;
		case 9:
			return brown;
		case 10:
			return lime;
		case 11:
			return orange;
		case 12:
			return salmon;
		case 13:
			return chocolate;
		case 14:
			return olive;
		case 15:
			return maroon;
		case 16:
			return gold;		
		default:
			return other;				
		}
	}
	
	public static Color RandomColorStars()
	{
		// The range gives 0..11, and 11 falls through to gold.
		int value = UnityEngine.Random.Range(0, 12);
		switch (value) {
		case 0:
			return indianRed;
		case 1:
			return Color.green;
		case 2:
			return Color.yellow;
		case 3:
			return Color.magenta;
		case 4:
			return Color.red;
		case 5:
			return Color.green;
		case 6:
			return orangeRed;			
		case 7:
			return deepPink;
		case 8:
			return brown;
		case 9:
			return lime;
		case 10:
			return orange;
		default:
			return gold;				
		}
	}	
	
	public static Vector3 ScreenRandomPosition()
	{				
		// The viewport range is -0.4..1.4 on each axis, so only about (1/1.8)² ≈ 31% of points
		// land inside the view; callers such as Star set z to 0.
		return UnityEngine.Camera.main.ViewportToWorldPoint(new Vector3(UnityEngine.Random.Range(-0.4f, 1.4f), UnityEngine.Random.Range(-0.4f, 1.4f), 0));
	}		

	public static Vector3 OutScreenRandomPosition ()
	{		
		var x = -100f;
		var y = -100f;		
		
		var pos = UnityEngine.Random.Range (0, 4);
		// Each case picks one side of the view and a point in a band just outside that edge.
		switch (pos) 
		{						
			case 0:
			x = UnityEngine.Random.Range (-0.1f, -0.4f);
			y = UnityEngine.Random.Range (-0.4f, 1.4f);
			break;
			
			case 1:
			x = UnityEngine.Random.Range (1.1f, 1.4f);
			y = UnityEngine.Random.Range (-0.4f, 1.4f);
			break;
			
			case 2:
			x = UnityEngine.Random.Range (-0.4f, 1.4f);
			y = UnityEngine.Random.Range (-0.1f, -0.4f);
			break;
			
			case 3:
			x = UnityEngine.Random.Range (-0.4f, 1.4f);
			y = UnityEngine.Random.Range (1.1f, 1.4f);
			break;
		}
		
		return UnityEngine.Camera.main.ViewportToWorldPoint(new Vector3(x, y , 0));
	}
	
	public static Vector3 OutScreenRandomPositionAway ()
	{		
		// Same scheme as OutScreenRandomPosition, but much farther out; for example, case 1 puts x
		// at 2..4 viewport widths.
		var x = -1f;
		var y = -1f;		
		
		int pos = UnityEngine.Random.Range (0, 4);
		switch (pos) 
		{			
			
			case 0:
			x = UnityEngine.Random.Range (-1f, -3f);
			y = UnityEngine.Random.Range (-3f, 4f);
			break;
			
			case 1:
			x = UnityEngine.Random.Range (2f, 4f);
			y = UnityEngine.Random.Range (-3f, 4f);			
			break;
			
			case 2:
			x = UnityEngine.Random.Range (-3f, 4f);
			y = UnityEngine.Random.Range (-1, -3f);			
			break;
			
			default:
			x = UnityEngine.Random.Range (-3f, 4f);
			y = UnityEngine.Random.Range (2f, 4f);
			break;
		}	
		
		
		return UnityEngine.Camera.main.ViewportToWorldPoint(new Vector3(x, y , 0));
	}
	
	public static Vector3 ToScreenPosition(Vector3 position)
	{
		return  UnityEngine.Camera.main.WorldToScreenPoint(position);
	}
	
	public static Enemy FindNearlyEnime(GameObject current)
	{		
		// The null key is the result when no enemy qualifies.
		var nearly = new KeyValuePair<Enemy, float>(null, 1000f);
		
		// Only enemies whose renderer is enabled and currently seen by some camera count.
		var enemies = Enemy.Enemies.Where(n => n.gameObject != null && n.GetComponent<Renderer>().enabled && n.GetComponent<Renderer>().isVisible).ToList();
		var vec1 = current.transform.position;
		
		
		if(enemies.Count > 0)
		{
			// The result starts as the first enemy, and the strict < keeps the earliest one on
			// ties.
			nearly = new KeyValuePair<Enemy, float>(enemies[0], Mathf.Abs((vec1-enemies[0].transform.position).magnitude));
			
			foreach(var enemy in enemies)
			{
				var valueAux = Mathf.Abs((vec1-enemy.transform.position).magnitude);
				
				if(valueAux < nearly.Value)
				{
					nearly = new KeyValuePair<Enemy, float>(enemy, valueAux);	
				}
			}
			
			
		}
		
		return nearly.Key;
	}
	
	public static void MoveBySpaceShip(GameObject gameObject)
	{
		if(SpaceShip.Current != null)
		{
			// z is dropped before normalising, so each call moves 3 × 0.05 = 0.15 units in the
			// plane, however long Dir is.
			var vec = SpaceShip.Dir.Copy();
			vec.z = 0;
			gameObject.transform.position -= vec.normalized*Util.CameraSize*0.05f;
		}
	}

	public static void MoveBySpaceShipGameItem(GameObject gameObject)
	{
		if(SpaceShip.Current != null)
		{
			// Not normalised, so the step is 0.06 × |Dir| and grows with Dir's length.
			gameObject.transform.position -= SpaceShip.Dir*Util.CameraSize*0.02f;
		}
	}
	
	public static void MoveByShipGameFighter(GameObject gameObject)
	{
		if(SpaceShip.Current != null)
		{
			gameObject.transform.position -= SpaceShip.Dir*Util.CameraSize*0.02f;			
		}
	}
	
	/// <summary>
	/// The pointer shows only when the target is out of view and its viewport point lies outside
	/// 0..1; otherwise it is hidden.
	/// </summary>
	public static void SetArrow(bool inScreen , Vector3 posVP , OutScreenPointer outRef)
	{
		if(!inScreen)
		{	
			if(posVP.x < 0 || posVP.x > 1 || posVP.y < 0 || posVP.y > 1)
			{
				// Depth 20 sets the distance from the camera. An axis at or past an edge clamps to
				// 0.03 or 0.97, and an axis inside keeps its value: (1.5, 0.5) gives (0.97, 0.5),
				// and (-0.5, 0.4) gives (0.03, 0.4).
				var posObjVP = new Vector3(posVP.x , posVP.y , 20);
				
				if(posVP.x <= 0.01f)
				{
					posObjVP.x = 0.03f;					
				}else if(posVP.x >= 0.99f)
				{
					posObjVP.x = 0.97f;	
				}
				
				if(posVP.y <= 0.01f)
				{
					posObjVP.y = 0.03f;					
				}else if(posVP.y >= 0.99f)
				{
					posObjVP.y = 0.97f;	
				}															
				
				outRef.transform.position = Camera.main.ViewportToWorldPoint(posObjVP);
				
				outRef.GetComponent<Renderer>().enabled = true;
			}else{
				outRef.GetComponent<Renderer>().enabled = false;	
			}
		}else{
			outRef.GetComponent<Renderer>().enabled = false;	
		}
	}
	
	public static bool ColliderHasBaseClass(Collider2D collider)
	{
		// Returns false for a null collider instead of throwing.
		return collider != null && collider.GetComponent<Base>() != null;
	}

	public static bool IsMobilePlattaform()
	{
		// Android, iPhone and Windows Phone 8 count as mobile, and StartScreen hides the Controls
		// button on them.
		if (Application.platform == RuntimePlatform.Android ||
		    Application.platform == RuntimePlatform.IPhonePlayer ||
		    Application.platform == RuntimePlatform.WP8Player)
						return true;
		return false;
	}
}
