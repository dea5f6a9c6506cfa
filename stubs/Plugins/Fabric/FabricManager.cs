// Stands in for Fabric's (Tazman-Audio) FabricManager: the root of the audio setup; here it holds nothing.
using UnityEngine;

namespace Fabric
{
	public class FabricManager : MonoBehaviour
	{
	}
}
