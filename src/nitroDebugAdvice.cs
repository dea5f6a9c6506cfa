using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Debug label that shows a text while the tracked car uses nitro.
/// </summary>
public class nitroDebugAdvice : MonoBehaviour 
{
	
	private CarControl playerCar;
	private Text texto;
	
	// Use this for initialization
	void Start () 
	{
		texto = this.GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Cleared every frame, so the text only shows while nitro is active.
		texto.text = string.Empty;
		
		if (playerCar == null)
		{
			// Looks up the Player tag. It retries each frame until that car exists.
			GameObject playerObject = GameObject.FindGameObjectWithTag("Player");
			
			if(playerObject)
			{
				playerCar = playerObject.GetComponent<CarControl>();
			}
			return;
		}
		
		if (playerCar.usingNitro)
		{
			texto.text = "IA CAR TURBO!!!!";
		}
	}
}
