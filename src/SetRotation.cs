/*
 * Each frame, accumulates a yaw angle from the root rigidbody's z velocity and writes its rotation
 * matrix into _Rotation on the first material with a _Cube property.
 */
using UnityEngine;

public class SetRotation : MonoBehaviour {
	float amount;
	public int angle = 90;
	public float speed = 0.02f;
	Quaternion rot;

	// Use this for initialization
	void Start () {
		rot = Quaternion.identity;
	}
	
	// Update is called once per frame
	void Update () {
		// Negative z velocity increases the angle; with timeScale 0 it stops changing.
		amount+= transform.root.rigidbody.velocity.z * -1 * speed * Time.timeScale;
		Quaternion rot = Quaternion.Euler(0f, amount, 0f);
		Matrix4x4 m;
		m = new Matrix4x4();
		m.SetTRS(Vector3.zero, rot, new Vector3(1f, 1f, 1f));
		
		Material[] mats = GetComponent<Renderer>().materials;
		foreach(Material material in mats) {
			if (material.HasProperty("_Cube")) {
				material.SetMatrix("_Rotation", m);
				break;
			}
		}
		
	}
}
