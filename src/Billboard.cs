/*
 * Keeps the object facing the main camera while visible, and destroys it once out of view while
 * the camera named CameraSide is active.
 */
using UnityEngine;

public class Billboard : MonoBehaviour {
	bool seenOnGameplay = false;

	void Update () {
		if (gameObject.renderer.isVisible) {

			if (!seenOnGameplay && Camera.main.name == "CameraSide") {
				seenOnGameplay = true;
			}	
			
            // Aims the object's forward opposite the camera's forward, using the camera's up, so
            // it stays parallel to the view.
            transform.LookAt(transform.position + Camera.main.transform.rotation * Vector3.back, Camera.main.transform.rotation * Vector3.up);	
		}
		else if (Camera.main.name == "CameraSide") {
			
			if (seenOnGameplay) {
				
				Destroy (gameObject);
				Debug.Log ("Destroying by seenOnGameplay");
			}
			else {
				
				// Objects never seen from CameraSide are removed only once the camera's point lies
				// at least 50 units further along world z.
				if ((Camera.main.transform.TransformPoint(1, 1, 1).z - transform.TransformPoint (1, 1, 1).z) >= 50f) {

					Destroy (gameObject);
					Debug.Log ("Destroying by position. Camera pos: " + Camera.main.transform.TransformPoint (1, 1, 1).z + "lightPos: " + transform.TransformPoint(1, 1, 1).z);
				}
			}
		}
	}
}
