/*
 * Shows a countdown for an item still being delivered, with a button to pay premium currency to
 * deliver it now. showPopup stores the callbacks and times and starts timeElapsed repeating every
 * second. Both the countdown ending and a cancelled purchase end in WaitAction, which stops the
 * timer and calls the optional wait callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ImportedPopup : Menu {
	[SerializeField] private UnityEngine.UI.Text _btnDeliverLabel;
	public LanguageComponent _timerLabel;
	
	private System.Action _deliverCallBack;
	private System.Action _waitAction;
	
	private DateTime _purchasedDate;
	private int _price;
	private TimeSpan _timeToDeliver;
	public GameObject premiumStore;
	public ConfirmPurchase premiumPurchaseConfirm;
	
	public void showPopup(int price, DateTime purchased, TimeSpan deliveryTime, Action deliverAction, Action waitAction = null)
	{
		_waitAction = waitAction;
		_deliverCallBack = deliverAction;
		_price = price;
		_timeToDeliver = deliveryTime;
		_purchasedDate = purchased;
		_btnDeliverLabel.text = price.ToString();
		InvokeRepeating("timeElapsed", 0, 1f);
		gameObject.SetActive(true);
	}
	
	private void timeElapsed(){
		TimeSpan timeSpent = DateTime.Now.Subtract(_purchasedDate);
		TimeSpan timeLeft;
		
		timeLeft = _timeToDeliver.Subtract(timeSpent);
		
		// WaitAction stops the repeating call, but the label below is still written one last time
		// on this tick.
		if(timeLeft.TotalSeconds <= 0){
			WaitAction();
		}
		if(timeLeft.Days > 0){
			_timerLabel.forceText(timeLeft.Days.ToString() + _timerLabel.getText(1) + " " + timeLeft.Hours.ToString() + " " + _timerLabel.getText(0));
		}else{
			// The parts are not zero-padded, so 1 h 5 min 9 s shows as 1:5:9.
			_timerLabel.forceText(timeLeft.Hours.ToString()+":"+ timeLeft.Minutes+":"+timeLeft.Seconds);
		}
	}
	
	public void WaitAction()
	{
		CancelInvoke("timeElapsed");
		if(_waitAction != null){
			_waitAction();
		}
	}
	
	/// <summary>
	/// Stops the countdown before the purchase choice. With enough premium gold, the confirmation
	/// popup is given confirmPurchase and WaitAction. Otherwise the premium store opens and the
	/// countdown stays stopped.
	/// </summary>
	public void DeliverAction(){
		CancelInvoke("timeElapsed");
		Debug.Log("Imported PopUp Deliver Action");
		if(PersistentValues.Instance.PlayerPremiumGold >= _price){
			premiumPurchaseConfirm.showPopup(_price, confirmPurchase, WaitAction);
		}else{
			premiumStore.SetActive(true);
		}
		
	}
	public void confirmPurchase(){
		if(_deliverCallBack != null){
			_deliverCallBack();
		}
	}
}
