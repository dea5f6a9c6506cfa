// Stands in for Google Universal Analytics for Unity's Analytics component: holds the shared tracker.
using UnityEngine;

public class Analytics : MonoBehaviour
{
	public static GoogleUniversalAnalytics gua = new GoogleUniversalAnalytics();
}
