using UnityEngine;

public class ActRotatorExample : MonoBehaviour {
	[Range ( 1, 100 )]public float speed = 5.0f;
	// Update is called once per frame
	void Update () {
		// Spins about local Y at speed degrees per second, independent of frame rate.
		transform.Rotate ( 0.0f, speed * Time.deltaTime, 0.0f);
	}
}
