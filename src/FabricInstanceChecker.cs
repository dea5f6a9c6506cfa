/*
 * At start, destroys the GameObject of the FabricManager found in the scene when it isn't the one
 * on this object.
 */
using UnityEngine;
using Fabric;

public class FabricInstanceChecker : MonoBehaviour
{
    void Start()
    {
        FabricManager instanceManager = GameObject.FindObjectOfType <FabricManager>();
        
        if(instanceManager != this.GetComponent <FabricManager>())
        {
            Destroy(instanceManager.gameObject);
        }
    }
}
