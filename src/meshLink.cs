/*
 * Component that only holds one GameObject reference, set in the Inspector.
 */
using UnityEngine;

public class meshLink : MonoBehaviour 
{

	public GameObject meshRenderObject;

}
