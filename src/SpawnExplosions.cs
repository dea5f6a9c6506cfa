/*
 * Spawns the prefab at the mouse cursor at most once per frequency seconds and destroys each copy
 * after duration seconds. No spawn happens on frames with no current EventSystem or with the
 * pointer over a UI object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SpawnExplosions : MonoBehaviour {
    public GameObject prefab;
    public Camera viewCamera;
    public Vector2 range = new Vector2(300f, 200f);
    public float frequency = 0.25f;
    public float duration = 1f;

    float mNextSpawn = 0f;

    void Update () {
        float time = Time.time;
        EventSystem es = EventSystem.current;
        if (time > mNextSpawn && es && !es.IsPointerOverGameObject())
        {
            // The next spawn time is set from the current time, so with frequency 0.25 spawns come
            // at most four times a second.
            mNextSpawn = time + frequency;

            Vector3 pos = Input.mousePosition;
            // ScreenToWorldPoint needs a depth; the point is placed 10 units in front of the
            // camera.
            pos.z = 10.0f;
            pos = viewCamera.ScreenToWorldPoint(pos);

            GameObject go = Instantiate(prefab) as GameObject;
            go.transform.localPosition = pos;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;

            Destroy(go, duration);
        }
    }
}
