/*
 * Tags itself ARMOR. Enabling plays the joint sound, runs a camera animation and turns on the
 * ship's armor. Disabling hides this object and calls Item.EnableAllItens.
 */
using UnityEngine;

public class Armor : Base {

	void Awake() {
		BaseObjType = EObjType.ARMOR;	
	}

	public void EnableArmor() {
		AudioEffect.Current.PlayArmorJoint ();
		Camera.main.GetComponent<Animation> ().Play("aArmorMountCameraBack");
		SpaceShip.Current.EnableArmor ();
	}

	public void ArmSound() {
		AudioEffect.Current.PlayArmorArm ();
	}
	public void JointSound() {
		AudioEffect.Current.PlayArmorJoint ();
	}

	public void DisableArmor() {
		gameObject.SetActive (false);
		Item.EnableAllItens ();
	}
}
