using System;
using UnityEngine;

/// <summary>
/// Line across the track on the object tagged "CloseUpLineGameplay". OnGameplayCameraEnter is
/// raised once, the first frame the player's car reaches the line's z position.
/// </summary>
public class closeUpGameplayCamBehaviour : MonoBehaviour
{
	public event Action OnGameplayCameraEnter;

	private Transform player;
	private bool entered;

	void Update ()
	{
		if (entered) {
			return;
		}
		if (player == null) {
			GameObject playerObject = GameObject.FindGameObjectWithTag ("Player");
			if (playerObject == null) {
				return;
			}
			player = playerObject.transform;
		}

		if (player.position.z >= transform.position.z) {
			entered = true;
			if (OnGameplayCameraEnter != null) {
				OnGameplayCameraEnter ();
			}
		}
	}
}
