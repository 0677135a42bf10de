/*
 * Flies the escape capsule along a fixed direction at one fifth of a unit per step. It turns 1.5
 * degrees per step until the total reaches 80 degrees, which happens after 54 steps (81 degrees).
 * Because Translate works in local space, this turning curves the path. When the capsule leaves
 * the screen after having been visible, the game-over animation starts.
 */
using UnityEngine;

public class ScapeCapsule : MonoBehaviour
{
	private float angle;
	private Vector3 dir;
	private bool inScreen;

	private void Start ()
	{
		transform.position = new Vector3 (0, 0, 0);
		dir = GamePhysics.NewVectorBySizeAngle2 (1f, 270);
	}

	private void FixedUpdate ()
	{
		transform.Translate (dir / 5);
		if (angle < 80) {
			transform.Rotate (new Vector3 (0, 0, -1.5f));
			angle += 1.5f;
		}
	}

	private void OnBecameVisible ()
	{
		inScreen = true;
	}

	private void OnBecameInvisible ()
	{
		// The inScreen check means the game-over animation starts only after the capsule has been
		// visible once.
		if (inScreen) {
            Game.Current.AnimateGameOver();
		}
	}
}
