using UnityEngine;
using System.Xml.Serialization;

public class BillboardManager : MonoBehaviour
{
    private GameObject[] billboards;
	// Use this for initialization
	void Start ()
    {

        // Collects only billboards active when the scene starts, since FindGameObjectsWithTag
        // skips inactive objects.
        billboards = GameObject.FindGameObjectsWithTag("Billboard");
        Debug.Log("Billboard.Count = " + billboards.Length);
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
