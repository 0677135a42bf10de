/*
 * Tags a clickable sprite with the EButton action that Buttons switches on.
 */
using UnityEngine;

public class BaseButton : MonoBehaviour {

	public EButton ButtonType;
}
