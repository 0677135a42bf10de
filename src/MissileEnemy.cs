/*
 * Runs a pool of homing enemy missiles. SetCreateAttributes hides each missile and adds it to the
 * shared MissilesInative list. ReUse takes the first free one and arms it through ReUseCoroutine,
 * which places it, activates it and takes it off the list. While enabled, each FixedUpdate moves
 * it with the ship's movement and flies it straight while it is near its owner. Once clear of the
 * owner it steers toward its target. Hits reduce life, and when life runs out, or the missile
 * drifts too far off screen, WaitAction hides it and puts it back on the list.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class MissileEnemy : Base
{
	/// <summary>
	/// Shared by every instance: being in the list means the missile is free. ReUse removes an
	/// entry and WaitAction adds it back, so a missile that is in flight is never handed out.
	/// </summary>
	public static System.Collections.Generic.List<MissileEnemy> MissilesInative = new System.Collections.Generic.List<MissileEnemy>();

	public GameObject Smoke;

	[HideInInspector]
	public Vector3 Dir;

	private Vector3 aux = Vector3.zero;
	private MoveObj target;
	private int frameCount;
	private bool inScreen = true;
	/// <summary>
	/// Dane adds negative amounts to this value, and OnTriggerEnter2D explodes the missile at 0 or
	/// below. For example, shots cost 15 each: 100 - 7*15 = -5, so the seventh shot destroys it.
	/// </summary>
	private int life = 100;
	private GameObject owner;
	private ParticleEmitter partEmi;
	private Vector3 posBack = Vector3.zero;

	public MissileEnemy ()
	{
		BaseObjType = EObjType.MISSILE_ENEMY;
	}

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

	public static void ReUse (MoveObj target, Vector3 pos, Vector3 dir, Quaternion rotation, GameObject owner)
	{
		// An empty pool gives null, so no missile is launched while every pooled missile is in
		// flight.
		var item = MissilesInative.FirstOrDefault ();
		if (item != null) {
			item.StartCoroutine (item.ReUseCoroutine (target, pos, dir, rotation, owner));
		}
	}

	private IEnumerator ReUseCoroutine (MoveObj target, Vector3 pos, Vector3 dir, Quaternion rotation, GameObject owner)
	{
		ResetAttributes ();
		posBack = pos.Copy ();
		this.target = target;
		// The owner is the launcher, so the near-owner checks in FixedUpdate measure distance from
		// it and the missile leaves it before it can hurt it.
		this.owner = owner;
		transform.position = pos;
		
		// With Vector3.forward as the view axis, LookRotation turns the sprite's up axis along dir
		// in the 2D plane.
		transform.rotation = Quaternion.LookRotation (Vector3.forward, dir);
		Dir = dir;
		Active ();
		// Removing the missile only after activation keeps a later ReUse from picking this same
		// missile again.
		MissilesInative.Remove (this);
		yield return null;
	}

	public void WaitAction ()
	{
		StartCoroutine (WaitActionCoroutine ());
	}

	private IEnumerator WaitActionCoroutine ()
	{
		Inative ();
		MissilesInative.Add (this);
		yield return null;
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
		// The position is taken before any movement this step. The rotation at the end then faces
		// the whole displacement, both the ship-relative shift and the missile's own step.
		posBack = transform.position.Copy ();
		posBack.z = 0;
		if (SpaceShip.Current == null && !Game.GameOver) {
			return;
		}
		Util.MoveBySpaceShipGameItem (gameObject);
		// Once the missile is more than 2 units from its owner this flag stays true until
		// ResetAttributes. The default collision case only deals damage after it is set.
		if (Mathf.Abs ((transform.position - owner.transform.position).magnitude) > 2) {
			AwayFromSpaceShip = true;
		}
		// Within 1.5 units of the owner the missile ignores its target and moves 0.14 per step
		// along Dir. Farther out it seeks the target and moves 0.2 per step.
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
		// frameCount is reset to 0 and then incremented to 1, so the viewport check runs once
		// every 20 fixed steps after the first.
		if (frameCount > 20) {
			Vector3 vp = Camera.main.WorldToViewportPoint (transform.position);
			// A missile with no target is recycled once it is more than 0.3 of the viewport past
			// an edge. A targeted missile is recycled only past a full viewport width or height.
			// For example, at vp.x = 1.5 the untargeted missile is recycled but the targeted one
			// keeps flying.
			if ((target == null && (vp.x < -0.3f || vp.x > 1.3f || vp.y < -0.3f || vp.y > 1.3f)) || (vp.x < -1 || vp.x > 2 || vp.y < -1 || vp.y > 2)) {
				WaitAction ();
			}
			frameCount = 0;
		}
		frameCount++;
	}

	private void OnTriggerEnter2D (Collider2D collider)
	{
		// Contacts are ignored while the missile is off screen (inScreen is cleared by
		// OnBecameInvisible) and for colliders that have no Base component.
		if (!inScreen || !Util.ColliderHasBaseClass (collider)) {
			return;
		}
		EObjType eType = collider.GetComponent<Base> ().BaseObjType;
		switch (eType) {
		case EObjType.SHOOT:
		case EObjType.ARMOR_SHOOT:
		case EObjType.ENEMY_SHOOT:
			Dane (-15);
			break;
		case EObjType.ENEMY:
			Enemy com = collider.GetComponent<Enemy> ();
			if (com != null) {
				// An enemy contact only clears that enemy's BaseIsTarget. The missile itself takes
				// no damage.
				com.BaseIsTarget = false;	
			}
			break;
		case EObjType.SPACESHIP:
			Dane (-100);
			break;
		case EObjType.METEOR:
			Meteor m = collider.GetComponent<Meteor> ();
			// Damage scales with the meteor's ScaleCopy.x and is truncated in Dane: scale 2 gives
			// -80, and scale 1.3 gives -52.
			Dane ((-40 * m.ScaleCopy.x));
			break;
		case EObjType.ITEM:
			break;
		default:
			// Any other object, except the owner itself, costs the full 100 life, and only after
			// the missile has moved away from its owner.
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
		// The cast truncates toward zero, so -15.9 subtracts 15.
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
