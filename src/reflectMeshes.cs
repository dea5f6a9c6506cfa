/*
 * Component holding an Inspector-editable list of MeshFilters, empty by default.
 */
using UnityEngine;
using System.Collections.Generic;

public class reflectMeshes : MonoBehaviour 
{
    public List<MeshFilter> MeshesToRender = new List<MeshFilter>();
}
