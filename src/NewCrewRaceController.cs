/*
 * Shows the boss ladder for the tier chosen in MatchupManager: the crew logo and name, boss faces
 * and names, which bosses are beaten, the final boss win lights, and a dialog line picked from
 * progress. On activation it reads the tier, fills the faces, loads the beaten and win counts from
 * player data, then picks the dialog. A popup appears after a race once four bosses are beaten and
 * three final boss wins are recorded. StartRace either starts a crew race or, after a race,
 * returns to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewCrewRaceController : Menu {
	public MenuManager _manager;
	public Sprite[] _tier1FacesOn, _tier1FacesOff;
	public Sprite[] _tier2FacesOn, _tier2FacesOff;
	public Sprite[] _tier3FacesOn, _tier3FacesOff;
	public Image[] _bossPanelBg;
	public Sprite[] _crewsLogos;
	public string[] _crewsNames;
	public string[] _tier1Names;
	public string[] _tier2Names;
	public string[] _tier3Names;
	public Image[] _bossesAvatarField, _bossesDefeatedField, _finalBossLigthFields;
	public Text[] _bossesNameFields;
	public LanguageComponent _bossDialogBubble;
	public Sprite _normalPanelBg, _highligthPanelBg, _finalBossLigthOn, _finalBossLigthOff, _finalBossLigthHighlight;
	
	public Image crewLogoField;
	public Text crewNameField, crewTierField;
	public LanguageComponent NextButtonText;

	private PersistentValues _persitantValues;
	
	private int _selectedTier, _defeatedBosses,_bossWins;
	private UnityEngine.Events.UnityAction okAction;
	
	
	
	// Use this for initialization
	void Start () {
		// The singleton is cached here, so OnMenuActivated and the other methods need Start to
		// have run first.
		_persitantValues = Singleton<PersistentValues>.Instance;
	}
	
	public override void OnMenuActivated () {
		base.OnMenuActivated ();
		
		_selectedTier = Singleton<MatchupManager>.Instance.selectedTier;
		
		// The order matters. fillBossFaces sets every face to its normal sprite, then
		// configureBossFaces, reached through checkBossStatus, overwrites the beaten ones.
		// setBossDialog and the popup test below read the counts that checkBossStatus loads.
		fillBossFaces ();
		checkBossStatus ();
		setBossDialog ();

		
		prepareCrewStyle ();
		
		
		if (_persitantValues.comingFromPostRace && 
			_defeatedBosses == 4 &&
			_bossWins == 3) {
			
			
			okAction = new UnityEngine.Events.UnityAction(tierUnlockedOkAction);
			
			LanguageComponent itsLanguageStuff = gameObject.GetComponent<LanguageComponent>();
			
			ModalWindow.Instance().ShowPopup(itsLanguageStuff.getText(0),
			                                 itsLanguageStuff.getText(1),
			                                 null, okAction,
			                                 string.Empty, itsLanguageStuff.getText(2));
		}
		

		if (_persitantValues.comingFromPostRace) {
			NextButtonText.changeText (0);
		} else {
			NextButtonText.changeText (1);
		}
	}
	
	private void tierUnlockedOkAction(){
		_manager.GoBack ();
	}
	
	
	private void prepareCrewStyle(){
		// Tiers start at 1 and the arrays start at 0, so tier 2 reads index 1.
		crewLogoField.sprite = _crewsLogos [_selectedTier-1];
		crewNameField.text = _crewsNames [_selectedTier-1];
		crewTierField.text = "Tier "+_selectedTier;
	}
	
	private void fillBossFaces(){
		Sprite[] bossFaces = new Sprite[_tier1FacesOn.Length];
		string[] bossNames = new string[_tier1Names.Length];
		
		if (_selectedTier == 1) {
			bossFaces = _tier1FacesOn;
			bossNames = _tier1Names;
		} else if (_selectedTier == 2) {
			bossFaces = _tier2FacesOn;
			bossNames = _tier2Names;
		} else if (_selectedTier == 3) {
			bossFaces = _tier3FacesOn;
			bossNames = _tier3Names;
		}
		
		// The loop runs over the chosen face array's length, so the avatar fields, name fields and
		// name array must each be at least that long.
		for (int i = 0; i < bossFaces.Length; i++) {
			_bossesAvatarField[i].sprite = bossFaces[i];
			_bossesNameFields[i].text = bossNames[i];
		}
	}
	
	private void checkBossStatus(){
		if (_selectedTier == 1) {
			_defeatedBosses = _persitantValues.playerData.tier1DefeatedBoss;
			_bossWins = _persitantValues.playerData.tier1BossWins;
		} else if (_selectedTier == 2) {
			_defeatedBosses = _persitantValues.playerData.tier2DefeatedBoss;
			_bossWins = _persitantValues.playerData.tier2BossWins;
		} else if (_selectedTier == 3) {
			_defeatedBosses = _persitantValues.playerData.tier3DefeatedBoss;
			_bossWins = _persitantValues.playerData.tier3BossWins;
		}
		
		configureBossFaces ();
	}
	
	private void configureBossFaces(){
		Sprite[] bossFaces = new Sprite[_tier1FacesOn.Length];
		
		if (_selectedTier == 1) {
			bossFaces = _tier1FacesOff;
		} else if (_selectedTier == 2) {
			bossFaces = _tier2FacesOff;
		} else if (_selectedTier == 3) {
			bossFaces = _tier3FacesOff;
		}
		
		for (int i = 0; i < _defeatedBosses; i++) {
			_bossesAvatarField[i].sprite = bossFaces[i];
			_bossesDefeatedField[i].gameObject.SetActive(true);
		}
		
		// Final boss lights: with two wins, lights 0 and 1 get the off sprite, light 2 gets the
		// highlight, and any later lights get the on sprite.
		if (_defeatedBosses >= _bossesAvatarField.Length) {
			for (int i = 0; i < _finalBossLigthFields.Length; i++) {
				if (i < _bossWins) {
					_finalBossLigthFields[i].sprite = _finalBossLigthOff;
				} else if (i == _bossWins) {
					_finalBossLigthFields[i].sprite = _finalBossLigthHighlight;
				} else if (i > _bossWins) {
					_finalBossLigthFields[i].sprite = _finalBossLigthOn;
				}
			}
		}
	}

	private void setBossDialog(){

		bool comingFromPostRace = _persitantValues.comingFromPostRace;

		// When no branch below sets it, it stays -1, and on the pre race path it then gains 5 like
		// the other values.
		int dialogID = -1;
		
		int finalBossWinID = 0;
		int regularBossID = 50;
		
		// Worked IDs: after a loss in tier 2, 102 or 103. After a win in tier 2 with three beaten
		// bosses, 50 + 10 + 2 = 62. Before a race in tier 1 with no beaten bosses, 50 + 0 + 0 + 5
		// = 55.
		if (comingFromPostRace) {
			if (_persitantValues.loosedAgainstCrewBoss) {
				int finalBossLost = 100;
				
				dialogID = finalBossLost + ((_selectedTier-1)*2);
				
				// The integer overload of Random.Range excludes its maximum, so this adds 0 or 1.
				dialogID += UnityEngine.Random.Range(0,2);
			}else{
				
				if (_defeatedBosses <= 4) {
					dialogID = regularBossID + ((_selectedTier-1)*10) + _defeatedBosses-1;
				}

				if (_defeatedBosses == 5) {
					dialogID = finalBossWinID + ((_selectedTier-1)*10) + (_bossWins-1);

				}
			}
		}else{

			if (_defeatedBosses < 4) {
				dialogID = regularBossID + ((_selectedTier-1)*10) +_defeatedBosses;
			}
			if (_defeatedBosses == 4) {
				dialogID = finalBossWinID + ((_selectedTier-1)*10);
			}
			if (_defeatedBosses == 5) {
				dialogID = finalBossWinID + ((_selectedTier-1)*10) +_bossWins;
			}

			dialogID += 5;
		}
		
		
		_bossDialogBubble.changeText (dialogID);
	}
	
	public void StartRace(){
		if (!_persitantValues.comingFromPostRace) {
			// Fuel is spent once for tier 1 and twice for any other tier before the race loads.
			Singleton<MatchupManager>.Instance.resolveCrewOpponent(_selectedTier, _defeatedBosses);

			if (_selectedTier == 1) {
				_manager._fuelContainer.spendFuel(null, 0);
			} else {
				_manager._fuelContainer.spendFuel(null, 0);
				_manager._fuelContainer.spendFuel(null, 0);
			}
			

			_manager.LoadIngame();
		} else {
			// Clearing the flag makes the next activation take the pre race path for the dialog,
			// the button text and the popup.
			_persitantValues.comingFromPostRace = false;
			
			_manager.GoToMainMenu();
		}
	}
	
	private void LoadIngame(){
		_manager.LoadIngame();
	}
}
