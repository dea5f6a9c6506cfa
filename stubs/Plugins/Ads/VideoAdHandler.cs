// Stands in for the publisher SDK's VideoAdHandler (rewarded videos): no video is ever available.
using System;

public class VideoAdHandler
{
	public static readonly VideoAdHandler instance = new VideoAdHandler();

	/// <summary>There is never a video to show, so onFailure runs at once.</summary>
	public void ShowAdvertisement(Action onSuccess, Action onFailure)
	{
		if (onFailure != null)
		{
			onFailure();
		}
	}
}
