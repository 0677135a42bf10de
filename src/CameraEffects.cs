/*
 * Camera shake singleton. Shake records the current pose and starts CamShake, which on each
 * physics step jitters position and tilt by the remaining intensity and lowers it by 0.005. When
 * intensity runs out, it resets the camera.
 */
using UnityEngine;
using System.Collections;

public class CameraEffects : MonoBehaviour
{
	public static CameraEffects Current;

	#region variables
	private  float balance;
	private  float intensity;
	private  Vector3 originPosition;
	private  Quaternion originRotation;
	private  Quaternion defaultQuaternion = Quaternion.identity;
	private  Vector3 aux = Vector3.zero;
	#endregion
	
	void Awake()
	{
		Current = this;
	}

	public void Shake(float intensity)
	{
		// A shake already running takes the new intensity and keeps its origin and coroutine.
		if (this.intensity > 0)
		{
			this.intensity = intensity;
			return;
		}
		originPosition = transform.position;
		originRotation = transform.rotation;
		this.intensity = intensity;
		// Example: intensity 0.1 decays to zero after about 20 fixed steps.
		balance = 0.005f;
		StartCoroutine(CamShake());

	}
	
	public IEnumerator CamShake()
	{
		while (intensity > 0)
		{
			aux = originPosition + Random.insideUnitSphere * intensity;
			// Keeps the camera at z = -1 whatever the sphere offset.
			aux.z = -1;
			transform.position = aux;
			
			transform.rotation = new Quaternion(
				originRotation.x + Random.Range(-intensity, intensity) * .2f,
				originRotation.y + Random.Range(-intensity, intensity) * .2f,
				originRotation.z,
                originRotation.w);
			
			intensity -= balance;
			yield return new WaitForFixedUpdate();
		}
		// Ends at (0, 0, -1) with identity rotation, not at the recorded origin.
		transform.position = new Vector3(0, 0, -1);
		transform.rotation = defaultQuaternion;
		yield return null;
	}


}
