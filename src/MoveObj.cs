/*
 * Holds data for a moving object: its direction, transform, game object, renderer and the flags
 * for ship, target, enabled and following. It has no behaviour of its own; missiles read
 * Transform.position from it as their seek target.
 */
using UnityEngine;

public class MoveObj
{
	public Vector3 Dir;

	public Renderer Renderer;

	public Transform Transform;
    public bool Following;

	public GameObject GameObject;

	public bool IsEnabled;

	public bool IsSpaceShip;

	public bool IsTarget;

	/// <summary>
	/// This constructor leaves IsTarget, IsEnabled and Following at their default of false.
	/// </summary>
	public MoveObj (Vector3 dir, Transform transform, GameObject gameObject, Renderer renderer, bool isSpaceShip)
	{
		Dir = dir;
		Transform = transform;
		GameObject = gameObject;
		Renderer = renderer;
		IsSpaceShip = isSpaceShip;
	}

	public MoveObj (Vector3 dir, Transform transform, GameObject gameObject, Renderer renderer, bool isSpaceShip,
	                bool isTarget, bool isEnabled, bool following)
	{
		Dir = dir;
		Transform = transform;
		GameObject = gameObject;
		Renderer = renderer;
		IsSpaceShip = isSpaceShip;
		IsTarget = isTarget;
		IsEnabled = isEnabled;
        Following = following;
	}
}
