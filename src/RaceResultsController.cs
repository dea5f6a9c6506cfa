/*
 * Shows the post-race results screen and pays out the race. Awake counts the race, decides win,
 * loss or draw, updates boss, ladder and daily progress, and picks the base payout into
 * racePriceAmnt. It then credits that payout with skill and decal bonuses and rolls the
 * double-reward offer. It also starts loading the main interface scene beneath a parent object
 * kept across the load, and Update re-enables the buttons once loading ends. The player leaves
 * through showMenues, which grants XP from racePriceAmnt and routes the menus by race type, or
 * through RestartGame, which spends fuel and reloads gameplay; both destroy that parent.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Expects a RaceResultsTopBarController on the same object, which showIncome, RestartGame and the
/// reward callbacks call directly. A CanvasGroup there is optional, because every use of it is
/// null-checked.
/// </summary>
public class RaceResultsController : MonoBehaviour 
{

	/// <summary>
	/// doubleReward is the offer panel for paying the race again after a video ad;
	/// checkDoubleRewardStatus, duplicatePrice and failedVideoWatch switch it on and off.
	/// </summary>
	public GameObject playerWinFlag, enemyWinFlag,doubleReward;
	public Text userCarRating, enemyCarRating, userCarTier, enemyCarTier;
    public Button FacebookPost;
    public Image userCarTierImg, enemyCarTierImg;
    /// <summary>
    /// Sprites swapped into the tier images for car tiers 1, 2 and 3; a car of any other tier
    /// leaves the image's current sprite in place.
    /// </summary>
    public Sprite tier1Img, tier2Img, tier3Img;
	/// <summary>
	/// Root of the results hierarchy, kept alive across the main interface scene load by
	/// DontDestroyOnLoad in Awake; showMenues and restartAction both destroy it when the player
	/// leaves.
	/// </summary>
	public GameObject parent;
	RaceResultsTopBarController topBarController;
	/// <summary>
	/// Buttons found under this object by loadMainMenu, disabled while the scene loads and
	/// re-enabled by reActivateButtons; it stays null until loadMainMenu runs.
	/// </summary>
	Component[] buttons;
	/// <summary>
	/// Set by loadMainMenu and polled by Update until the level load finishes, so reActivateButtons
	/// runs once per load.
	/// </summary>
	bool loadingMainMenu;
	

    /*** Custom Public Variables for Race Results UI ***/
    private CanvasGroup _canvasGroup;
    public Text VictoryDefeatLabel;
    public Text PlayerMaxSpeedValue, PlayerZeroToSixtyValue, PlayerZeroToHundredValue;
    public Text EnemyMaxSpeedValue, EnemyZeroToSixtyValue, EnemyZeroToHundredValue;
    /// <summary>
    /// Breakdown labels filled by showRacePrices, one for each component of the payout.
    /// </summary>
    public Text racePrice, perfectStart, perfectShifts, goodShifts, decalBonus;
    /// <summary>
    /// Base payout for this race, chosen by makeVisible on a win or by LookUpLoseReward on a loss.
    /// It stays 0 on a draw or for tiers and chapters the lookups don't handle. showRacePrices adds
    /// the bonuses to it, and showMenues derives XP from it.
    /// </summary>
    private int racePriceAmnt;
    public Text TotalMoneyBonus;
    public Text raceGoldPrice;
    public Text raceGoldTotal;

    /// <summary>
    /// Objects switched on only when a boss or daily premium-gold reward is paid.
    /// </summary>
    public GameObject[] goldRewardObjects;
    public Button restartButton;
    /*** Custom Public Variables for Race Results UI ***/

	PersistentValues _persistentValues;
	MatchupManager _matchupManager;

    /// <summary>
    /// Standard gold before this race's payout, read in Awake before makeVisible credits anything;
    /// it is the start of the cash count-up.
    /// </summary>
    int _fromMoney;
    /// <summary>
    /// _fromMoney plus the total payout, set in showRacePrices; showIncome animates between the two
    /// values.
    /// </summary>
    int _toMoney;
    /// <summary>
    /// Premium gold for a tier 1 to 3 crew win that starts with two recorded boss wins;
    /// showRacePrices pays it and resets it to 0.
    /// </summary>
    int _bossHardReward;
    GameObject interfaceCanvas;

    /// <summary>
    /// Decides whether the double-reward offer is shown. The cooldown counter dontShowDoubleRaces
    /// drops by one on every call, and an offer needs it at 0 or below and then resets it to 3, so
    /// the next two results screens can't show another. A crew race, a ladder race on the last step
    /// of its tier and a daily race never get the offer.
    /// </summary>
    void checkDoubleRewardStatus(){
        // Set for every crew race, whichever boss was raced; either of these two flags blocks the
        // offer.
        bool userSelectedTierTopped = false;
        bool userLadderFromSelectedTier = false;

        //###DOUBLE REWARD REGULATOR

        _persistentValues.dontShowDoubleRaces -= 1;

        //1. Check if Crew Race AND Last Boss
        if(_matchupManager.raceType == MatchupManager.RaceType.CREW){
            userSelectedTierTopped = true;
        }else if(_matchupManager.raceType == MatchupManager.RaceType.LADDER){
            //2. Check if Ladder Race (Only race, no tournament!) AND Last Level of Selected Tier
            if(_matchupManager.selectedTier == 1)
            {
                // Progress is read after makeVisible has already advanced it for a win, because
                // Awake calls makeVisible first. Example: with Tier1LadderSteps at 10, a progress
                // of 9 or 10 counts as the last step.
                if(_persistentValues.playerData.tier1LadderProgress >= _matchupManager.Tier1LadderSteps - 1){
                    userLadderFromSelectedTier = true;
                }
            }else if(_matchupManager.selectedTier == 2)
            {
                if(_persistentValues.playerData.tier2LadderProgress >= _matchupManager.Tier2LadderSteps - 1){
                    userLadderFromSelectedTier = true;
                }
            }else if(_matchupManager.selectedTier == 3)
            {
                if(_persistentValues.playerData.tier3LadderProgress >= _matchupManager.Tier3LadderSteps - 1){
                    userLadderFromSelectedTier = true;
                }
            }
        }

        // Daily races skip the whole roll; the check further down forces the offer off for them.
        if(_matchupManager.raceType != MatchupManager.RaceType.DAILY){

            // From the fourth results screen of the session, and while no offer has been given
            // yet, the offer is shown without a random roll, as long as the blocks and the
            // cooldown allow it. The counter already includes this screen because Awake bumps it
            // before calling here.
            if(_persistentValues.racesPlayedThisSession >= 4 && !_persistentValues.doubleRewardGiven){
                if(!userSelectedTierTopped && !userLadderFromSelectedTier && _persistentValues.dontShowDoubleRaces <= 0)
                {
                    //First Check for Conditions, show Advertisement for Double Price, and reset Integer
                    _persistentValues.dontShowDoubleRaces = 3;
                    // This path returns early and skips the final SetActive, so the panel is
                    // switched on here directly.
                    doubleReward.SetActive(true);
                    _persistentValues.doubleRewardGiven = true;
                    return;
                }
            }else{
                // Otherwise, meaning fewer than four screens this session or an offer already
                // given, the offer comes from a roll. Random.Range with int arguments returns 0 to
                // 99, so values 0 to 19, 20 out of 100, pass.
                if(!userSelectedTierTopped && !userLadderFromSelectedTier && _persistentValues.dontShowDoubleRaces <= 0 && Random.Range(0,100) < 20){
                    //20% Chance to be shown as Double
                    _persistentValues.dontShowDoubleRaces = 3;
                    // Only sets the flag; the SetActive at the end of the method shows the panel.
                    _activateDobleReward = true;
                    _persistentValues.doubleRewardGiven = true;
                }
            }

        }

        if(_matchupManager.raceType == MatchupManager.RaceType.DAILY){
            _activateDobleReward = false;
        }

        // _activateDobleReward starts false on each new results object, so this hides the panel
        // unless the roll above set the flag.
        doubleReward.SetActive(_activateDobleReward);


    }

    /// <summary>
    /// Result of the random roll in checkDoubleRewardStatus; starts false for each new results
    /// object.
    /// </summary>
    bool _activateDobleReward = false;

	/// <summary>
	/// Order matters here. The session race counter is bumped before checkDoubleRewardStatus reads
	/// it. _fromMoney is read before makeVisible credits the payout. makeVisible runs before
	/// checkDoubleRewardStatus, so ladder progress has already moved when the offer is decided.
	/// </summary>
	void Awake () 
	{
        System.GC.Collect();
		_matchupManager = Singleton<MatchupManager>.Instance;
		_persistentValues = Singleton<PersistentValues>.Instance;
		// Counts results screens this session; checkDoubleRewardStatus uses it to force the offer
		// from the fourth screen on.
		_persistentValues.racesPlayedThisSession += 1;

		_fromMoney = _persistentValues.PlayerStandarGold;

		topBarController = gameObject.GetComponent<RaceResultsTopBarController>();
		// Keeps the whole results hierarchy alive through the scene load that loadMainMenu starts
		// below.
		DontDestroyOnLoad(parent);
        _canvasGroup = GetComponent<CanvasGroup>();
        // The screen starts non-interactive; makeVisible sets alpha to 1 and turns interaction
        // back on.
        if (_canvasGroup)
            _canvasGroup.blocksRaycasts = _canvasGroup.interactable = false;

        // Only a strictly smaller time is a win. Equal times fall to the else and show the enemy
        // flag, while makeVisible labels them a draw.
        if (_persistentValues.playerTime < _persistentValues.enemyTime)
        {
            playerWinFlag.SetActive(true);
            enemyWinFlag.SetActive(false);
        }
        else
        {
            playerWinFlag.SetActive(false);
            enemyWinFlag.SetActive(true);
        }

        makeVisible();
		
		// Counts races on the upgrades singleton, separately from racesPlayedThisSession.
		Singleton<AvailableUpgrades>.Instance.racessPlayed += 1;
		// Starts loading the main interface scene right away, behind this kept screen; its buttons
		// stay disabled until Update sees the load finish.
		loadMainMenu();
        // Tutorial steps are checked in a fixed order: train, crew, first ladder, second ladder,
        // daily. Only the first step not yet played can be marked, and only when this race has
        // that step's type. Example: once train is done, a ladder race marks nothing until the
        // crew step is played. No step advances before a car has been bought.
        if (Singleton<PersistentValues>.Instance.tutorialData.isTutorial)
        {
            if (Singleton<PersistentValues>.Instance.tutorialData.boughtCar)
            {
                if (!Singleton<PersistentValues>.Instance.tutorialData.playedTrain)
                {
                    if(Singleton<MatchupManager>.Instance.raceType == MatchupManager.RaceType.TRAIN)
                        Singleton<PersistentValues>.Instance.tutorialData.playedTrain = true;
                }
                else if (!Singleton<PersistentValues>.Instance.tutorialData.playedCrew)
                {
                    if(Singleton<MatchupManager>.Instance.raceType == MatchupManager.RaceType.CREW)
                         Singleton<PersistentValues>.Instance.tutorialData.playedCrew = true;
                }
                else if (!Singleton<PersistentValues>.Instance.tutorialData.playedFirstLadder)
                {
                    if (Singleton<MatchupManager>.Instance.raceType == MatchupManager.RaceType.LADDER)
                    {
                        Singleton<PersistentValues>.Instance.tutorialData.playedFirstLadder = true;
                    }
                }
                else if (!Singleton<PersistentValues>.Instance.tutorialData.playedSecondLadder)
                {
                    if (Singleton<MatchupManager>.Instance.raceType == MatchupManager.RaceType.LADDER)
                    {
                        Singleton<PersistentValues>.Instance.tutorialData.playedSecondLadder = true;
                    }
                }
                else if (!Singleton<PersistentValues>.Instance.tutorialData.playedDaily)
                {
                    if (Singleton<MatchupManager>.Instance.raceType == MatchupManager.RaceType.DAILY)
                        Singleton<PersistentValues>.Instance.tutorialData.playedDaily = true;
                }
            }
            // Saved on every tutorial race, whether or not a step was marked.
            Singleton<PersistentValues>.Instance.SaveGameData();
        }

        checkDoubleRewardStatus();

        // Daily races can't be restarted from this screen.
        if (Singleton<MatchupManager>.Instance.raceType == MatchupManager.RaceType.DAILY)
        {
            restartButton.interactable = false;
        }

        // The tutorial race before the first car purchase can't be restarted either; makeVisible
        // has already blocked restart after a ladder win.
        if (Singleton<PersistentValues>.Instance.tutorialData.isTutorial && !Singleton<PersistentValues>.Instance.tutorialData.boughtCar)
        {
            restartButton.interactable = false;
            
        }

        
	}

    /// <summary>
    /// Runs after Awake, so the payout has already been credited when the ad and the prompts are
    /// triggered.
    /// </summary>
    void Start()
    {
        AdsHandler.Instance.LoadAd();

        // PlayerPrefs.GetInt returns 0 for a missing key. This counter climbs once per screen
        // until it reaches 2, shows the banner at that moment and then stays at 2, so the banner
        // appears once for the saved preferences.
        if (PlayerPrefs.GetInt("Played2Races") < 2)
        {
            PlayerPrefs.SetInt("Played2Races", PlayerPrefs.GetInt("Played2Races") + 1);
            if (PlayerPrefs.GetInt("Played2Races") == 2)
            {
                WelbeVel.Common.Singleton<vg_interstitial>.Instance.showBanner();
            }
        }

        //Logic for the rateMe Popup Goes here
        if (PlayerPrefs.GetInt("Played3Races") < 3)
        {
            // This counter wraps. When it reaches 3 it resets to 0 and shows the rate prompt, so
            // the prompt comes on every third results screen, for example screens 3, 6 and 9.
            PlayerPrefs.SetInt("Played3Races", PlayerPrefs.GetInt("Played3Races") + 1);
            if (PlayerPrefs.GetInt("Played3Races") == 3)
            {
                PlayerPrefs.SetInt("Played3Races", 0);
                Singleton<WelbeVel.Rateme.RatemeHandler>.Instance.ShowNow();
            }

        }
    }

    /// <summary>
    /// Fills the screen and settles the race: win, loss or draw, progress counters, base payout and
    /// daily missions, then showRacePrices credits everything. Every call advances saved progress
    /// and credits money again, so it has to run once per race; Awake is where it runs.
    /// </summary>
    public void makeVisible()
    {
        // Time.timeScale is global, so this constant speed applies to everything time-based while
        // the results are up.
        Time.timeScale = ConstantValues.AFTER_GAMEPLAY_DELTATIME;
        if (_canvasGroup)
        {
            _canvasGroup.alpha = 1;
            _canvasGroup.blocksRaycasts = _canvasGroup.interactable = true;
        }

        // Values print with two decimals, and zero or negative 0-60 and 0-100 times are shown as
        // N/A.
        PlayerMaxSpeedValue.text = _persistentValues.playerLastVelocity.ToString("f2");
        if (_persistentValues.player60Time <= 0) PlayerZeroToSixtyValue.text = "N/A"; else PlayerZeroToSixtyValue.text = _persistentValues.player60Time.ToString("f2");
        if (_persistentValues.player100Time <= 0) PlayerZeroToHundredValue.text = "N/A";
        else
            PlayerZeroToHundredValue.text = _persistentValues.player100Time.ToString("f2");

        EnemyMaxSpeedValue.text = _persistentValues.enemyLastVelocity.ToString("f2");
        if (_persistentValues.enemy60Time <= 0) EnemyZeroToSixtyValue.text = "N/A"; else EnemyZeroToSixtyValue.text = _persistentValues.enemy60Time.ToString("f2");
        if (_persistentValues.enemy100Time <= 0) EnemyZeroToHundredValue.text = "N/A"; else EnemyZeroToHundredValue.text = _persistentValues.enemy100Time.ToString("f2");

        // Re-fetches the manager if it isn't cached yet; a result that is still null is logged.
        if (_matchupManager == null)
            _matchupManager = Singleton<MatchupManager>.Instance;
        if (_matchupManager == null)
            Debug.LogError("Matchup Manager Singleton IS NULL");
        // Daily races are driven in the matchup's playerCar and other races in the garage
        // selection, so rating and tier come from different sources; showRacePrices picks the
        // decal car the same way.
        if (_matchupManager.raceType == MatchupManager.RaceType.DAILY)
        {
            if (_matchupManager.playerCar != null)
            {
                userCarRating.text = _matchupManager.playerCar.FittedRating.ToString();
                userCarTier.text = _matchupManager.playerCar.Tier.ToString();
                if (_matchupManager.playerCar.Tier == 1)
                {
                    userCarTierImg.overrideSprite = tier1Img;

                }
                else if (_matchupManager.playerCar.Tier == 2)
                {
                    userCarTierImg.overrideSprite = tier2Img;
                }
                else if (_matchupManager.playerCar.Tier == 3)
                {
                    userCarTierImg.overrideSprite = tier3Img;
                }
            }
        }
        else
        {
            if (_persistentValues.userSelectedCar != null)
            {
                userCarRating.text = _persistentValues.userSelectedCar.FittedRating.ToString();
                userCarTier.text = _persistentValues.userSelectedCar.Tier.ToString();
                if (_persistentValues.userSelectedCar.Tier == 1)
                {
                    userCarTierImg.overrideSprite = tier1Img;

                }
                else if (_persistentValues.userSelectedCar.Tier == 2)
                {
                    userCarTierImg.overrideSprite = tier2Img;
                }
                else if (_persistentValues.userSelectedCar.Tier == 3)
                {
                    userCarTierImg.overrideSprite = tier3Img;
                }
            }
        }
        // A null car leaves that panel's texts and image as they are.
        if (_matchupManager.enemyCar != null)
        {
            enemyCarRating.text = _matchupManager.enemyCar.FittedRating.ToString();
            enemyCarTier.text = _matchupManager.enemyCar.Tier.ToString();
            if (_matchupManager.enemyCar.Tier == 1)
            {
                enemyCarTierImg.overrideSprite = tier1Img;

            }
            else if (_matchupManager.enemyCar.Tier == 2)
            {
                enemyCarTierImg.overrideSprite = tier2Img;
            }
            else if (_matchupManager.enemyCar.Tier == 3)
            {
                enemyCarTierImg.overrideSprite = tier3Img;
            }
        }

        // Win branch, for a strictly lower time: each race type updates its own progress and sets
        // racePriceAmnt.
        if (_persistentValues.playerTime < _persistentValues.enemyTime)
        {

            // IF WIN
            if (_matchupManager.raceType == MatchupManager.RaceType.CREW)
            {
                // Clears the lost-to-boss flag that the loss branch sets.
                _persistentValues.loosedAgainstCrewBoss = false;

                if (_persistentValues.selectedCrewTier == 1)
                {
                    // Checked before the win counter moves. A win that starts with two recorded
                    // boss wins pays 2 premium gold. Example: wins 2 and defeatedBoss 5 before the
                    // race, so wins become 3, index 6 is paid and 2 gold are added. Later wins
                    // stay at 3 and pay index 6 without gold.
                    if (_persistentValues.playerData.tier1BossWins == 2)
                    {
                        _bossHardReward = 2;
                    }                    

                    // Caps the count at 5: values 0 to 4 go up by one, and 5 stays 5.
                    if (_persistentValues.playerData.tier1DefeatedBoss <= 4)
                    {
                        _persistentValues.playerData.tier1DefeatedBoss += 1;
                    }
                    if (_persistentValues.playerData.tier1DefeatedBoss == 5)
                    {
                        if (_persistentValues.playerData.tier1BossWins < 3)
                        {
                            _persistentValues.playerData.tier1BossWins += 1;
                        }
                    }
                    // Example: the first boss win moves the count from 0 to 1 and pays
                    // tier1BossesRewards[0].
                    if (_persistentValues.playerData.tier1DefeatedBoss == 1)
                    {
                        racePriceAmnt = Singleton<RaceRewards>.Instance.tier1BossesRewards[0];
                    }
                    else if (_persistentValues.playerData.tier1DefeatedBoss == 2)
                    {
                        racePriceAmnt = Singleton<RaceRewards>.Instance.tier1BossesRewards[1];
                        // Beating the second tier 1 boss clears isTutorial and sets
                        // tier1advancedEnabled, and the third sets tier1expertEnabled; both save
                        // at once.
                        Singleton<PersistentValues>.Instance.tutorialData.isTutorial = false;
                        Singleton<PersistentValues>.Instance.tutorialData.tier1advancedEnabled = true;
                        Singleton<PersistentValues>.Instance.SaveGameData();
                    }
                    else if (_persistentValues.playerData.tier1DefeatedBoss == 3)
                    {
                        racePriceAmnt = Singleton<RaceRewards>.Instance.tier1BossesRewards[2];
                        Singleton<PersistentValues>.Instance.tutorialData.tier1expertEnabled = true;
                        Singleton<PersistentValues>.Instance.SaveGameData();
                    }
                    else if (_persistentValues.playerData.tier1DefeatedBoss == 4)
                    {
                        racePriceAmnt = Singleton<RaceRewards>.Instance.tier1BossesRewards[3];
                    }
                    else if (_persistentValues.playerData.tier1DefeatedBoss == 5)
                    {
                        if (_persistentValues.playerData.tier1BossWins == 1)
                        {
                            racePriceAmnt = Singleton<RaceRewards>.Instance.tier1BossesRewards[4];
                        }
                        else if (_persistentValues.playerData.tier1BossWins == 2)
                        {
                            racePriceAmnt = Singleton<RaceRewards>.Instance.tier1BossesRewards[5];
                        }
                        else
                        {
                            racePriceAmnt = Singleton<RaceRewards>.Instance.tier1BossesRewards[6];
                            // The third-or-later win against the last tier 1 boss sets
                            // achievedChapter to 2, which selects the daily reward tables in both
                            // the win and the loss payout.
                            _persistentValues.playerData.achievedChapter = 2;
                        }
                    }
                    
                }
                else if (_persistentValues.selectedCrewTier == 2)
                {
                    if (_persistentValues.playerData.tier2BossWins == 2)
                    {
                        _bossHardReward = 2;
                    }
                    if (_persistentValues.playerData.tier2DefeatedBoss <= 4)
                    {
                        _persistentValues.playerData.tier2DefeatedBoss += 1;
                    }
                    if (_persistentValues.playerData.tier2DefeatedBoss == 5)
                    {
                        if (_persistentValues.playerData.tier2BossWins < 3)
                        {
                            _persistentValues.playerData.tier2BossWins += 1;
                        }
                    }
                    if (_persistentValues.playerData.tier2DefeatedBoss == 1)
                    {
                        racePriceAmnt = Singleton<RaceRewards>.Instance.tier2BossesRewards[0];
                    }
                    else if (_persistentValues.playerData.tier2DefeatedBoss == 2)
                    {
                        racePriceAmnt = Singleton<RaceRewards>.Instance.tier2BossesRewards[1];
                    }
                    else if (_persistentValues.playerData.tier2DefeatedBoss == 3)
                    {
                        racePriceAmnt = Singleton<RaceRewards>.Instance.tier2BossesRewards[2];
                    }
                    else if (_persistentValues.playerData.tier2DefeatedBoss == 4)
                    {
                        racePriceAmnt = Singleton<RaceRewards>.Instance.tier2BossesRewards[3];
                    }
                    else if (_persistentValues.playerData.tier2DefeatedBoss == 5)
                    {
                        if (_persistentValues.playerData.tier2BossWins == 1)
                        {
                            racePriceAmnt = Singleton<RaceRewards>.Instance.tier2BossesRewards[4];
                        }
                        else if (_persistentValues.playerData.tier2BossWins == 2)
                        {
                            racePriceAmnt = Singleton<RaceRewards>.Instance.tier2BossesRewards[5];
                        }
                        else
                        {
                            racePriceAmnt = Singleton<RaceRewards>.Instance.tier2BossesRewards[6];
                            // The same for tier 2, which sets achievedChapter to 3.
                            _persistentValues.playerData.achievedChapter = 3;
                        }
                    }

                }
                else if (_persistentValues.selectedCrewTier == 3)
                {
                    if (_persistentValues.playerData.tier3BossWins == 2)
                    {
                        _bossHardReward = 2;
                    }
                    if (_persistentValues.playerData.tier3DefeatedBoss <= 4)
                    {
                        _persistentValues.playerData.tier3DefeatedBoss += 1;
                    }
                    if (_persistentValues.playerData.tier3DefeatedBoss == 5)
                    {
                        if (_persistentValues.playerData.tier3BossWins < 3)
                        {
                            _persistentValues.playerData.tier3BossWins += 1;
                        }
                    }
                    if (_persistentValues.playerData.tier3DefeatedBoss == 1)
                    {
                        racePriceAmnt = Singleton<RaceRewards>.Instance.tier3BossesRewards[0];
                    }
                    else if (_persistentValues.playerData.tier3DefeatedBoss == 2)
                    {
                        racePriceAmnt = Singleton<RaceRewards>.Instance.tier3BossesRewards[1];
                    }
                    else if (_persistentValues.playerData.tier3DefeatedBoss == 3)
                    {
                        racePriceAmnt = Singleton<RaceRewards>.Instance.tier3BossesRewards[2];
                    }
                    else if (_persistentValues.playerData.tier3DefeatedBoss == 4)
                    {
                        racePriceAmnt = Singleton<RaceRewards>.Instance.tier3BossesRewards[3];
                    }
                    else if (_persistentValues.playerData.tier3DefeatedBoss == 5)
                    {
                        if (_persistentValues.playerData.tier3BossWins == 1)
                        {
                            racePriceAmnt = Singleton<RaceRewards>.Instance.tier3BossesRewards[4];
                        }
                        else if (_persistentValues.playerData.tier3BossWins == 2)
                        {
                            racePriceAmnt = Singleton<RaceRewards>.Instance.tier3BossesRewards[5];
                        }
                        else
                        {
                            racePriceAmnt = Singleton<RaceRewards>.Instance.tier3BossesRewards[6];
                            // Tier 3 sets maxTierDefeated instead of a chapter.
                            _persistentValues.playerData.maxTierDefeated = true;
                        }
                    }
                }

                else if (_persistentValues.selectedCrewTier == 4)
                {               
                    if (_persistentValues.playerData.tier4DefeatedBoss <= 4)
                    {
                        _persistentValues.playerData.tier4DefeatedBoss += 1;
                    }
                    if (_persistentValues.playerData.tier4DefeatedBoss == 5)
                    {
                        if (_persistentValues.playerData.tier4BossWins < 3)
                        {
                            _persistentValues.playerData.tier4BossWins += 1;
                        }
                    }
                    if (_persistentValues.playerData.tier4DefeatedBoss == 1)
                    {
                        racePriceAmnt = 8000;
                    }
                    else if (_persistentValues.playerData.tier4DefeatedBoss == 2)
                    {
                        racePriceAmnt = 8500;
                    }
                    else if (_persistentValues.playerData.tier4DefeatedBoss == 3)
                    {
                        racePriceAmnt = 9000;
                    }
                    else if (_persistentValues.playerData.tier4DefeatedBoss == 4)
                    {
                        racePriceAmnt = 9500;
                    }
                    else if (_persistentValues.playerData.tier4DefeatedBoss == 5)
                    {
                        if (_persistentValues.playerData.tier4BossWins == 1)
                        {
                            racePriceAmnt = 10000;
                        }
                        else if (_persistentValues.playerData.tier4BossWins == 2)
                        {
                            racePriceAmnt = 10500;
                        }
                        else
                        {
                            racePriceAmnt = 200000;
                        }
                    }
                }
                else if (_persistentValues.selectedCrewTier == 5)
                {
                    if (_persistentValues.playerData.tier5DefeatedBoss <= 4)
                    {
                        _persistentValues.playerData.tier5DefeatedBoss += 1;
                    }
                    if (_persistentValues.playerData.tier5DefeatedBoss == 5)
                    {
                        if (_persistentValues.playerData.tier5BossWins < 3)
                        {
                            _persistentValues.playerData.tier5BossWins += 1;
                        }
                    }
                    if (_persistentValues.playerData.tier5DefeatedBoss == 1)
                    {
                        racePriceAmnt = 11000;
                    }
                    else if (_persistentValues.playerData.tier5DefeatedBoss == 2)
                    {
                        racePriceAmnt = 11500;
                    }
                    else if (_persistentValues.playerData.tier5DefeatedBoss == 3)
                    {
                        racePriceAmnt = 12000;
                    }
                    else if (_persistentValues.playerData.tier5DefeatedBoss == 4)
                    {
                        racePriceAmnt = 12500;
                    }
                    else if (_persistentValues.playerData.tier5DefeatedBoss == 5)
                    {
                        if (_persistentValues.playerData.tier5BossWins == 1)
                        {
                            racePriceAmnt = 13000;
                        }
                        else if (_persistentValues.playerData.tier5BossWins == 2)
                        {
                            racePriceAmnt = 13500;
                        }
                        else
                        {
                            racePriceAmnt = 300000;
                        }
                    }
                }
                
            }
            else if (_matchupManager.raceType == MatchupManager.RaceType.LADDER)
            {
                // beatenStep is the progress before this win, so the price is for the step just
                // beaten. Progress then rises by one but never past the tier's step count.
                // Example: progress 3 pays step 3 and becomes 4.
                int beatenStep = 0;
                if (_matchupManager.selectedTier == 1)
                {
                    beatenStep = _persistentValues.playerData.tier1LadderProgress;
                    if (_persistentValues.playerData.tier1LadderProgress < _matchupManager.Tier1LadderSteps)
                    {
                        _persistentValues.playerData.tier1LadderProgress += 1;
                    }
                }
                else if (_matchupManager.selectedTier == 2)
                {
                    beatenStep = _persistentValues.playerData.tier2LadderProgress;
                    if (_persistentValues.playerData.tier2LadderProgress < _matchupManager.Tier2LadderSteps)
                    {
                        _persistentValues.playerData.tier2LadderProgress += 1;
                    }
                }
                else if (_matchupManager.selectedTier == 3)
                {
                    beatenStep = _persistentValues.playerData.tier3LadderProgress;
                    if (_persistentValues.playerData.tier3LadderProgress < _matchupManager.Tier3LadderSteps)
                    {
                        _persistentValues.playerData.tier3LadderProgress += 1;
                    }
                }

                // A tier other than 1 to 3 passes step 0 and leaves progress untouched.
                racePriceAmnt = _matchupManager.getLadderRacePrice(_matchupManager.selectedTier, beatenStep);

            }
            else if (_matchupManager.raceType == MatchupManager.RaceType.TRAIN)
            {
                // Train wins pay by tier and difficulty. Tiers 1 to 3 read index 0, 1 or 2 of that
                // tier's RaceRewards table for rookie, advanced and pro, tiers 4 and 5 use amounts
                // written here, and no progress changes.
                if (_matchupManager.selectedTier == 1)
                {
                    
                    if (_matchupManager.trainDifficulty == MatchupManager.TrainDifficulty.ROOKIE)
                    {
                        
                        racePriceAmnt = Singleton<RaceRewards>.Instance.tier1TrainRewards[0];
                    }
                    else if (_matchupManager.trainDifficulty == MatchupManager.TrainDifficulty.ADVANCED)
                    {
                        
                        racePriceAmnt = Singleton<RaceRewards>.Instance.tier1TrainRewards[1];
                    }
                    else if (_matchupManager.trainDifficulty == MatchupManager.TrainDifficulty.PRO)
                    {
                        
                        racePriceAmnt = Singleton<RaceRewards>.Instance.tier1TrainRewards[2];
                    }
                }
                else if (_matchupManager.selectedTier == 2)
                {
                    if (_matchupManager.trainDifficulty == MatchupManager.TrainDifficulty.ROOKIE)
                    {
                        racePriceAmnt = Singleton<RaceRewards>.Instance.tier2TrainRewards[0];
                    }
                    else if (_matchupManager.trainDifficulty == MatchupManager.TrainDifficulty.ADVANCED)
                    {
                        racePriceAmnt = Singleton<RaceRewards>.Instance.tier2TrainRewards[1];
                    }
                    else if (_matchupManager.trainDifficulty == MatchupManager.TrainDifficulty.PRO)
                    {
                        racePriceAmnt = Singleton<RaceRewards>.Instance.tier2TrainRewards[2];
                    }
                }
                else if (_matchupManager.selectedTier == 3)
                {
                    if (_matchupManager.trainDifficulty == MatchupManager.TrainDifficulty.ROOKIE)
                    {
                        racePriceAmnt = Singleton<RaceRewards>.Instance.tier3TrainRewards[0];
                    }
                    else if (_matchupManager.trainDifficulty == MatchupManager.TrainDifficulty.ADVANCED)
                    {
                        racePriceAmnt = Singleton<RaceRewards>.Instance.tier3TrainRewards[1];
                    }
                    else if (_matchupManager.trainDifficulty == MatchupManager.TrainDifficulty.PRO)
                    {
                        racePriceAmnt = Singleton<RaceRewards>.Instance.tier3TrainRewards[2];
                    }
                }
                else if (_matchupManager.selectedTier == 4)
                {
                    if (_matchupManager.trainDifficulty == MatchupManager.TrainDifficulty.ROOKIE)
                    {
                        racePriceAmnt = 4250;
                    }
                    else if (_matchupManager.trainDifficulty == MatchupManager.TrainDifficulty.ADVANCED)
                    {
                        racePriceAmnt = 5250;
                    }
                    else if (_matchupManager.trainDifficulty == MatchupManager.TrainDifficulty.PRO)
                    {
                        racePriceAmnt = 6500;
                    }
                }
                else if (_matchupManager.selectedTier == 5)
                {
                    if (_matchupManager.trainDifficulty == MatchupManager.TrainDifficulty.ROOKIE)
                    {
                        racePriceAmnt = 6500;
                    }
                    else if (_matchupManager.trainDifficulty == MatchupManager.TrainDifficulty.ADVANCED)
                    {
                        racePriceAmnt = 7750;
                    }
                    else if (_matchupManager.trainDifficulty == MatchupManager.TrainDifficulty.PRO)
                    {
                        racePriceAmnt = 9250;
                    }
                }
            }
            else if (_matchupManager.raceType == MatchupManager.RaceType.DAILY)
            {
                // Tells the daily race controller the daily was won.
                Singleton<DailyRaceController>.Instance.dailyWon = true;

                // The streak indexes the reward table for the chapter reached, not for the car's
                // tier, which is only logged. A chapter outside 1 to 3 leaves the payout at 0.
                int streak = _persistentValues.playerData.consecutiveDailyRaces;
                Debug.Log("Consecutive Daily Races: " + streak + " / Selected Tier: " + _persistentValues.userSelectedCar.Tier);

                if(_persistentValues.playerData.achievedChapter == 1){
                    racePriceAmnt = Singleton<RaceRewards>.Instance.tier1DailyRewards[streak];
                }else if(_persistentValues.playerData.achievedChapter == 2){
                    racePriceAmnt = Singleton<RaceRewards>.Instance.tier2DailyRewards[streak];
                }else if(_persistentValues.playerData.achievedChapter == 3){
                    racePriceAmnt = Singleton<RaceRewards>.Instance.tier3DailyRewards[streak];
                }else{
                    Debug.Log("Daily Win Rewards not yet implemented for tier 4 and 5");
                }

                // Premium gold by the streak including this win: the 3rd and 6th pay 1, the 9th
                // and 12th pay 2, and any other pays none. Example: a streak of 2 gives 3, so 1
                // gold.
                if(streak+1 == 3 || streak+1 == 6){
                    dailyHardReward = 1;
                }else if(streak+1 == 9 || streak+1 == 12){
                    dailyHardReward = 2;
                }
            }
            // Only today's active mission is updated. The win-without-race-car mission counts any
            // win here, while the ladder mission counts ladder wins only.
            if (Singleton<PersistentValues>.Instance.missionsManager.getDailyMission().missionID == DailyMissionManager.MissionID.WinWithoutRaceCar)
            {
                Singleton<PersistentValues>.Instance.missionsManager.updateMissionStatus(true);
            }
            else if (Singleton<PersistentValues>.Instance.missionsManager.getDailyMission().missionID == DailyMissionManager.MissionID.WinXLadderRaces)
            {
                if (_matchupManager.raceType == MatchupManager.RaceType.LADDER)
                {
                    Singleton<PersistentValues>.Instance.missionsManager.updateMissionStatus(true);
                }
            }
            else if (Singleton<PersistentValues>.Instance.missionsManager.getDailyMission().missionID == DailyMissionManager.MissionID.WinXRacesRow)
            {
                // Win streak for the in-a-row mission; the loss branch resets it to 0.
                Singleton<PersistentValues>.Instance.racesWonInRow++;
                Singleton<PersistentValues>.Instance.missionsManager.updateMissionStatus(true);
            }
            VictoryDefeatLabel.text = "You Win!";
            // A won ladder step can't be replayed through restart.
            if (_matchupManager.raceType == MatchupManager.RaceType.LADDER)
            {
                restartButton.interactable = false;
            }
        }
        else
        {
            // Only a strictly higher time is a loss. Equal times are a draw, which pays nothing
            // and leaves progress and the streak mission alone.
            if (_persistentValues.playerTime > _persistentValues.enemyTime)
            {

                //MISSIONS DAILY
                if (Singleton<PersistentValues>.Instance.missionsManager.getDailyMission().missionID == DailyMissionManager.MissionID.WinXRacesRow)
                {
                    Singleton<PersistentValues>.Instance.racesWonInRow = 0;
                    Singleton<PersistentValues>.Instance.missionsManager.updateMissionStatus(false);
                }
                if (_matchupManager.raceType == MatchupManager.RaceType.CREW)
                {
                    // Records the crew loss; a later crew win clears it.
                    _persistentValues.loosedAgainstCrewBoss = true;
                }
                
                else if (_matchupManager.raceType == MatchupManager.RaceType.DAILY)
                {
                    Singleton<DailyRaceController>.Instance.dailyWon = false;
                }
             // Looks up the consolation payout into racePriceAmnt.
             LookUpLoseReward();
                VictoryDefeatLabel.text = "You Lose!";
            }
            else
            {
                VictoryDefeatLabel.text = "Draw!";
            }
        }
        // Skill missions run after every outcome, draws included, and read the per-race flags
        // before showRacePrices clears them.
        if (Singleton<PersistentValues>.Instance.missionsManager.getDailyMission().missionID == DailyMissionManager.MissionID.XPerfectStarts)
        {
            if (_persistentValues.hasPerfecStart)
            {
                Singleton<PersistentValues>.Instance.missionsManager.updateMissionStatus(true);
            }
        }
        else if (Singleton<PersistentValues>.Instance.missionsManager.getDailyMission().missionID == DailyMissionManager.MissionID.XPerfectShifts)
        {
            // One update per perfect shift, so 4 perfect shifts advance this mission 4 times.
            for (int i = 0; i < _persistentValues.PerfectShiftCounter; i++)
            {
                Singleton<PersistentValues>.Instance.missionsManager.updateMissionStatus(true);
            }
        }
        else if (Singleton<PersistentValues>.Instance.missionsManager.getDailyMission().missionID == DailyMissionManager.MissionID.XPerfectStartsRow)
        {
            // Passes the flag either way, so a race without a perfect start reports false.
            Singleton<PersistentValues>.Instance.missionsManager.updateMissionStatus(Singleton<PersistentValues>.Instance.hasPerfecStart);
        }
        else if (Singleton<PersistentValues>.Instance.missionsManager.getDailyMission().missionID == DailyMissionManager.MissionID.WinWithoutNitro)
        {
            // Needs both no nitro and a win; a draw or a loss reports false.
            Singleton<PersistentValues>.Instance.missionsManager.updateMissionStatus(!Singleton<PersistentValues>.Instance.nitroUsed && _persistentValues.playerTime < _persistentValues.enemyTime);
        }
        else if (Singleton<PersistentValues>.Instance.missionsManager.getDailyMission().missionID == DailyMissionManager.MissionID.AllPerfectShifts)
        {
            Singleton<PersistentValues>.Instance.missionsManager.updateMissionStatus(Singleton<PersistentValues>.Instance.allPerfectShifts);
        }
        else if (Singleton<PersistentValues>.Instance.missionsManager.getDailyMission().missionID == DailyMissionManager.MissionID.PerfectRace)
        {
            Singleton<PersistentValues>.Instance.missionsManager.updateMissionStatus(Singleton<PersistentValues>.Instance.hasPerfecStart && Singleton<PersistentValues>.Instance.allPerfectShifts);
        }
        //Show how the player got to the final amount of money
        showRacePrices();
	}

	/// <summary>
	/// Animates the top bar from the money before this race to the money after it; needs
	/// showRacePrices to have set _toMoney first.
	/// </summary>
	void showIncome(){
		topBarController.showCashAcreditation(_fromMoney, _toMoney);
	}

    /// <summary>
    /// Bonus of the driven car's current decal; it stays 0 when no decal matches.
    /// </summary>
    private int decalBonusamnt;
    /// <summary>
    /// Premium gold for a daily streak milestone, set in makeVisible and paid and cleared in
    /// showRacePrices.
    /// </summary>
    int dailyHardReward;

    /// <summary>
    /// Computes and credits the payout: the base plus 30 for a perfect start, 15 per perfect shift,
    /// 10 per good shift and the decal bonus. Example: base 500, a perfect start, 4 perfect and 3
    /// good shifts and no decal give 500 + 30 + 60 + 30 = 620. It then clears the per-race counters
    /// and pays any premium gold.
    /// </summary>
    void showRacePrices()
    {       
        int perfectStartPricce = _persistentValues.hasPerfecStart ? 30 : 0;
        int perfectShiftsPricce = _persistentValues.PerfectShiftCounter * 15;
        int goodShiftsPricce = _persistentValues.GoodShiftCounter * 10;

        // In Daily races the player drives the matchup's car, not the garage selection. No car is
        // selected yet in the tutorial race before the first purchase: no decal.
        ScriptableCar drivenCar = _matchupManager.raceType == MatchupManager.RaceType.DAILY ? _matchupManager.playerCar : _persistentValues.userSelectedCar;
        // getCarDecal is looked up by car name; the string None means no decal and skips the
        // search.
        string decal = drivenCar == null ? "None" : _persistentValues.getCarDecal(drivenCar.CarName);
        if(decal != "None")
        {
            // If several decals share the name, the last match sets the bonus.
            for (int i = 0; i < drivenCar.availableDecals.Length; i++)
            {
                if (drivenCar.availableDecals[i].Name == decal)
                {
                    decalBonusamnt = drivenCar.availableDecals[i].RaceBonus;
                }
            }
        }
        racePrice.text = racePriceAmnt.ToString();
        perfectStart.text = perfectStartPricce.ToString();
        perfectShifts.text = perfectShiftsPricce.ToString();
        goodShifts.text = goodShiftsPricce.ToString();
        decalBonus.text = decalBonusamnt.ToString();

        // TotalMoneyBonus keeps this total as text; successVideoWatch parses it back to pay the
        // double reward.
        int totalMoney = racePriceAmnt + perfectStartPricce + perfectShiftsPricce + goodShiftsPricce + decalBonusamnt;
        TotalMoneyBonus.text = totalMoney.ToString(); 

        // Cleared only after the totals have used them, so the next race starts from zero; the
        // mission checks in makeVisible have already read them.
        _persistentValues.hasPerfecStart = false;
        _persistentValues.PerfectShiftCounter = 0;
        _persistentValues.GoodShiftCounter = 0;
        _toMoney = _fromMoney + totalMoney;

        // Snapshots both balances before crediting, for code that reads the previous amounts.
        _persistentValues.previousStandardMoney = _fromMoney;
        _persistentValues.previousGoldMoney = _persistentValues.PlayerPremiumGold;

        _persistentValues.increasePlayerStandarGold(totalMoney);

        // Boss gold is only set for crew races and daily gold only for daily races, so at most one
        // of these two blocks runs per race; each clears its field after paying.
        if (_bossHardReward != 0)
        {
            foreach (var item in goldRewardObjects)
            {
                item.SetActive(true);
            }

            _persistentValues.increasePlayerPremiumGold(_bossHardReward);
            raceGoldPrice.text = _bossHardReward.ToString();
            raceGoldTotal.text = _bossHardReward.ToString();
            _bossHardReward = 0;
        }
        if (dailyHardReward != 0)
        {
            foreach (var item in goldRewardObjects)
            {
                item.SetActive(true);
            }

            _persistentValues.increasePlayerPremiumGold(dailyHardReward);
            raceGoldPrice.text = dailyHardReward.ToString();
            raceGoldTotal.text = dailyHardReward.ToString();
            dailyHardReward = 0;
        }

    }

    /// <summary>
    /// Hides the offer and plays a video ad. The success callback pays the total again, and the
    /// failure callback shows the offer again so the player can retry.
    /// </summary>
    public void duplicatePrice(){
        Analytics.gua.sendEventHit("Video Ad","Show Double Reward");

        doubleReward.SetActive(false);
        VideoAdHandler.instance.ShowAdvertisement(successVideoWatch,failedVideoWatch);
        
    }


    void failedVideoWatch(){
        doubleReward.SetActive(true);
    }


    /// <summary>
    /// Pays the same total a second time by parsing the TotalMoneyBonus text set in showRacePrices.
    /// The top bar animates from the current balance up by that amount, then the money is credited.
    /// </summary>
    void successVideoWatch(){
        Analytics.gua.sendEventHit("Video Ad","Complete Double Reward");

        topBarController.showCashAcreditation(_persistentValues.PlayerStandarGold, _persistentValues.PlayerStandarGold + int.Parse(TotalMoneyBonus.text));
        _persistentValues.increasePlayerStandarGold(int.Parse(TotalMoneyBonus.text));
    }

    /// <summary>
    /// Pays a fixed 300 and disables the button, so the payment happens once per results screen,
    /// then opens the Facebook feed dialog with a win or loss message and the total earned. The
    /// money is paid before the dialog opens, whether or not a post is made.
    /// </summary>
    public void PostToFacebook()
    {
        Analytics.gua.sendEventHit("Post to Facebook from RaceResults", "Clicked");

        int amount = 300;
        // Add money!

        topBarController.showCashAcreditation(_persistentValues.PlayerStandarGold, _persistentValues.PlayerStandarGold + amount);
        _persistentValues.increasePlayerStandarGold(amount);
        FacebookPost.interactable = false;

        bool playerWon = (_persistentValues.playerTime < _persistentValues.enemyTime);

        // The posted amount is the base-plus-bonus total and doesn't include the 300 paid here.
        string InfoAmount = TotalMoneyBonus.text;

        // The Facebook AppID for the game.
        string AppID = "YOUR_FACEBOOK_APP_ID";

        // The url of the feed dialog.
        string FeedURL = "http://www.facebook.com/dialog/feed";

        string AppURL = "https://play.google.com/store/apps/details?id=" + vg_interstitial.GBundleId;

        string AppName = "Racing on the Street : Drag 3D";

        string PostCaption = "Race Completed!";

        string PostMessage = playerWon ? "I won a race in Racing on the Street : Drag 3D and earned " + InfoAmount + "!" : "I lost a race in Racing on the Street : Drag 3D but earned " + InfoAmount + "!";

        // An image to associate with this post.
        string PostPicture = "http://www.studio.example/wp-content/uploads/2015/07/512x512_icon_alternative02-267x267.png";

        // The url to redirect to when posted/shared.
        string PostImageLink = "http://www.facebook.com/";

        // Concatenate the ApplicationID and the post parameters to form the dialog url.
        string DialogURL = FeedURL + "?app_id=" + AppID +
        "&link=" + WWW.EscapeURL(AppURL) +
        "&name=" + WWW.EscapeURL(AppName) +
        "&caption=" + WWW.EscapeURL(PostCaption) +
        "&description=" + WWW.EscapeURL(PostMessage) +
        "&picture=" + WWW.EscapeURL(PostPicture) +
        "&redirect_uri=" + WWW.EscapeURL(PostImageLink);

        // Open the Facebook Dialog for this Application.
        Application.OpenURL(DialogURL);
    }

	/// <summary>
	/// Disables every child button, flags the load and starts loading the main interface scene.
	/// Awake calls it, so the main scene loads while the results are shown, and the parent survives
	/// through DontDestroyOnLoad.
	/// </summary>
	public void loadMainMenu(){
		// Cached so reActivateButtons re-enables the same set.
		buttons = GetComponentsInChildren<Button>();
		foreach(Button button in buttons){
			button.enabled = false;
		}
		loadingMainMenu = true;
		Application.LoadLevel("mainInterfaceScene");
	}

	/// <summary>
	/// Finds the main interface canvas by tag, hides it so the results stay in front, and keeps the
	/// reference for showMenues. The loaded scene needs an object tagged MainInterfaceCanvas.
	/// </summary>
	void reActivateButtons(){
		interfaceCanvas = GameObject.FindWithTag("MainInterfaceCanvas");
		interfaceCanvas.SetActive(false);
		foreach(Button button in buttons){
			button.enabled = true;
		}
	}

	/// <summary>
	/// Polls each frame until the level load ends, then restores the buttons once.
	/// </summary>
	void Update(){
		if(loadingMainMenu)
		{
			if(!Application.isLoadingLevel){
				loadingMainMenu = false;
				reActivateButtons();
			}
		}
	}

	/// <summary>
	/// Leaves the results. Queues XP of 30 percent of the base payout only, truncated (a base of
	/// 333 gives 99), and shows the main interface again. Crew races go to the crew menu of the
	/// selected tier, daily races to the tier menu with daily rewards, and others to the main menu.
	/// Without the canvas or its MenuManager the routing is skipped, but the results are still
	/// destroyed.
	/// </summary>
	public void showMenues(){
        Singleton<PersistentValues>.Instance.hasToGiveXP = true;
        Singleton<PersistentValues>.Instance.xpToGive = (int)(racePriceAmnt * (3.0f / 10));
		MenuManager _menuManager = null;

		if (interfaceCanvas != null){
			_menuManager = interfaceCanvas.GetComponent(typeof(MenuManager)) as MenuManager;
		}
		
		if (interfaceCanvas != null)
			interfaceCanvas.SetActive(true);
		if (_matchupManager.raceType == MatchupManager.RaceType.CREW)
		{
			// Tells the menus the crew menu was reached from a race.
			Singleton<PersistentValues>.Instance.comingFromPostRace = true;
			if (_menuManager != null)
				_menuManager.GoToCrewRaceMenu(Singleton<MatchupManager>.Instance.selectedTier);
		}
		else if (_matchupManager.raceType == MatchupManager.RaceType.DAILY)
		{
			if (_menuManager != null)
				_menuManager.GoToTierMenuAndDailyRewards();
		}
		else
		{
			if (_menuManager != null)
				_menuManager.GoToMainMenu();
		}

		// Destroying the kept parent removes this screen and this controller with it.
		Destroy(parent);
	}

	/// <summary>
	/// Asks the top bar to spend fuel and passes restartAction as the callback that starts the
	/// replay.
	/// </summary>
	public void RestartGame(){
		topBarController.spendFuel(restartAction);
	}

	/// <summary>
	/// Loads the gameplay scene and destroys the kept results hierarchy.
	/// </summary>
	void restartAction(){
        Application.LoadLevel("GamePlay Tokio");
        Destroy(parent);
	}

	/// <summary>
	/// Opens the recording service's sharing modal and plays back the last recorded clip.
	/// </summary>
	public void showRecording()
	{
		Everyplay.ShowSharingModal();
		Everyplay.PlayLastRecording();
	}

	/// <summary>
	/// Chooses the consolation payout for a loss into racePriceAmnt. It reads the progress counters
	/// as they stand, since a loss doesn't advance them; tiers and chapters it doesn't handle log a
	/// message and leave the payout at 0.
	/// </summary>
	void LookUpLoseReward()
	{
	
		// Train losses use the same tier and difficulty indexes as wins, read from the lose
		// tables.
		if (_matchupManager.raceType == MatchupManager.RaceType.TRAIN)
		{
			if (_matchupManager.selectedTier == 1)
			{
				
				if (_matchupManager.trainDifficulty == MatchupManager.TrainDifficulty.ROOKIE)
				{
					
					racePriceAmnt = Singleton<RaceRewards>.Instance.tier1TrainLoseRewards[0];
				}
				else if (_matchupManager.trainDifficulty == MatchupManager.TrainDifficulty.ADVANCED)
				{
					
					racePriceAmnt = Singleton<RaceRewards>.Instance.tier1TrainLoseRewards[1];
				}
				else if (_matchupManager.trainDifficulty == MatchupManager.TrainDifficulty.PRO)
				{
					
					racePriceAmnt = Singleton<RaceRewards>.Instance.tier1TrainLoseRewards[2];
				}
			}
			else if (_matchupManager.selectedTier == 2)
			{
				if (_matchupManager.trainDifficulty == MatchupManager.TrainDifficulty.ROOKIE)
				{
					racePriceAmnt = Singleton<RaceRewards>.Instance.tier2TrainLoseRewards[0];
				}
				else if (_matchupManager.trainDifficulty == MatchupManager.TrainDifficulty.ADVANCED)
				{
					racePriceAmnt = Singleton<RaceRewards>.Instance.tier2TrainLoseRewards[1];
				}
				else if (_matchupManager.trainDifficulty == MatchupManager.TrainDifficulty.PRO)
				{
					racePriceAmnt = Singleton<RaceRewards>.Instance.tier2TrainLoseRewards[2];
				}
			}
			else if (_matchupManager.selectedTier == 3)
			{
				if (_matchupManager.trainDifficulty == MatchupManager.TrainDifficulty.ROOKIE)
				{
					racePriceAmnt = Singleton<RaceRewards>.Instance.tier3TrainLoseRewards[0];
				}
				else if (_matchupManager.trainDifficulty == MatchupManager.TrainDifficulty.ADVANCED)
				{
					racePriceAmnt = Singleton<RaceRewards>.Instance.tier3TrainLoseRewards[1];
				}
				else if (_matchupManager.trainDifficulty == MatchupManager.TrainDifficulty.PRO)
				{
					racePriceAmnt = Singleton<RaceRewards>.Instance.tier3TrainLoseRewards[2];
				}
			}
			else
			{
				Debug.Log("Tier 4 and 5 not yet implemented");
			}
		}
		else if (_matchupManager.raceType == MatchupManager.RaceType.LADDER)
		{
			// Ladder losses index by current progress, the step that was raced. Example: progress
			// 3 pays tier1LadderLoseRewards[3].
			if (_matchupManager.selectedTier == 1)
			{
				racePriceAmnt = Singleton<RaceRewards>.Instance.tier1LadderLoseRewards[_persistentValues.playerData.tier1LadderProgress];
			}
			else if (_matchupManager.selectedTier == 2)
			{
				racePriceAmnt = Singleton<RaceRewards>.Instance.tier2LadderLoseRewards[_persistentValues.playerData.tier2LadderProgress];
			}
			else if (_matchupManager.selectedTier == 3)
			{
				racePriceAmnt = Singleton<RaceRewards>.Instance.tier3LadderLoseRewards[_persistentValues.playerData.tier3LadderProgress];
			}

		}
		else if (_matchupManager.raceType == MatchupManager.RaceType.CREW)
		{
			if (_persistentValues.selectedCrewTier == 1)
			{
				// Below 5, the defeated-boss count is the index of the boss that was raced, 0 for
				// the first. At 5 the last boss uses index 4 or 5 for 1 or 2 wins, and any other
				// win count uses 6.
				if (_persistentValues.playerData.tier1DefeatedBoss < 5)
				{

					racePriceAmnt = Singleton<RaceRewards>.Instance.tier1BossesLoseRewards[_persistentValues.playerData.tier1DefeatedBoss];
				}
				else if (_persistentValues.playerData.tier1DefeatedBoss == 5)
				{
					if (_persistentValues.playerData.tier1BossWins == 1)
					{
						racePriceAmnt = Singleton<RaceRewards>.Instance.tier1BossesLoseRewards[4];
					}
					else if (_persistentValues.playerData.tier1BossWins == 2)
					{
						racePriceAmnt = Singleton<RaceRewards>.Instance.tier1BossesLoseRewards[5];
					}
					else
					{
						racePriceAmnt = Singleton<RaceRewards>.Instance.tier1BossesLoseRewards[6];
					}
				}
                
			}
			else if (_persistentValues.selectedCrewTier == 2)
			{
				if (_persistentValues.playerData.tier2DefeatedBoss < 5)
				{
					racePriceAmnt = Singleton<RaceRewards>.Instance.tier2BossesLoseRewards[_persistentValues.playerData.tier2DefeatedBoss];
				}
				else if (_persistentValues.playerData.tier2DefeatedBoss == 5)
				{
					if (_persistentValues.playerData.tier2BossWins == 1)
					{
						racePriceAmnt = Singleton<RaceRewards>.Instance.tier2BossesLoseRewards[4];
					}
					else if (_persistentValues.playerData.tier2BossWins == 2)
					{
						racePriceAmnt = Singleton<RaceRewards>.Instance.tier2BossesLoseRewards[5];
					}
					else
					{
						racePriceAmnt = Singleton<RaceRewards>.Instance.tier2BossesLoseRewards[6];
					}
				}
			}
			else if (_persistentValues.selectedCrewTier == 3)
			{
				if (_persistentValues.playerData.tier3DefeatedBoss < 5)
				{
					racePriceAmnt = Singleton<RaceRewards>.Instance.tier3BossesLoseRewards[_persistentValues.playerData.tier3DefeatedBoss];
				}
				else if (_persistentValues.playerData.tier3DefeatedBoss == 5)
				{
					if (_persistentValues.playerData.tier3BossWins == 1)
					{
						racePriceAmnt = Singleton<RaceRewards>.Instance.tier3BossesLoseRewards[4];
					}
					else if (_persistentValues.playerData.tier3BossWins == 2)
					{
						racePriceAmnt = Singleton<RaceRewards>.Instance.tier3BossesLoseRewards[5];
					}
					else
					{
						racePriceAmnt = Singleton<RaceRewards>.Instance.tier3BossesLoseRewards[6];
					}
				}
			}
			else
			{
				Debug.Log("Tier 4 and 5 Boss Lose Rewards not yet implemented");
			}
		}
		else if (_matchupManager.raceType == MatchupManager.RaceType.DAILY)
		{

			// Same streak and chapter indexing as a daily win, read from the lose tables; the
			// streak itself isn't changed here.
			Debug.Log("Consecutive Daily Races: " + _persistentValues.playerData.consecutiveDailyRaces + " / Selected Tier: "  + _persistentValues.userSelectedCar.Tier );

			
			if(_persistentValues.playerData.achievedChapter == 1){
				racePriceAmnt = Singleton<RaceRewards>.Instance.tier1DailyLoseRewards[_persistentValues.playerData.consecutiveDailyRaces];
			}else if(_persistentValues.playerData.achievedChapter == 2){
				racePriceAmnt = Singleton<RaceRewards>.Instance.tier2DailyLoseRewards[_persistentValues.playerData.consecutiveDailyRaces];
			}else if(_persistentValues.playerData.achievedChapter == 3){
				racePriceAmnt = Singleton<RaceRewards>.Instance.tier3DailyLoseRewards[_persistentValues.playerData.consecutiveDailyRaces];
			}else{
				Debug.Log("Daily Lose Rewards not yet implemented for tier 4 and 5");
			}
		}
	}
    /// <summary>
    /// Each of these three methods posts one named sound event through the audio event manager.
    /// </summary>
    public void PlaySwoosh()
    {
        Fabric.EventManager.Instance.PostEvent("RaceResults_Swoosh");
    }

    public void PlayBling()
    {       
        Fabric.EventManager.Instance.PostEvent("RaceResults_Bling");
    }

    public void PlaySwish()
    {
        Fabric.EventManager.Instance.PostEvent("RaceResults_Swish");
    }
}
