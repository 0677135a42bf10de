/*
 * Pooled background stars that drift against the ship during play, or along a fixed diagonal on
 * the start screen, and jump to a new random spot once they leave the view. Star.ReUse takes the
 * first star from the static starInactive pool and starts ReUseCoroutine, which picks a random
 * size class that sets scale, speed and sorting order. FixedUpdate moves every placed star and
 * checks its viewport position every 40 steps, and OnBecameInvisible also triggers ResetPos.
 * Placed stars are not put back in the pool; ResetPosCoroutine moves them in place instead.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class Star:MonoBehaviour
{	
	/// <summary>
	/// Static, so the last ReUseCoroutine to run sets it from the scene name for all stars, and
	/// every FixedUpdate reads that one value.
	/// </summary>
	private static bool loadScreen;
	/// <summary>
	/// StartScreen.Awake replaces this with its own inspector list, and ReUse removes from the
	/// front.
	/// </summary>
	public static List<Star> starInactive = new List<Star>();
	[HideInInspector]
	public static int Count = 0;	
	private float SpeedSize = 1;	
	private int Size;
	private bool alreadyEnterScreen = false;
	
	/// <summary>
	/// Counts FixedUpdate steps between viewport checks.
	/// </summary>
	private int countFrame2 = 0;	
	
	private Vector3 dirAux;
	private SpriteRenderer sprite;

	Vector3 vectorAux;

	/// <summary>
	/// Stays false until ReUseCoroutine runs, so ResetPos ignores stars that were never placed.
	/// </summary>
	bool isEnabled = false;

	public void ResetAttributes()
	{
		alreadyEnterScreen = false;
		Count = 0;
		Size = 0;
		SpeedSize = 1;
		countFrame2 = 0;
		alreadyEnterScreen = false;	
	}
	
	public static void ReUse(Vector3 pos)
	{
		// Returns null on an empty pool, so ReUse then does nothing.
		var star = starInactive.FirstOrDefault();
		if(star != null)
		{
			starInactive.Remove(star);
			star.StartCoroutine(star.ReUseCoroutine(pos));
		}
	}
	
	public IEnumerator ReUseCoroutine(Vector3 pos)
	{
		yield return null;

		loadScreen = (Application.loadedLevelName == "StartScreen");

		if(sprite == null)
		{
			sprite = GetComponent<SpriteRenderer>();
		}
				
		isEnabled = true;
		ResetAttributes();
		transform.position = pos;
		// The integer Range excludes 14, giving 0..13: seven values pick the small class (1 in 2),
		// five the medium, and 7 and 9 one each (1 in 14), so large stars are rare.
		Size = UnityEngine.Random.Range(0, 14);
		if(!loadScreen)
		{
			switch (Size)
			{
			case 0:
			case 1:
			case 2:
			case 3:
			case 10:
			case 11:
			case 13:
				SpeedSize = 0.60f;
				transform.localScale = new Vector3 (0.4f, 0.4f, 0.4f);
				sprite.sortingOrder = 2;
				break;
			case 4:
			case 5:
			case 6:
			case 8:
			case 12:
				SpeedSize = 1;
				transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				sprite.sortingOrder = 3;
				break;
			case 7:
				SpeedSize = 1.3f;
				transform.localScale = new Vector3 (0.6f, 0.6f, 0.6f);
				sprite.sortingOrder = 4;
				break;
			case 9:
				SpeedSize = 1.6f;
				transform.localScale = new Vector3 (0.7f, 0.7f, 0.7f);
				sprite.sortingOrder = 5;
				break;
			}			
		}else{
			switch (Size)
			{
			case 0:
			case 1:
			case 2:
			case 3:
			case 10:
			case 11:
			case 13:
				SpeedSize = 0.80f;
				transform.localScale = new Vector3 (0.4f, 0.4f, 0.4f);
				sprite.sortingOrder = 2;
				break;
			case 4:
			case 5:
			case 6:
			case 8:
			case 12:
				SpeedSize = 1.2f;
				transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				sprite.sortingOrder = 3;
				break;
			case 7:
				SpeedSize = 1.5f;
				transform.localScale = new Vector3 (0.8f, 0.8f, 0.8f);
				sprite.sortingOrder = 4;
				break;
			case 9:
				SpeedSize = 1.8f;
				transform.localScale = new Vector3 (1f, 1f, 1f);
				sprite.sortingOrder = 5;
				break;
			}

			// Only this branch sets dirAux; FixedUpdate adds dirAux*0.2 to the position each step
			// on the start screen.
			dirAux = GamePhysics.NewVectorBySizeAngle2(1, 45f);
			transform.Rotate(new Vector3(0, 0, 90)); 	
		}
	}	
	
	void FixedUpdate()
	{			
		if(!loadScreen)
		{
			MoveByShip();
		}else{
			transform.position += dirAux*0.2f;
		}

		// A star not yet seen resets once it leaves the -0.2..1.2 viewport band; a seen star may
		// drift to -1..2 before this check resets it.
		if(countFrame2 == 40)
		{	
			var pos = Camera.main.WorldToViewportPoint(transform.position);
			if(!alreadyEnterScreen)
			{
				if(pos.x < -0.2f || pos.x > 1.2f || pos.y < -0.2f || pos.y > 1.2f)
				{
					ResetPos();
				}
			}else{
				if(pos.x < -1f || pos.x > 2f || pos.y < -1f || pos.y > 2f)
				{
					ResetPos();
				}
			}
			countFrame2 = 0;
		}
		countFrame2++;
	}	

	public void MoveByShip()
	{
		// During play, nothing moves without a ship; after game over, stars keep drifting along
		// the last SpaceShip.Dir.
		if(!Game.GameOver)
		{
			if(SpaceShip.Current == null)
				return;			
		}
		
		// With SpeedSize 1 and CameraSize 3, each step moves 0.03 units against the ship's
		// direction, whatever Dir's length.
		transform.position -= SpaceShip.Dir.normalized*SpeedSize*Util.CameraSize*0.01f;
	}
	
	private void OnBecameVisible()
	{
		alreadyEnterScreen = true;
	}

	private void OnBecameInvisible()
	{
		// Only stars that were seen are reset, so a star placed outside the view is not recycled
		// at once.
		if(alreadyEnterScreen)
		{
			ResetPos();
		}
	}
	
	void ResetPos()
	{
		// Unity cannot start a coroutine on an inactive object, so this guard comes first.
		if(isEnabled && enabled && gameObject.activeSelf)
		{
			StartCoroutine(ResetPosCoroutine());
		}
	}
	
	IEnumerator ResetPosCoroutine()
	{
		yield return null;

		alreadyEnterScreen = false;
		Count = 0;
		countFrame2 = 0;
		alreadyEnterScreen = false;					
		
		// With no camera tagged MainCamera the star keeps its place; the new point can itself lie
		// outside the view, and the 40-step check then moves it again.
		if(Camera.main != null)
		{
			if(Application.loadedLevelName == "StartScreen")
			{
				var pos = Util.ScreenRandomPosition();
				pos.z = 0;
				transform.position = pos;
			}else{	
				var pos = Util.ScreenRandomPosition();
				pos.z = 0;
				transform.position = pos;
			}
		}
	}
}
