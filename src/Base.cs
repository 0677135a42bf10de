/*
 * Common fields for game objects: a type tag that subclasses such as Armor set in Awake, plus
 * runtime state hidden from the Inspector.
 */
using UnityEngine;

public class Base : MonoBehaviour 
{

	[HideInInspector]
	public GameObject Owner;

	// Default stats --------------------

	public EObjType BaseObjType;

	[HideInInspector]
	public Vector3 BaseDir;

	[HideInInspector]
	public GameObject BaseFollowing;

	[HideInInspector]
	public bool BaseIsEnabled;

	[HideInInspector]
	public bool BaseIsTarget;

	[HideInInspector]
	public bool BaseGameOver;

	[HideInInspector]
	public bool AwayFromSpaceShip                  = true;

}
