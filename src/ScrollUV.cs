/*
 * Slides this object's main texture sideways, one tenth of an offset unit per second.
 */
using UnityEngine;

public class ScrollUV : MonoBehaviour {

	void Update () {	       
	MeshRenderer VMR = GetComponent<MeshRenderer>();
        Material mMat = VMR.material;
	Vector2 vOffset = mMat.mainTextureOffset;
	vOffset.x += Time.deltaTime / 10.0f;
	mMat.mainTextureOffset = vOffset;
	}
}
