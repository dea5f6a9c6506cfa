using UnityEngine;

public class AwakeAction : MonoBehaviour
{
    /// <summary>
    /// Awake sets this object active; Start and Update are empty.
    /// </summary>
    void Awake()
    {
        gameObject.SetActive(true);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
