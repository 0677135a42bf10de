/*
 * Places and moves pooled background scenery: an aurora, planets, a moon, galaxies and other
 * items. ReUse takes the first entry from StarsInactive and places it according to its ItemType.
 * Each FixedUpdate shifts it against the ship's direction, scaled by SpeedSize, for a parallax
 * effect. About every 35 steps it checks how far the item is outside the viewport and, if it is
 * too far, moves it to a new spot off screen instead of returning it to the pool. PlanetsPos and
 * GalaxysPos record placed transforms so that an item placed too close to another one can be
 * hidden.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class SceneElementsGame : Base
{
	/// <summary>
	/// ReUseCoroutine removes entries, and nothing in this class adds them back. A placed item
	/// therefore stays active and is moved in place by FixedUpdate.
	/// </summary>
	public static System.Collections.Generic.List<SceneElementsGame> StarsInactive = new System.Collections.Generic.List<SceneElementsGame>();

	public static System.Collections.Generic.List<Transform> PlanetsPos = new System.Collections.Generic.List<Transform>();

	public static System.Collections.Generic.List<Transform> GalaxysPos = new System.Collections.Generic.List<Transform>();

	public ESceneGameItem ItemType;

	public static int Count = 0;

	public int Size;

	public float SpeedSize = 1f;

	private bool alreadyEnterScreen = false;

	private int countFrame = 0;

	private bool inScreen = false;

	private bool loadScreen;

	private SpriteRenderer sprite;

	private Vector3 vectorAux;

	public void ResetAttributes ()
	{
		alreadyEnterScreen = false;
		// Count is static, so resetting one item sets it to zero for all instances.
		Count = 0;
		Size = 0;
		// Planets keep this random speed, while the other item types override it below.
		SpeedSize = Random.Range (2.2f, 4.2f);
		countFrame = 0;
		countFrame = 0;
		alreadyEnterScreen = false;
		inScreen = false;
	}

	public static void ReUse (Vector3 pos)
	{
		var item = StarsInactive.FirstOrDefault ();
		if (item != null) {
			item.StartCoroutine (item.ReUseCoroutine (pos));
		}
	}

	private IEnumerator ReUseCoroutine (Vector3 pos)
	{
		if (sprite == null) {
			sprite = GetComponent<SpriteRenderer> ();
		}
		ResetAttributes ();
		// The integer overload of Random.Range excludes its upper bound, so Size falls between 0
		// and 12.
		Size = Random.Range (0, 13);
		Util.SetGOVisible (gameObject);
		switch (ItemType) {
		case ESceneGameItem.AURORA:
			SpeedSize = 2.4f;
			transform.position = Vector3.zero;
			break;
		case ESceneGameItem.PLANET1:
		case ESceneGameItem.PLANET2:
		case ESceneGameItem.PLANET3:
		case ESceneGameItem.PLANET4:
			transform.position = Util.OutScreenRandomPositionAway ();
			PlanetsPos.Add (transform);
			// The list already holds this transform, so the instance-ID test leaves it out. A
			// planet within 8 units of another one stays active but is not drawn.
			if (PlanetsPos.Any (n => n != null && n.GetInstanceID () != transform.GetInstanceID () && Mathf.Abs ((n.position - transform.position).magnitude) < 8)) {
				GetComponent<Renderer> ().enabled = false;
			}
			break;
		case ESceneGameItem.MOON:
			pos = Util.ScreenRandomPosition ();
			pos.z = 0;
			transform.position = pos;
			SpeedSize = 3.2f;
			break;
		case ESceneGameItem.GALAXY:
			pos = Util.ScreenRandomPosition ();
			pos.z = 0;
			transform.position = pos;
			SpeedSize = 1.4f;
			sprite.color = Util.RandomColor ();
			// The random RGB is kept and only the alpha is set to 0.2, which makes the galaxy
			// faint.
			sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, 0.2f);
			GalaxysPos.Add (transform);
			if (GalaxysPos.Any (n => n != null && n.GetInstanceID () != transform.GetInstanceID () && Mathf.Abs ((n.position - transform.position).magnitude) < 8)) {
				GetComponent<Renderer> ().enabled = false;
			}
			break;
		case ESceneGameItem.ANYITEM:
			pos = Util.ScreenRandomPosition ();
			pos.z = 0;
			transform.position = pos;
			SpeedSize = 3f;
			break;
		}
		BaseIsEnabled = true;
		StarsInactive.Remove (this);
		yield return null;
	}

	private void FixedUpdate ()
	{
		if (!BaseIsEnabled)
			return;
		if (!loadScreen) {
			MoveByShip ();
		} else {
			// When loadScreen is set, the item drifts down by SpeedSize/50 per step; for example,
			// at a SpeedSize of 3 it moves 0.06 per step.
			transform.Translate (0, -1 * (SpeedSize / 50), 0);
		}
		transform.Rotate (Vector3.zero, 2);
		// The check runs once countFrame passes 35, and countFrame then restarts from 0.
		if (countFrame > 35) {
			// layer1 is the margin once the item has been on screen, and layer2 is the margin
			// before that. A galaxy, for example, is moved after passing 0.3 of the viewport
			// beyond an edge once seen, or 0.5 if never seen. Planets and the moon get 3
			// viewports.
			float layer1 = 1, layer2 = 1;
			switch (ItemType) {
			case ESceneGameItem.AURORA:
				layer1 = -2;
				layer2 = -2;
				// These returns skip the countFrame reset, so the aurora check repeats on every
				// following step until neither condition holds.
				if (alreadyEnterScreen && inScreen == false) {
					transform.position = Vector3.zero;
					return;
				}
				if ((SpaceShip.Current.transform.position - transform.position).magnitude > 50) {
					transform.position = Vector3.zero;
					return;
				}
				break;
			case ESceneGameItem.PLANET1:
			case ESceneGameItem.PLANET2:
			case ESceneGameItem.PLANET3:
			case ESceneGameItem.PLANET4:
				layer1 = 3f;
				layer2 = 3f;
				break;
			case ESceneGameItem.MOON:
				layer1 = 3f;
				layer2 = 3f;
				break;
			case ESceneGameItem.GALAXY:
				layer1 = 0.3f;
				layer2 = 0.5f;
				break;
			case ESceneGameItem.ANYITEM:
				layer1 = 0.4f;
				layer2 = 0.4f;
				break;
			}
			Vector3 vp = Camera.main.WorldToViewportPoint (transform.position);
			// For the aurora, a margin of -2 makes the test always true, but the switch below has
			// no AURORA case, so only alreadyEnterScreen is cleared.
			if ((alreadyEnterScreen && (vp.x < -layer1 || vp.x > 1 + layer1 || vp.y < -layer1 || vp.y > 1 + layer1)) || (vp.x < -layer2 || vp.x > 1 + layer2 || vp.y < -layer2 || vp.y > 1 + layer2)) {
				alreadyEnterScreen = false;
				switch (ItemType) {
				case ESceneGameItem.PLANET1:
				case ESceneGameItem.PLANET2:
				case ESceneGameItem.PLANET3:
				case ESceneGameItem.PLANET4:
					Vector3 posR = Util.OutScreenRandomPositionAway ();
					posR.z = 0;
					transform.position = posR;
					GetComponent<Renderer> ().enabled = true;
					// A moved planet is hidden if another planet is within 30 units, a wider
					// radius than the 8 used when it is first placed.
					if (PlanetsPos.Any (n => n != null && n.GetInstanceID () != transform.GetInstanceID () && Mathf.Abs ((n.position - transform.position).magnitude) < 30)) {
						GetComponent<Renderer> ().enabled = false;
					}
					break;
				case ESceneGameItem.MOON:
					// After its first move, the moon's speed changes from 3.2 to 2.2.
					SpeedSize = 2.2f;
					posR = Util.OutScreenRandomPosition ();
					posR.z = 0;
					transform.position = posR;
					break;
				case ESceneGameItem.GALAXY:
				case ESceneGameItem.ANYITEM:
					posR = Util.OutScreenRandomPosition ();
					posR.z = 0;
					transform.position = posR;
					GetComponent<Renderer> ().enabled = true;
					// GALAXY and ANYITEM are both checked against GalaxysPos within 5 units, but
					// only galaxies are added to that list.
					if (GalaxysPos.Any (n => n != null && n.GetInstanceID () != transform.GetInstanceID () && Mathf.Abs ((n.position - transform.position).magnitude) < 5)) {
						GetComponent<Renderer> ().enabled = false;
					}
					break;
				}
			}
			countFrame = 0;
		}
		countFrame++;
	}

	public void MoveByShip ()
	{
		// With no ship during play, the item does not move; after game over it keeps moving using
		// the static SpaceShip.Dir.
		if (!Game.GameOver && SpaceShip.Current == null) {
			return;
		}
		// Items move opposite to the ship, and a larger SpeedSize moves them faster. For example,
		// a SpeedSize of 3 with a CameraSize of 5 moves the item 0.3 times Dir per step.
		transform.position -= (SpaceShip.Dir * SpeedSize * Util.CameraSize * 0.02f);
	}

	private void OnBecameVisible ()
	{
		inScreen = true;
		// Once the item has been seen, the tighter layer1 margin applies to it in FixedUpdate.
		alreadyEnterScreen = true;
	}

	private void OnBecameInvisible ()
	{
		inScreen = false;
	}
}
