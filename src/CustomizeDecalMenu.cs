/*
 * Lets the player preview, buy and apply decals for the currently selected car. OnMenuActivated
 * rebuilds a snapping row with one button per available decal after a fixed None button. setDecal
 * previews the chosen decal, and checkDecal either saves it at once when owned or shows a buy
 * panel that caches its price and name. purchaseDecal(bool) checks the balance and then asks for
 * confirmation or opens a currency popup, and a confirmed purchase deducts the cost, applies the
 * decal and saves. Closing reloads the saved decal, so an unbought preview is dropped.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine.Events;

public class CustomizeDecalMenu : Menu {

		public ConfirmPurchase premiumPurchaseConfirm;
		public ConfirmPurchase standarPurchaseConfirm;
		
		private List<string> decalsSetted = new List<string>();

		[SerializeField] private GameObject decalOwnedPanel;
		[SerializeField] private GameObject decalBuyNormalPanel;
		[SerializeField] private GameObject decalBuyPremiumPanel;
		[SerializeField] private SpawnerRotation _spawner;
		[SerializeField] private HorizontalScrollSnap snap;
		[SerializeField] private Text raceBonusLabel;
		[SerializeField] private GameObject decalBonusPanel;
		[SerializeField] private GameObject buttonsContainer;
		[SerializeField] private RectTransform containerTransform;
		[SerializeField] private GameObject buttonPrefab;
		[SerializeField] private RectTransform SnappingRect;

		public GameObject purchaseSoftCurrencyPopup;
		public GameObject purchaseHardCurrencyPopup;
		
		private PersistentValues _persistentValues;
		private ModalWindow modalWindow;
		private int _selectedDecalCost;
		private int _selectedDecalIndex;
		private bool _purchasedWithPremium;
		private UnityAction purchaseDecalAction;
		private UnityAction cancelPurchaseAction;
		private UnityAction leaveScreenAction;
		private UnityAction stayOnScreenAction;
		private UnityAction purchaseSoftCurrencyAction;
		private UnityAction purchaseHardCurrencyAction;
		private Action callback;
		private float width = 267f;
		private string _selectedDecalName = string.Empty;
		
		public override void OnMenuActivated()
		{
				base.OnMenuActivated();

				// The container size and position are reset before rebuilding, because the size is
				// recomputed below only when the car has decals.
				containerTransform.sizeDelta = new Vector2(216f, containerTransform.sizeDelta.y);
				containerTransform.localPosition = new Vector3(-65f, containerTransform.localPosition.y, containerTransform.localPosition.z);
				modalWindow = ModalWindow.Instance();
				purchaseDecalAction = new UnityAction(purchaseDecal);
				cancelPurchaseAction = new UnityAction(doNothing);
				purchaseSoftCurrencyAction = new UnityAction(purchaseSoftCoin);
				purchaseHardCurrencyAction = new UnityAction(purchaseHardCoin);
				leaveScreenAction = new UnityAction(leaveScreen);
				stayOnScreenAction = new UnityAction(doNothing);
            
				// Clears buttons left from an earlier activation but keeps the one named None,
				// which sits at index 0. Destroy only takes effect at the end of the frame.
				foreach (DecalButton item in buttonsContainer.GetComponentsInChildren<DecalButton>())
				{
						if (item.name != "None")
						{
								Destroy(item.gameObject);
						}
				}

				_persistentValues = PersistentValues.Instance;
				if (_persistentValues.userSelectedCar.availableDecals.Length > 0)
				{
						// Numbering starts at 1 because index 0 is the None button; setDecal
						// subtracts 1 to reach availableDecals.
						int index = 1;

						foreach (ScriptableDecals.Decal decal in _persistentValues.userSelectedCar.availableDecals)
						{
								GameObject buttonObj = Instantiate(buttonPrefab) as GameObject;
								buttonObj.transform.parent = buttonsContainer.transform;
								// Setting parent keeps the world scale, which can leave an odd
								// local scale under the container, so the scale is reset to 1.
								buttonObj.transform.localScale = new Vector3(1,1,1);

								DecalButton buttonDecal = buttonObj.GetComponent<DecalButton>();

								if (buttonDecal != null)
								{
										buttonDecal.snap = snap;
										buttonDecal.menu = this;
										buttonDecal.name = decal.DecalTexture.name;
										buttonDecal.btnIndex = index;
										buttonDecal.buttonIcon.sprite = decal.ButtonIcon;

										if (buttonDecal.getWidth() >= width)
										{
												width = buttonDecal.getWidth();
										}
								}

								index++;
						}

						// Each decal gets one 210.5-wide slot, plus one slot for None. With 3
						// decals the width is 210.5 × 4 = 842 and Screens is 4.
						containerTransform.sizeDelta = new Vector2(210.5f + (210.5f * _persistentValues.userSelectedCar.availableDecals.Length), 113);
						snap.Screens = _persistentValues.userSelectedCar.availableDecals.Length + 1;
						snap.ReInit();
				}
		}

		/// <summary>
		/// index is the 1-based button index and must be at least 1, since 0 would read
		/// availableDecals[-1]. Owned decals are applied and saved, while unowned ones are only
		/// previewed on the spawner until bought.
		/// </summary>
		public void setDecal(int index)
		{
				if (checkDecal(index - 1))
				{
						_spawner.setCarDecal(_persistentValues.userSelectedCar.availableDecals[index - 1].DecalTexture);
						PersistentValues.Instance.setCarDecal(PersistentValues.Instance.userSelectedCar.CarName, _persistentValues.userSelectedCar.availableDecals[index - 1].DecalTexture.name);
				}
				else
				{
						_spawner.setCarDecal(_persistentValues.userSelectedCar.availableDecals[index - 1].DecalTexture);
				}
				_selectedDecalIndex = index - 1;
		}

		/// <summary>
		/// Switches the panels for availableDecals[index] and returns whether that decal is owned.
		/// For an unowned decal it also caches the price through processBuyPanel and the decal
		/// name, which the purchase path relies on, and shows the race bonus. For an owned decal
		/// those cached values stay as they were.
		/// </summary>
		private bool checkDecal(int index)
		{
				if (_persistentValues.isDecalPurchased(_persistentValues.userSelectedCar.CarName, _persistentValues.userSelectedCar.availableDecals[index].DecalTexture.name))
				{
						decalOwnedPanel.SetActive(true);
						decalBuyNormalPanel.SetActive(false);
						decalBuyPremiumPanel.SetActive(false);
						return true;
				}

				decalOwnedPanel.SetActive(false);
				if (_persistentValues.userSelectedCar.availableDecals[index].premium)
				{
						decalBuyNormalPanel.SetActive(false);
						decalBuyPremiumPanel.SetActive(true);
						processBuyPanel(decalBuyPremiumPanel, _persistentValues.userSelectedCar.availableDecals[index].Price);
				}
				else
				{
						decalBuyNormalPanel.SetActive(true);
						decalBuyPremiumPanel.SetActive(false);
						processBuyPanel(decalBuyNormalPanel, _persistentValues.userSelectedCar.availableDecals[index].Price);
				}

				_selectedDecalName = _persistentValues.userSelectedCar.availableDecals[index].DecalTexture.name;
            
				raceBonusLabel.text = _persistentValues.userSelectedCar.availableDecals[index].RaceBonus.ToString();
            
				decalBonusPanel.SetActive(true);
            
				return false;
		}

		private void processBuyPanel(GameObject panel, int decalPrice)
		{
				// purchaseDecal checks this cached price against the balance and later deducts it.
				_selectedDecalCost = decalPrice;
				Button buyButton = panel.GetComponentInChildren<Button>();
				if (buyButton != null)
				{
						Text buttonText = buyButton.GetComponentInChildren<Text>();
						if (buttonText != null)
						{
								buttonText.text = decalPrice.ToString();
						}
				}
		}
		
		/// <summary>
		/// setDecal must have just run for an unowned decal, because the cost, name and index come
		/// from it. With enough currency of the chosen kind this asks for confirmation; otherwise
		/// it opens the matching currency popup instead of buying.
		/// </summary>
		public void purchaseDecal(bool isPremium)
		{
				_purchasedWithPremium = isPremium;
				Fabric.EventManager.Instance.PostEvent("DefaultClick");
            
				bool isOkToPurchase = false;
            
				if (isPremium)
				{
						if (_persistentValues.PlayerPremiumGold >= _selectedDecalCost)
						{
								isOkToPurchase = true;
						}
				}
            
				else if (_persistentValues.PlayerStandarGold >= _selectedDecalCost)
				{
						isOkToPurchase = true;
				}

				if (isOkToPurchase)
				{
						if (isPremium)
						{
								// purchaseDecal is passed here as a method group for the confirm
								// callback; a no-argument callback binds it to the private
								// overload that commits the purchase. Cancelling runs doNothing.
								premiumPurchaseConfirm.showPopup(_selectedDecalCost, purchaseDecal, doNothing);
						}
						else
						{
								standarPurchaseConfirm.showPopup(_selectedDecalCost, purchaseDecal, doNothing);
						}
				}
				else
				{
						if (isPremium)
						{
								purchaseHardCoin();
						}
						else
						{
								purchaseSoftCoin();
						}
				}
		}

		/// <summary>
		/// Commits the purchase: it marks the decal owned and advances a BuyDecal daily mission if
		/// that is today's mission. It deducts the cost by adding its negative, so 500 becomes
		/// -500, then applies, records and saves the decal.
		/// </summary>
		private void purchaseDecal()
		{
				_persistentValues.makeDecalPurchased(_persistentValues.userSelectedCar.CarName, _selectedDecalName);

				if (_persistentValues.missionsManager.getDailyMission().missionID == DailyMissionManager.MissionID.BuyDecal)
				{
						_persistentValues.missionsManager.updateMissionStatus(true);
				}
				
				if (_purchasedWithPremium)
				{
						_persistentValues.increasePlayerPremiumGold(_selectedDecalCost * -1);
				}
				else
				{
						_persistentValues.increasePlayerStandarGold(_selectedDecalCost * -1);
				}

				decalOwnedPanel.SetActive(true);
				decalBuyNormalPanel.SetActive(false);
				decalBuyPremiumPanel.SetActive(false);

				_spawner.setCarDecal(_persistentValues.userSelectedCar.availableDecals[_selectedDecalIndex].DecalTexture);
				PersistentValues.Instance.setCarDecal(PersistentValues.Instance.userSelectedCar.CarName, _persistentValues.userSelectedCar.availableDecals[_selectedDecalIndex].DecalTexture.name);
				PersistentValues.Instance.SaveGameData();
		}
		
		/// <summary>
		/// Stores the literal name None, the same name as the kept first button, and shows the
		/// owned panel so that closing takes the direct branch.
		/// </summary>
		public void setNoDecal()
		{
				decalOwnedPanel.SetActive(true);
				decalBuyNormalPanel.SetActive(false);
				decalBuyPremiumPanel.SetActive(false);

				_spawner.setCarDecal(null);
				PersistentValues.Instance.setCarDecal(PersistentValues.Instance.userSelectedCar.CarName, "None");
		}

		/// <summary>
		/// The owned panel is active when the shown decal is owned or no decal was chosen;
		/// otherwise an unbought preview is on the car. Both branches reload the saved decal from
		/// DECALS_PATH plus its name, which discards any preview, and then close the menu.
		/// </summary>
		public override void menuWillClose(Action callback) {
				if (decalOwnedPanel.activeInHierarchy)
				{
						_spawner.setCarDecal(Resources.Load(ConstantValues.DECALS_PATH + _persistentValues.getCarDecal(_persistentValues.userSelectedCar.CarName)) as Texture);
						base.menuWillClose(callback);
				}
				else
				{
						// leaveScreen takes no arguments, so the callback is parked in a field for
						// it to use.
						this.callback = callback;
						leaveScreen();
				}
		}

		private void leaveScreen()
		{
				base.menuWillClose(callback);
				_spawner.setCarDecal(Resources.Load(ConstantValues.DECALS_PATH + _persistentValues.getCarDecal(_persistentValues.userSelectedCar.CarName)) as Texture);
		}
		
		private void purchaseSoftCoin()
		{
				purchaseSoftCurrencyPopup.SetActive(true);
		}
		
		private void purchaseHardCoin()
		{
				purchaseHardCurrencyPopup.SetActive(true);
		}
		
		private void doNothing()
		{
        
		}
}
