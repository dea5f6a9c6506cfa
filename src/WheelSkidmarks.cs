/*
 * Activates the object assigned to skidMarkPrefab on Start; CorrespondingCollider is only stored.
 */
using UnityEngine;

public class WheelSkidmarks : MonoBehaviour
{
	public WheelCollider CorrespondingCollider;
    public GameObject skidMarkPrefab;
    
    void Start () {
        skidMarkPrefab.gameObject.SetActive(true);
    }
}
