/*
 * Turns the object about its local Y axis by rotationsPerSecond full turns each second, scaled by
 * frame time.
 */
using UnityEngine;

public class Spin : MonoBehaviour {
    public float rotationsPerSecond = 0.1f;

    void Update ()
    {
        Vector3 ang = transform.localEulerAngles;
        ang.y += rotationsPerSecond * 360 * Time.deltaTime;
        transform.localEulerAngles = ang;
    }
}
