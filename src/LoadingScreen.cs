/*
 * Keeps one loading overlay across scene loads, loads the gameplay scene by name and destroys
 * itself once loading ends.
 */
using UnityEngine;

public class LoadingScreen : Menu {

	public Animation textAnimation;
	
	private static LoadingScreen instance;

	bool loading;

	public override void Awake ()
	{
		// A later copy is destroyed. Once the kept instance is destroyed, Unity's null check on it
		// reads false, so a new one can register.
		if(instance)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(this);
		gameObject.SetActive(false);
	}

	public override void Update ()
	{
		base.Update ();
		if(loading && !Application.isLoadingLevel) Destroy(gameObject);
	}
		
	public void StartLoading()
	{
		loading = true;
		Application.LoadLevel("GamePlay Tokio");	
	}
}
