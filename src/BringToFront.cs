/*
 * Starts hidden, stretches to fill its parent by zeroing its offsets, and moves above its siblings
 * whenever it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class BringToFront : MonoBehaviour
{

    void Start()
    {
        gameObject.SetActive(false);

        RectTransform rt = this.GetComponent<RectTransform>();
        rt.offsetMin = rt.offsetMax = new Vector2(0, 0);
    }

    void OnEnable()
    {
        transform.SetAsLastSibling();
    }
}
