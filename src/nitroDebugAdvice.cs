using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Debug label that shows a text while the tracked car uses nitro.
/// </summary>
public class nitroDebugAdvice : MonoBehaviour 
{
	
	private CarControl enemyCar;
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
		
		if (enemyCar == null)
		{
			// Looks up the Player tag despite the field name. It retries each frame until that car
			// exists.
			GameObject enemyOBJ = GameObject.FindGameObjectWithTag("Player");
			
			if(enemyOBJ)
			{
				enemyCar = enemyOBJ.GetComponent<CarControl>();
			}
			return;
		}
		
		if (enemyCar.usingNitro)
		{
			texto.text = "IA CAR TURBO!!!!";
		}
	}
}
