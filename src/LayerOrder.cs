using UnityEngine;

/// <summary>
/// Controla o depth de game objects
/// </summary>
public class LayerOrder : MonoBehaviour
{
	/// <summary>
	/// Sprite sorting order applied once at Start; later changes to this field have no effect.
	/// </summary>
	public int order = 16;

	void Start ()
	{
		GetComponent<Renderer>().sortingOrder = order;
	}
}
