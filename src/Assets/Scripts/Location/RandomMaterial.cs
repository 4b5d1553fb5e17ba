/*
 * On start, swaps the mesh material for material2 when Random.value is above RandomValue.
 */
using UnityEngine;

public class RandomMaterial : MonoBehaviour {
	public Material material2;
	public float RandomValue;

	void Start () {
		MeshRenderer renderer = transform.GetComponent<MeshRenderer>();

		if (Random.value > RandomValue) {
			renderer.material = material2;
		}
	}

	void Update () {}
}
