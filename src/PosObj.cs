/*
 * Keeps the object at a viewport position. Pos.x and Pos.y are viewport fractions, and the object
 * is placed 10 units in front of the main camera. Update reapplies this every frame, in the editor
 * too, while Awake applies it only when level index 1 is loaded.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PosObj : MonoBehaviour
{
	public Vector3 Pos = Vector3.zero;

	private void Awake ()
	{
		if (Camera.main != null && Application.loadedLevel == 1) {
			transform.position = Camera.main.ViewportToWorldPoint (new Vector3 (Pos.x, Pos.y, 10));
		}
	}

	private void Update ()
	{
		if (Camera.main != null) {
			transform.position = Camera.main.ViewportToWorldPoint (new Vector3 (Pos.x, Pos.y, 10));
		}
	}
}
