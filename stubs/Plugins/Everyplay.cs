// Stands in for the Everyplay SDK (gameplay recording and sharing): nothing is recorded; requests are counted.
using UnityEngine;

public static class Everyplay
{
	public static int sharingModalsShown;
	public static int recordingsPlayed;

	public static void ShowSharingModal()
	{
		sharingModalsShown++;
		Debug.Log("Everyplay: sharing dialog (no recordings in this build)");
	}

	public static void PlayLastRecording()
	{
		recordingsPlayed++;
	}
}
