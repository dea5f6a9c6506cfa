/*
 * Holds the layer numbers used by the show room and car previews, and moves an object and all its
 * descendants onto one layer.
 */
using UnityEngine;

public static class CullingLayers {
	public static int Default = 0;
	public static int NotShowed = 12;
	public static int ShowRoom = 13;
	public static int CarModel = 14;

	public static void setLayerRecursively (GameObject obj, int newLayer) {
		obj.layer = newLayer;
		foreach (Transform child in obj.transform) {
			setLayerRecursively (child.gameObject, newLayer);
		}
	}
}
