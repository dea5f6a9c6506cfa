/*
 * activarguia shows the Guia object and hides both camcut objects.
 */
using UnityEngine;

public class activate : MonoBehaviour {
	public GameObject Guia;
	public GameObject camcut1;
	public GameObject camcut2;

	public void activarguia(){
		Guia.SetActive(true);
		camcut1.SetActive(false);
		camcut2.SetActive(false);
	}
}
