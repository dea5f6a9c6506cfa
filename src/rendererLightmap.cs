/*
 * On Start, enables this object's Renderer and sets its lightmap index to 4.
 */
using UnityEngine;

public class rendererLightmap : MonoBehaviour
{
    public Renderer rend;

    void Start () {
        rend = GetComponent<Renderer>();
        rend.enabled = true;
        rend.lightmapIndex = 4;
    }
}
