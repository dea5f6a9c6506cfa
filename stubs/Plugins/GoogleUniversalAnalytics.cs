// Stands in for Google Universal Analytics for Unity's tracker: event hits are recorded, nothing is sent.
using System.Collections.Generic;

public class GoogleUniversalAnalytics
{
	private const int KeptHits = 100;

	/// <summary>The last event hits, oldest first.</summary>
	public readonly List<(string category, string action, string label, int value)> eventHits =
		new List<(string category, string action, string label, int value)>();

	public void sendEventHit(string eventCategory, string eventAction, string eventLabel = null, int eventValue = -1)
	{
		eventHits.Add((eventCategory, eventAction, eventLabel, eventValue));
		if (eventHits.Count > KeptHits)
		{
			eventHits.RemoveAt(0);
		}
	}
}
