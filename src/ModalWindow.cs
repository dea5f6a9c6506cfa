using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ModalWindow : MonoBehaviour {
	[SerializeField]
	private GameObject modalPanelObject;            
	[SerializeField]
	private RectTransform modalWindowTransform;
	[SerializeField]
	private GameObject leftPanel;
	[SerializeField]
	private Image AgentImage;
	[SerializeField]
	private Text AgentName;
	[SerializeField]
	private Text title;
	[SerializeField]
	private Text dialogue;
	[SerializeField]
	private Button button1;
	[SerializeField]
	private Button button2;
	[SerializeField]
	private Text button1Label;
	[SerializeField]
	private Text button2Label;

	private static ModalWindow modalWindow;
	private static Vector2 _originalSize;

	/// <summary>
	/// The instance is cached in a static field after the first scene search. A destroyed instance
	/// compares as false in Unity, so the next call searches again.
	/// </summary>
	public static ModalWindow Instance()
	{
		if(!modalWindow)
		{
			modalWindow = FindObjectOfType(typeof(ModalWindow)) as ModalWindow;
			if (!modalWindow)
				Debug.LogError("There needs to be one active ModalPanel script on a GameObject in your scene.");
		}

		return modalWindow;
	}

	public void ShowPopup(Sprite agentImage, string agentLabel, string title, string dialogue, 
	                      UnityAction btn1Action, UnityAction btn2Action,
	                      string btn1Label, string btn2Label)
	{
		// The portrait layout is wider than the text-only one at 480x400. The size is set on every
		// call because both overloads share one window.
		modalWindowTransform.sizeDelta = new Vector2(625, 370);
		modalPanelObject.SetActive (true);
		leftPanel.SetActive(true);
		// A null image keeps the previous override sprite.
		if(agentImage!=null){
			AgentImage.overrideSprite=agentImage;
		}
		AgentName.text = agentLabel;
		this.title.text = title;
		this.dialogue.text = dialogue;
		
		// Old listeners are cleared first because the window is reused, so earlier callbacks do
		// not fire again. closePanel is added after the caller's action, so that action runs
		// before the window hides. Button 1 is shown again, as the text-only overload may hide it.
		button1.gameObject.SetActive(true);
		button1.onClick.RemoveAllListeners();
		if (btn1Action != null)
		{
			button1.onClick.AddListener(btn1Action);
		}
		button1.onClick.AddListener(closePanel);
		button1Label.text = btn1Label;
		
		button2.onClick.RemoveAllListeners();
		if (btn2Action != null)
		{
			button2.onClick.AddListener(btn2Action);
		}
		button2.onClick.AddListener(closePanel);
		button2Label.text = btn2Label;
	}

	public void ShowPopup(string title, string dialogue, 
	                      UnityAction btn1Action, UnityAction btn2Action,
	                      string btn1Label, string btn2Label)
	{
		modalWindowTransform.sizeDelta = new Vector2 (480f, 400f);
		modalPanelObject.SetActive (true);
		leftPanel.SetActive(false);

		this.title.text = title;
		this.dialogue.text = dialogue;
		
		// In this overload, a null first action hides button 1 to make a single-button dialog.
		// The portrait overload shows button 1 again.
		button1.onClick.RemoveAllListeners();
		if (btn1Action != null)
		{
			button1.gameObject.SetActive(true);
			button1.onClick.AddListener(btn1Action);
			button1.onClick.AddListener(closePanel);
			button1Label.text = btn1Label;			
		}
		else{
			button1.gameObject.SetActive(false);
		}
		
		button2.onClick.RemoveAllListeners();
		if (btn2Action != null)
		{
			button2.onClick.AddListener(btn2Action);
		}
		button2.onClick.AddListener(closePanel);
		button2Label.text = btn2Label;
	}

	void closePanel(){
		modalPanelObject.SetActive(false);
	}
}
