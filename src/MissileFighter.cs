/*
 * Runs a pool of fighter missiles that holds several missile kinds in one static list. ReUse picks
 * a free missile by BaseObjType, arms and activates it at once, plays the launch sound and removes
 * it from the list. FixedUpdate uses the same rules as the enemy missile: a straight flight near
 * the owner, seeking the target farther out, and recycling when far off screen. Here, though, a
 * contact with an enemy or a rival shot also costs life. WaitAction returns the missile to the
 * list straight away, and Inative also clears the owner.
 */
using System.Linq;
using UnityEngine;

public class MissileFighter : Base
{
	public static System.Collections.Generic.List<MissileFighter> MissilesInative = new System.Collections.Generic.List<MissileFighter>();

	public GameObject Smoke;

	[HideInInspector]
	public Vector3 Dir;

	private Vector3 aux = Vector3.zero;
	private MoveObj target;
	private int frameCount;
	private bool inScreen = true;
	private int life = 100;
	private GameObject owner;
	private ParticleEmitter partEmi;
	private Vector3 posBack = Vector3.zero;

	public void ResetAttributes ()
	{
		target = null;
		owner = null;
		Dir = Vector3.zero;
		AwayFromSpaceShip = false;
		life = 100;
		inScreen = true;
		frameCount = 0;
	}

	public void SetCreateAttributes ()
	{
		partEmi = Smoke.GetComponent<ParticleEmitter> ();
		Util.SetInvisible (this);
		MissilesInative.Add (this);
	}

	public static void ReUse (MoveObj target, Vector3 pos, Vector3 dir, Quaternion rotation, EObjType type, GameObject owner)
	{
		// Only a pooled missile whose BaseObjType equals type qualifies. If none is free, nothing
		// is launched and no sound plays.
		var item = MissilesInative.FirstOrDefault (n => n.BaseObjType == type);
		if (item != null) {
			item.ResetAttributes ();
			item.posBack = pos.Copy ();
			item.target = target;
			// The owner is the launcher; the distance checks below depend on it being set.
			item.owner = owner;
			item.transform.position = pos;
			item.transform.rotation = Quaternion.LookRotation (Vector3.forward, dir);
			item.Dir = dir;
			item.Active ();
			item.BaseIsEnabled = true;
			AudioEffect.Current.PlayMissileLauncher ();
			MissilesInative.Remove (item);
		}
	}

	public void WaitAction ()
	{
		// This runs synchronously, so the missile is back in the pool before the calling method
		// returns.
		BaseIsEnabled = false;
		Inative ();
		MissilesInative.Add (this);
	}

	public void Active ()
	{
		partEmi.emit = true;
		Util.SetVisible (this);
		Smoke.GetComponent<Renderer> ().enabled = true;
		BaseIsEnabled = true;
	}

	public void Inative ()
	{
		partEmi.emit = false;
		Util.SetInvisible (this);
		// The owner is cleared on deactivation. ReUse must therefore set it again before
		// FixedUpdate reads owner.transform.
		owner = null;
		Smoke.GetComponent<Renderer> ().enabled = false;
		BaseIsEnabled = false;
	}

	private void FixedUpdate ()
	{
		if (Game.GameOver && !BaseGameOver) {
			BaseGameOver = true;
			WaitAction ();
			enabled = false;
			return;
		}
		if (!BaseIsEnabled)
			return;
		posBack = transform.position.Copy ();
		posBack.z = 0;
		if (SpaceShip.Current == null && !Game.GameOver) {
			return;
		}
		Util.MoveBySpaceShipGameItem (gameObject);
		// Past 2 units from the owner, the default collision case starts dealing damage.
		if (Mathf.Abs ((transform.position - owner.transform.position).magnitude) > 2) {
			AwayFromSpaceShip = true;
		}
		// Inside 1.5 units the missile flies straight at 0.14 per step; outside that it seeks the
		// target at 0.2 per step.
		if (Mathf.Abs ((transform.position - owner.transform.position).magnitude) < 1.5f) {
			transform.position = transform.position + Dir.normalized * 0.14f;
			transform.position = new Vector3 (transform.position.x, transform.position.y, 0);
			Dir.z = 0;
			transform.localRotation = Quaternion.LookRotation (Vector3.forward, Dir);
		} else {
			if (target != null) {
				Dir = GamePhysics.Seek (target.Transform.position, transform.position, Dir, 2.2f, 0.072f);
				Dir.z = 0;
			}
			aux = transform.position + Dir.normalized * 0.2f;
			aux.z = 0;
			transform.position = aux;
			transform.localRotation = Quaternion.LookRotation (Vector3.forward, (transform.position - posBack).normalized);
		}
		if (frameCount > 20) {
			Vector3 vp = Camera.main.WorldToViewportPoint (transform.position);
			// The margins are the same as for the enemy missile: 0.3 of the viewport when there is
			// no target, one full viewport when there is a target.
			if ((target == null && (vp.x < -0.3f || vp.x > 1.3f || vp.y < -0.3f || vp.y > 1.3f)) || (vp.x < -1 || vp.x > 2 || vp.y < -1 || vp.y > 2)) {
				WaitAction ();
			}
			frameCount = 0;
		}
		frameCount++;
	}

	private void OnTriggerEnter2D (Collider2D collider)
	{
		if (!inScreen || !Util.ColliderHasBaseClass (collider)) {
			return;
		}
		EObjType eType = collider.GetComponent<Base> ().BaseObjType;
		switch (eType) {
		case EObjType.RIVAL_SHOOT:
		case EObjType.SHOOT:
		case EObjType.ARMOR_SHOOT:
		case EObjType.ENEMY_SHOOT:
			Dane (-15);
			break;
		case EObjType.ENEMY:
			Enemy com = collider.GetComponent<Enemy> ();
			if (com != null) {
				com.BaseIsTarget = false;	
			}
			// An enemy contact costs 100, so a missile at full life reaches 0 and explodes on that
			// contact.
			Dane (-100);
			break;
		case EObjType.SPACESHIP:
			Dane (-100);
			break;
		case EObjType.METEOR:
			Meteor m = collider.GetComponent<Meteor> ();
			// The truncated value is ScaleCopy.x times 40; for example, a scale of 1.5 subtracts
			// 60.
			Dane ((-40 * m.ScaleCopy.x));
			break;
		case EObjType.ITEM:
			break;
		default:
			if (owner.GetInstanceID () != collider.gameObject.GetInstanceID ()) {
				if (AwayFromSpaceShip) {
					Dane (-100);
				}
			}
			break;
		}
		if (life <= 0) {
			Explosion.ReUse (transform.position);
			AudioEffect.Current.PlayMissileExplosion ();
			WaitAction ();
		}
	}

	public void Dane (float value)
	{
		// The fractional part is dropped toward zero before it is added to life.
		life += (int)value;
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
