/*
 * Runs a pool of off-screen arrows. ReUse takes a free arrow whose RefType matches, binds it to an
 * enemy and re-enables it. Each FixedUpdate then rotates it to point from the player's ship toward
 * that enemy. WaitAnotherEnime unbinds the arrow, hides it and returns it to the pool.
 */
using System.Linq;
using UnityEngine;

public class OutScreenPointer : Base
{
	public static System.Collections.Generic.List<OutScreenPointer> OutsInative = new System.Collections.Generic.List<OutScreenPointer>();

	public EObjType RefType;

	[HideInInspector]
	public Behaviour Enemy;

	public void SetCreateAttributes ()
	{
		Util.SetInvisible (this);
		OutsInative.Add (this);
	}

	public static OutScreenPointer ReUse (MonoBehaviour enemy, EObjType type)
	{
		// Returns null when no free arrow of that type exists, so callers must check the result.
		var item = OutsInative.FirstOrDefault (n => n.RefType == type);
		if (item != null) {
			item.Enemy = enemy;
            // The component is re-enabled because the game-over branch of FixedUpdate disables it.
            item.enabled = true;
            item.BaseIsEnabled = true;
			OutsInative.Remove (item);
			return item;
		}
		return null;
	}

	public void WaitAnotherEnime ()
	{
        BaseIsEnabled = false;
		Enemy = null;
		Util.SetInvisible (this);
		OutsInative.Add (this);
	}

	private void FixedUpdate ()
	{
		// Game over is handled only once per arrow, because BaseGameOver is set on the first pass.
		if (Game.GameOver && !BaseGameOver) {
			BaseGameOver = true;
			enabled = false;
			GetComponent<Renderer> ().enabled = false;
			return;
		}
		if (!BaseIsEnabled)
			return;
        if (Enemy != null && SpaceShip.Current != null)
        {
            // Points along the ship-to-enemy vector.
            transform.rotation = Quaternion.LookRotation(Vector3.forward, Enemy.transform.position - SpaceShip.Current.transform.position);
        }
	}
}
