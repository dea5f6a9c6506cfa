/*
 * Drives one tier's race-selection menu. The player picks a race mode (train, ladder, crew, daily
 * or mission), and the component writes that choice into the shared MatchupManager singleton. It
 * then shows the matching panel, difficulty slider, banner, localized title and description, and
 * reward, and finally launches the race. Awake caches child buttons, animators and labels by name
 * and reads saved ladder and crew progress for the configured tier; initialize, which setRaceType
 * calls lazily while the reward field is still uncached, sets button enablement and mission
 * progress and selects train mode. Mode buttons call setRaceType, which highlights the chosen
 * button, sets MatchupManager.raceType and ends in setPannels, while Update polls that raceType
 * every frame to enable or disable the go-race button. Tutorial flags in PersistentValues hide or
 * lock buttons and raise one-time pop-ups whose shown flags are saved at once, and StartRace
 * checks fuel before handing off to MenuManager.
 */
using Fabric;
using SmartLocalization;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One instance sits on each tier page of the horizontal snap; the tier field decides which saved
/// progress fields, ladder totals and reward tables it reads.
/// </summary>
public class RaceMenuController : MonoBehaviour
{
    public MenuManager menuManager;

    /// <summary>
    /// Returns the private crewRaceButton, which stays null until Awake finds it on the "Crew Race"
    /// child.
    /// </summary>
    public UnityEngine.UI.Button crewButton
    { 
        get { return crewRaceButton;}
    }
    public AnimatedCrewRaceMenu crewBattleMenu;
    /// <summary>
    /// Awake subscribes FocusedOn to this snap's FocusedOnIndex event, so scrolling to a page
    /// changes MatchupManager.selectedTier.
    /// </summary>
    public HorizontalScrollSnap snap;
    public MainTiersController tiersController;
    public Sprite CrewBattleBanner;
    public Sprite TrainBanner;
    public Sprite LadderBanner;
    public Sprite DailyBanner;
    public Sprite MissionBanner;
    public DailyRewardLink _dailyReward;

    /// <summary>
    /// Only tiers 1, 2 and 3 have branches below; for 4 or 5 the ladder progress and total both
    /// stay 0, and train rewards fall back to the tier 1 table.
    /// </summary>
    [Range(1, 5)]
    public int tier;

    public Image RaceModeBanner;
    public Slider trainDifficultySlider;
    public Slider ladderDifficultySlider;
    public Slider dailyDifficultySlider;
    /// <summary>
    /// Optional: Awake checks it for null before setting its range and value.
    /// </summary>
    public Slider ladderProgressSlider;
    public Slider crewDifficultySlider;
    public Image trainDifficultyFill;
    public Image ladderDifficultyFill;
    public Image dailyDifficultyFill;
    public Image crewDifficultyFill;
    /// <summary>
    /// Found under the "Crew Race" child in Awake; its value is the tier's defeated-boss count plus
    /// boss-win count.
    /// </summary>
    private Slider crewProgressSlider;
    public Button goRaceButton;

    public GameObject trainPanel;
    public GameObject ladderPanel;
    public GameObject dailyPanel;
    public GameObject crewPanel;
    public LanguageComponent raceDescription;
    public LanguageComponent raceTitle;
    public LanguageComponent raceDifficulty;

    private UnityEngine.UI.Button crewRaceButton;
    private UnityEngine.UI.Button ladderButton;
    private UnityEngine.UI.Button dailyButton;
    private UnityEngine.UI.Button trainButton;
    private UnityEngine.UI.Button missionButton;

    /// <summary>
    /// These two toggles are read and changed only when tier is 1, from the tutorial unlock flags.
    /// </summary>
    public UnityEngine.UI.Toggle T1AmateurToggle;
    public UnityEngine.UI.Toggle T1ExpertToggle;

    /// <summary>
    /// Hidden by default and by every setPannels call; only the crew branch of setPannels shows
    /// them again, when the selected tier has at least 4 defeated bosses and exactly 2 boss wins.
    /// </summary>
    public GameObject GoldCoin;
    public GameObject GoldText;

    private PersistentValues _persistentValues;
    private MatchupManager _matchupManager;
    /// <summary>
    /// Cached saved ladder progress and step count for this tier. processButtonAnimation,
    /// setRaceType and Update compare them so that once progress reaches the total, the ladder
    /// cannot be highlighted, selected or started.
    /// </summary>
    private int _ladderProgress;
    private int _ladderTotal;
    private bool _isLadderCompleted;
    public GameObject trainLockedPanel;
    public GameObject comeBackTomorrow;

    /// <summary>
    /// The "Text" child of the go-race button; Update hides it while the daily cooldown panel is
    /// showing.
    /// </summary>
    private GameObject goRaceImageObject;
    /// <summary>
    /// Lives under trainLockedPanel, which Update uses as the daily cooldown overlay, and shows the
    /// countdown there.
    /// </summary>
    private Text dailyRaceTimer;
    private Text _difficultyLabel;
    private DailyRaceController _dailyController;

    /// <summary>
    /// Found in Awake under "Rigth Panel/Train Panel/Category Group" and only set from
    /// MatchupManager.trainDifficulty; clicks reach categorySelected instead.
    /// </summary>
    private Toggle trainRookie;
    private Toggle trainAdvanced;
    private Toggle trainPro;

    private Animator dailyBtnAnimator;
    private Animator ladderBtnAnimator;
    private Animator trainBtnAnimator;
    private Animator gangBtnAnimator;
    private Animator missionsBtnAnimator;
    /// <summary>
    /// Animator of the mode button that is currently highlighted. Awake seeds it with the train
    /// animator so that the first processButtonAnimation call has a button to return to Normal.
    /// </summary>
    private Animator lastBtnAnimator;

    private int normalState = Animator.StringToHash("Base.Normal");
    private int highlightedState = Animator.StringToHash("Base.Highlighted");

    /// <summary>
    /// Cached in initialize, not Awake; setRaceType takes a null _rewardGo as the sign that
    /// initialize has not run yet.
    /// </summary>
    private Text _rewardLabel;
    private GameObject _rewardGo;

    /// <summary>
    /// Sets the selected tier to this page's own tier, whereas FocusedOn derives it from the snap
    /// index.
    /// </summary>
    private void focusedCallback()
    {
        _matchupManager.selectedTier = tier;
    }

    /// <summary>
    /// Applies only on the tier 1 page while the tutorial runs and a car has been bought. Steps are
    /// checked in order (train, crew, both ladders, daily) and the first unfinished one decides the
    /// layout: modes already done become non-interactable and later ones are hidden. Once daily is
    /// played, nothing is changed.
    /// </summary>
    public void ProcessTutorial()
    {
        if (Singleton<PersistentValues>.Instance.tutorialData.isTutorial
            && Singleton<PersistentValues>.Instance.tutorialData.boughtCar
            && tier == 1)
        {
            if (!Singleton<PersistentValues>.Instance.tutorialData.playedTrain)
            {
                // Before the first train race, only the train and crew-unrelated buttons are
                // touched, leaving train as the only visible mode.
                ladderButton.gameObject.SetActive(false);
                dailyButton.gameObject.SetActive(false);
                missionButton.gameObject.SetActive(false);
                crewButton.gameObject.SetActive(false);
            }
            else if (!Singleton<PersistentValues>.Instance.tutorialData.playedCrew)
            {
                // Train done, crew pending: train is locked, crew stays open, and the gold reward
                // objects are hidden.
                trainButton.interactable = false;
                ladderButton.gameObject.SetActive(false);
                dailyButton.gameObject.SetActive(false);
                missionButton.gameObject.SetActive(false);
                GoldCoin.SetActive(false);
                GoldText.SetActive(false);
            }
            else if (!Singleton<PersistentValues>.Instance.tutorialData.playedFirstLadder
                  || !Singleton<PersistentValues>.Instance.tutorialData.playedSecondLadder)
            {
                // This step stays open until both ladder tutorial races are flagged; for example,
                // first played and second not played still lands here.
                trainButton.interactable = false;
                crewButton.interactable = false;
                dailyButton.gameObject.SetActive(false);
                missionButton.gameObject.SetActive(false);
                Debug.Log("FirstLadder played = " + Singleton<PersistentValues>.Instance.tutorialData.playedFirstLadder + " |--| SecondLadder played: " + Singleton<PersistentValues>.Instance.tutorialData.playedSecondLadder);
            }
            else if (!Singleton<PersistentValues>.Instance.tutorialData.playedDaily)
            {
                // Only daily is left: the three earlier modes are locked and missions remain
                // hidden.
                trainButton.interactable = false;
                crewButton.interactable = false;
                ladderButton.interactable = false;
                missionButton.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Caches singletons and child references. setPannels(TRAIN) runs before the lookups below,
    /// which works because the TRAIN branch touches only the panels and gold objects, all of them
    /// inspector fields.
    /// </summary>
    private void Awake()
    {
        _matchupManager = Singleton<MatchupManager>.Instance;
        _persistentValues = Singleton<PersistentValues>.Instance;
        snap.FocusedOnIndex += FocusedOn;
        setPannels(MatchupManager.RaceType.TRAIN);
        _dailyController = Singleton<DailyRaceController>.Instance;
        // These lookups throw if a named child or component is missing, so the hierarchy names
        // (including "Rigth Panel") must match exactly.
        goRaceImageObject    = goRaceButton.transform.Search("Text").gameObject;
        dailyRaceTimer       = trainLockedPanel.transform.Search("Timer").GetComponent<Text>();
        ladderButton         = transform.Search("Chain Race").gameObject.GetComponent<Button>();
        crewRaceButton       = transform.Search("Crew Race").gameObject.GetComponent<Button>();
        trainButton          = transform.Search("Train Race").gameObject.GetComponent<Button>();
        dailyButton          = transform.Search("Daily Race").gameObject.GetComponent<Button>();
        missionButton        = transform.Search("Mission Race").gameObject.GetComponent<Button>();
        _difficultyLabel     = transform.Search("Rigth Panel").Search("Difficulty").gameObject.GetComponent<Text>();
        crewProgressSlider   = transform.Search("Crew Race").Search("Slider").GetComponent<Slider>();
        // Animators use Transform.Find, which matches only direct children by name, so these five
        // buttons must sit directly under this object.
        dailyBtnAnimator     = transform.Find("Daily Race").gameObject.GetComponent<Animator>();
        ladderBtnAnimator    = transform.Find("Chain Race").gameObject.GetComponent<Animator>();
        trainBtnAnimator     = transform.Find("Train Race").gameObject.GetComponent<Animator>();
        gangBtnAnimator      = transform.Find("Crew Race").gameObject.GetComponent<Animator>();
        missionsBtnAnimator  = transform.Find("Mission Race").gameObject.GetComponent<Animator>();

        GoldCoin.SetActive(false);
        GoldText.SetActive(false);
        // Picks this tier's saved ladder progress, total steps and crew progress; for example, 5
        // defeated bosses and 1 boss win set the crew slider to 6.
        if (tier == 1)
        {
            _ladderProgress = _persistentValues.playerData.tier1LadderProgress;
            _ladderTotal = _matchupManager.Tier1LadderSteps;
            crewProgressSlider.value = _persistentValues.playerData.tier1DefeatedBoss + _persistentValues.playerData.tier1BossWins;
        }
        else if (tier == 2)
        {
            _ladderProgress = _persistentValues.playerData.tier2LadderProgress;
            _ladderTotal = _matchupManager.Tier2LadderSteps;
            crewProgressSlider.value = _persistentValues.playerData.tier2DefeatedBoss + _persistentValues.playerData.tier2BossWins;
        }
        else if (tier == 3)
        {
            _ladderProgress = _persistentValues.playerData.tier3LadderProgress;
            _ladderTotal = _matchupManager.Tier3LadderSteps;
            crewProgressSlider.value = _persistentValues.playerData.tier3DefeatedBoss + _persistentValues.playerData.tier3BossWins;
        }
        // The slider range is the step count. It is hidden while progress is 0, and
        // _isLadderCompleted is set when progress equals the total; for example, 10 of 10 gives a
        // full bar and the flag set.
        if (ladderProgressSlider != null)
        {
            ladderProgressSlider.maxValue = _ladderTotal;
            ladderProgressSlider.value = _ladderProgress;
            if (_ladderProgress == 0) ladderProgressSlider.gameObject.SetActive(false);
            if (_ladderProgress == _ladderTotal) _isLadderCompleted = true;
        }

        // Starts with the go-race label visible; Update may hide it again in daily mode.
        if (!goRaceImageObject.activeInHierarchy)
        {
            goRaceImageObject.SetActive(true);
        }

        // Must run after the button lookups above, because ProcessTutorial dereferences every mode
        // button.
        ProcessTutorial();
        if (tier == 1)
        {
            // While advanced is locked, the toggle is switched off and made non-interactable. Once
            // unlocked, its "Lock" child is hidden, and on the first unlock the shown flag is
            // saved before the pop-up appears, so the pop-up shows only once.
            if (!Singleton<PersistentValues>.Instance.tutorialData.tier1advancedEnabled)
            {
                T1AmateurToggle.interactable = false;
                T1AmateurToggle.isOn = false;                
            }
            else
            {
                T1AmateurToggle.interactable = true;
                T1AmateurToggle.transform.Find("Lock").gameObject.SetActive(false);

                if (!Singleton<PersistentValues>.Instance.tutorialData.tier1advancedShowed)
                {
                    Singleton<PersistentValues>.Instance.tutorialData.tier1advancedShowed = true;
                    Singleton<PersistentValues>.Instance.SaveGameData();
                    GameObject.Find("TutorialManager").GetComponent<TutorialManager>().AdvancedTrainDifficultyUnlockedPopUp.SetActive(true);
                }                
            }
            // Same unlock handling as above for the expert toggle and its own shown flag and
            // pop-up.
            if (!Singleton<PersistentValues>.Instance.tutorialData.tier1expertEnabled)
            {
                T1ExpertToggle.interactable = false;
                T1ExpertToggle.isOn = false;                
            }
            else
            {
                T1ExpertToggle.interactable = true;
                T1ExpertToggle.transform.Find("Lock").gameObject.SetActive(false);

                if (!Singleton<PersistentValues>.Instance.tutorialData.tier1expertShowed)
                {
                    Singleton<PersistentValues>.Instance.tutorialData.tier1expertShowed = true;
                    Singleton<PersistentValues>.Instance.SaveGameData();
                    GameObject.Find("TutorialManager").GetComponent<TutorialManager>().ExpertTrainDifficultyUnlockedPopUp.SetActive(true);
                }                
            }
        }

        // Train is the default mode, so its button starts highlighted and becomes the one the next
        // selection resets.
        trainBtnAnimator.SetTrigger("Highlighted");
        lastBtnAnimator = trainBtnAnimator;

        // Leaves the train toggles unsynced, without error, when Category Group or any of the
        // three Toggle components is absent; the two outer Find calls must still succeed.
        Transform difficultyTG = this.transform.Find("Rigth Panel").Find("Train Panel").Find("Category Group");
        if (!difficultyTG) return;
        trainRookie    = difficultyTG.Find("Rookie").GetComponent<Toggle>();
        trainAdvanced  = difficultyTG.Find("Advanced").GetComponent<Toggle>();
        trainPro       = difficultyTG.Find("Pro").GetComponent<Toggle>();
        if (!trainRookie || !trainAdvanced || !trainPro) return;
        // Mirrors the stored train difficulty into the toggles; any value other than ROOKIE or
        // ADVANCED turns on Pro.
        if (_matchupManager.trainDifficulty == MatchupManager.TrainDifficulty.ROOKIE)
        {
            trainRookie.isOn   = true;
            trainAdvanced.isOn = false;
            trainPro.isOn      = false;
        }
        else if (_matchupManager.trainDifficulty == MatchupManager.TrainDifficulty.ADVANCED)
        {
            trainRookie.isOn   = false;
            trainAdvanced.isOn = true;
            trainPro.isOn      = false;
        }
        else
        {
            trainRookie.isOn   = false;
            trainAdvanced.isOn = false;
            trainPro.isOn      = true;
        }
    }

    /// <summary>
    /// Needs Awake to have run, because it uses the cached buttons and animators. It re-reads
    /// ladder progress from save data at call time and ends by selecting train mode.
    /// </summary>
    public void initialize()
    {
        trainBtnAnimator.SetBool("Normal", false);
        trainBtnAnimator.SetBool("Highlighted", true);

        // The crew button is disabled once the player's chapter is past this tier, or on tier 3
        // after the max tier is beaten; for example, achievedChapter 2 disables crew on the tier 1
        // page.
        if (_persistentValues.playerData.achievedChapter > tier || (_persistentValues.playerData.maxTierDefeated && tier == 3))
        {
            crewRaceButton.interactable = false;
            gangBtnAnimator.SetBool("Disabled", true);
        }
        else
        {
            gangBtnAnimator.SetBool("Normal", true);
            gangBtnAnimator.SetBool("Highlighted", false);
        }

        if (tier == 1)
        {
            _ladderProgress = _persistentValues.playerData.tier1LadderProgress;
            _ladderTotal = _matchupManager.Tier1LadderSteps;
            // A finished ladder (progress at or above total) disables the button and clears every
            // other animator state so it shows only Disabled.
            if (_ladderProgress >= _ladderTotal)
            {
                ladderButton.interactable = false;
                ladderBtnAnimator.SetBool("Disabled", true);
                ladderBtnAnimator.SetBool("Normal", false);
                ladderBtnAnimator.SetBool("Highlighted", false);
                ladderBtnAnimator.SetBool("Pressed", false);
            }
        }
        else if (tier == 2)
        {
            _ladderProgress = _persistentValues.playerData.tier2LadderProgress;
            _ladderTotal = _matchupManager.Tier2LadderSteps;
            if (_ladderProgress >= _ladderTotal)
            {
                ladderButton.interactable = false;
                ladderBtnAnimator.SetBool("Disabled", true);
                ladderBtnAnimator.SetBool("Normal", false);
                ladderBtnAnimator.SetBool("Highlighted", false);
                ladderBtnAnimator.SetBool("Pressed", false);
            }
        }
        else if (tier == 3)
        {
            _ladderProgress = _persistentValues.playerData.tier3LadderProgress;
            _ladderTotal = _matchupManager.Tier3LadderSteps;
            if (_ladderProgress >= _ladderTotal)
            {
                ladderButton.interactable = false;
                ladderBtnAnimator.SetBool("Disabled", true);
                ladderBtnAnimator.SetBool("Normal", false);
                ladderBtnAnimator.SetBool("Highlighted", false);
                ladderBtnAnimator.SetBool("Pressed", false);
            }
        }

        
        missionsBtnAnimator.SetBool("Normal", true);
        missionsBtnAnimator.SetBool("Highlighted", false);

        // The mission button's slider shows the current daily mission's progress out of its
        // objective amount.
        Slider missionsProgress = transform.Search("Mission Race").Search("Slider").gameObject.GetComponent<Slider>();
        missionsProgress.minValue = 0;
        missionsProgress.maxValue = Singleton<PersistentValues>.Instance.missionsManager.getDailyMission().objetiveAmount;
        missionsProgress.value = Singleton<PersistentValues>.Instance.missionsManager.getDailyMission().progress;

        _rewardGo = transform.Search("Rigth Panel").Search("Reward Field").gameObject;
        _rewardLabel = _rewardGo.transform.Search("Reward Text Label").gameObject.GetComponent<Text>();
        // _rewardGo is assigned just above, so the lazy initialize check inside setRaceType does
        // not call back into this method.
        setRaceType("train");
        _rewardGo.SetActive(true);
    }


    /// <summary>
    /// Handler for the train category toggles. It acts only when a toggle turns on, so the off
    /// event from the previously selected toggle does nothing. Names are compared
    /// case-insensitively; an unmatched name keeps the old difficulty but is still passed to
    /// resolveTrainOpponent.
    /// </summary>
    public void categorySelected(Toggle toggle)
    {
        if (toggle.isOn)
        {
            if (toggle.name.ToLower().Equals("rookie"))
            {
                _matchupManager.trainDifficulty = MatchupManager.TrainDifficulty.ROOKIE;
            }
            else if (toggle.name.ToLower().Equals("advanced"))
            {
                _matchupManager.trainDifficulty = MatchupManager.TrainDifficulty.ADVANCED;
            }
            else if (toggle.name.ToLower().Equals("pro"))
            {
                _matchupManager.trainDifficulty = MatchupManager.TrainDifficulty.PRO;
            }

            _matchupManager.resolveTrainOpponent(tier, toggle.name);


            // Difficulty levels 1 to 4 choose label text index 0 to 3 and a fill colour; any other
            // value leaves the label and colour as they were.
            trainDifficultySlider.value = (float)_matchupManager.resolveTrainDifficult(_matchupManager.trainDifficulty);
            if (trainDifficultySlider.value == 1)
            {
                _difficultyLabel.text = raceDifficulty.getText(0);
                trainDifficultyFill.color = new Color32(255, 255, 255, 255);
            }
            else if (trainDifficultySlider.value == 2)
            {
                _difficultyLabel.text = raceDifficulty.getText(1);
                trainDifficultyFill.color = new Color32(12, 231, 41, 255);
            }
            else if (trainDifficultySlider.value == 3)
            {
                _difficultyLabel.text = raceDifficulty.getText(2);
                trainDifficultyFill.color = new Color32(132, 0, 255, 255);
            }
            else if (trainDifficultySlider.value == 4)
            {
                _difficultyLabel.text = raceDifficulty.getText(3);
                trainDifficultyFill.color = new Color32(255, 0, 0, 255);
            }

            int[] rewards;
            // Reward table comes from MatchupManager.selectedTier rather than this page's tier,
            // and falls back to tier 1 for unknown tiers.
            if (_matchupManager.selectedTier == 1)
            {
                rewards = Singleton<RaceRewards>.Instance.tier1TrainRewards;
            }
            else if (_matchupManager.selectedTier == 2)
            {
                rewards = Singleton<RaceRewards>.Instance.tier2TrainRewards;
            }
            else if (_matchupManager.selectedTier == 3)
            {
                rewards = Singleton<RaceRewards>.Instance.tier3TrainRewards;
            }
            else
            {
                rewards = Singleton<RaceRewards>.Instance.tier1TrainRewards;
            }

            // Returns before initialize has cached the label. Otherwise index 0, 1 or 2 of the
            // table is shown for ROOKIE, ADVANCED or PRO.
            if (_rewardLabel == null) return;
            if (_matchupManager.trainDifficulty == MatchupManager.TrainDifficulty.ROOKIE)
            {
                _rewardLabel.text = rewards[0].ToString();
            }
            else if (_matchupManager.trainDifficulty == MatchupManager.TrainDifficulty.ADVANCED)
            {
                _rewardLabel.text = rewards[1].ToString();
            }
            else if (_matchupManager.trainDifficulty == MatchupManager.TrainDifficulty.PRO)
            {
                _rewardLabel.text = rewards[2].ToString();
            }
                
        }
    }

    /// <summary>
    /// Runs on every enable, so the tier lock overlay and the train tutorial pop-up are
    /// re-evaluated each time the page is shown.
    /// </summary>
    void OnEnable()
    {
        if (_persistentValues == null)
        {
            _persistentValues = Singleton<PersistentValues>.Instance;
        }

        // The "Tier Locked" overlay is hidden once the player's chapter reaches this tier; the
        // tier 1 page never hides it here.
        if (_persistentValues.playerData.achievedChapter >= tier && tier > 1)
        {
            transform.Search("Tier Locked").gameObject.SetActive(false);
        }

        if (Singleton<PersistentValues>.Instance.tutorialData.isTutorial
            && Singleton<PersistentValues>.Instance.tutorialData.boughtCar
            && tier == 1
            && !Singleton<PersistentValues>.Instance.tutorialData.playedTrain)
        {
            //SHOW TUTORIAL POPUP TRAIN
            if (Singleton<PersistentValues>.Instance.tutorialData.showedTrainPopUp)
            {
                // Before the first train race in the tutorial, pop-up 10 appears on the first
                // entry and its flag is saved; pop-up 11 appears on every later entry.
                GameObject.Find("TutorialManager").GetComponent<TutorialManager>().ShowTutPopUp(11);
            }
            else if (!Singleton<PersistentValues>.Instance.tutorialData.showedTrainPopUp)
            {
                GameObject.Find("TutorialManager").GetComponent<TutorialManager>().ShowTutPopUp(10);
                Singleton<PersistentValues>.Instance.tutorialData.showedTrainPopUp = true;
                Singleton<PersistentValues>.Instance.SaveGameData();
            }
        }
    }

    /// <summary>
    /// Same level-to-label-and-colour mapping as the train slider, applied to the ladder slider
    /// with the ladder difficulty.
    /// </summary>
    private void resolveLadderDifficulty()
    {
        ladderDifficultySlider.value = (float)_matchupManager.resolveLadderDifficult();
        if (ladderDifficultySlider.value == 1)
        {
            _difficultyLabel.text = raceDifficulty.getText(0);
            ladderDifficultyFill.color = new Color32(255, 255, 255, 255);
        }
        else if (ladderDifficultySlider.value == 2)
        {
            _difficultyLabel.text = raceDifficulty.getText(1);
            ladderDifficultyFill.color = new Color32(12, 231, 41, 255);
        }
        else if (ladderDifficultySlider.value == 3)
        {
            _difficultyLabel.text = raceDifficulty.getText(2);
            ladderDifficultyFill.color = new Color32(132, 0, 255, 255);
        }
        else if (ladderDifficultySlider.value == 4)
        {
            _difficultyLabel.text = raceDifficulty.getText(3);
            ladderDifficultyFill.color = new Color32(255, 0, 0, 255);
        }
    }

    /// <summary>
    /// Shows exactly one mode panel for the given race type. The gold objects are hidden first so
    /// that only the crew branch can reveal them. The method returns early if the train, ladder or
    /// daily panel is unassigned, and MISSION leaves every panel as it was.
    /// </summary>
    public void setPannels(MatchupManager.RaceType raceType)
    {
        GoldCoin.SetActive(false);
        GoldText.SetActive(false);
        if (trainPanel == null || ladderPanel == null || dailyPanel == null)
        {
            return;
        }

        if (raceType == MatchupManager.RaceType.NONE)
        {
            dailyPanel.SetActive(false);
            trainPanel.SetActive(false);
            ladderPanel.SetActive(false);
            crewPanel.SetActive(false);
        }
        else if (raceType == MatchupManager.RaceType.CREW)
        {
            dailyPanel.SetActive(false);
            trainPanel.SetActive(false);
            ladderPanel.SetActive(false);
            crewPanel.SetActive(true);
        
            // Gold uses the globally selected tier; for example, 4 defeated bosses with 2 wins
            // shows it, while 2 wins out of 1 or 3 does not.
            if (Singleton<MatchupManager>.Instance.selectedTier == 1)
            {
                if (Singleton<PersistentValues>.Instance.playerData.tier1DefeatedBoss >= 4
                    && Singleton<PersistentValues>.Instance.playerData.tier1BossWins == 2)
                {
                    GoldCoin.SetActive(true);
                    GoldText.SetActive(true);
                }
                else
                {
                    GoldCoin.SetActive(false);
                    GoldText.SetActive(false);
                }            
            }
            else if (Singleton<MatchupManager>.Instance.selectedTier == 2)
            {
                if (Singleton<PersistentValues>.Instance.playerData.tier2DefeatedBoss >= 4
                    && Singleton<PersistentValues>.Instance.playerData.tier2BossWins == 2)
                {
                    GoldCoin.SetActive(true);
                    GoldText.SetActive(true);
                }
                else
                {
                    GoldCoin.SetActive(false);
                    GoldText.SetActive(false);
                }
            
            }
            else if (Singleton<MatchupManager>.Instance.selectedTier == 3)
            {
                if (Singleton<PersistentValues>.Instance.playerData.tier3DefeatedBoss >= 4 
                    && Singleton<PersistentValues>.Instance.playerData.tier3BossWins == 2)
                {
                    GoldCoin.SetActive(true);
                    GoldText.SetActive(true);
                }
                else
                {
                    GoldCoin.SetActive(false);
                    GoldText.SetActive(false);
                }
            
            }
        }
        else if (raceType == MatchupManager.RaceType.DAILY)
        {
            dailyPanel.SetActive(true);
            trainPanel.SetActive(false);
            ladderPanel.SetActive(false);
            crewPanel.SetActive(false);
        }
        else if (raceType == MatchupManager.RaceType.LADDER)
        {
            dailyPanel.SetActive(false);
            trainPanel.SetActive(false);
            ladderPanel.SetActive(true);
            crewPanel.SetActive(false);

            // Refreshes the ladder difficulty display on every switch to ladder, in the same way
            // as resolveLadderDifficulty.
            if (ladderDifficultySlider != null)
            {
                ladderDifficultySlider.value = (float)_matchupManager.resolveLadderDifficult();
                if (ladderDifficultySlider.value == 1)
                {
                    _difficultyLabel.text = raceDifficulty.getText(0);
                    ladderDifficultyFill.color = new Color32(255, 255, 255, 255);
                }
                else if (ladderDifficultySlider.value == 2)
                {
                    _difficultyLabel.text = raceDifficulty.getText(1);
                    ladderDifficultyFill.color = new Color32(12, 231, 41, 255);
                }
                else if (ladderDifficultySlider.value == 3)
                {
                    _difficultyLabel.text = raceDifficulty.getText(2);
                    ladderDifficultyFill.color = new Color32(132, 0, 255, 255);
                }
                else if (ladderDifficultySlider.value == 4)
                {
                    _difficultyLabel.text = raceDifficulty.getText(3);
                    ladderDifficultyFill.color = new Color32(255, 0, 0, 255);
                }
            }
        }
        else if (raceType == MatchupManager.RaceType.MISSION)
        {
            // do nothing
        }
        else if (raceType == MatchupManager.RaceType.TRAIN)
        {
            dailyPanel.SetActive(false);
            trainPanel.SetActive(true);
            ladderPanel.SetActive(false);
            crewPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Snap indices are zero-based and tiers one-based, so page index 0 selects tier 1.
    /// </summary>
    private void FocusedOn(Int32 index)
    {
        _matchupManager.selectedTier = index + 1;
    }

    /// <summary>
    /// Moves the highlight from the previous button to the chosen one. A finished ladder is
    /// ignored, so the old highlight remains. Strings are matched case-sensitively, and any other
    /// value, including "mission", changes nothing.
    /// </summary>
    private void processButtonAnimation(string raceType)
    {
        if (raceType == "ladder")
        {
            if (_ladderProgress < _ladderTotal)
            {
                if (lastBtnAnimator != ladderBtnAnimator)
                {
                    lastBtnAnimator.SetBool("Normal", true);
                    lastBtnAnimator.SetBool("Highlighted", false);
                }
                lastBtnAnimator = ladderBtnAnimator;

                ladderBtnAnimator.SetBool("Normal", false);
                ladderBtnAnimator.SetBool("Highlighted", true);
            }
        }
        else if (raceType == "crew")
        {
            if (lastBtnAnimator != gangBtnAnimator)
            {
                lastBtnAnimator.SetBool("Normal", true);
                lastBtnAnimator.SetBool("Highlighted", false);
            }
            lastBtnAnimator = gangBtnAnimator;

            gangBtnAnimator.SetBool("Normal", false);
            gangBtnAnimator.SetBool("Highlighted", true);
        }
        else if (raceType == "train")
        {
            if (lastBtnAnimator != trainBtnAnimator)
            {
                lastBtnAnimator.SetBool("Normal", true);
                lastBtnAnimator.SetBool("Highlighted", false);
            }
            lastBtnAnimator = trainBtnAnimator;

            trainBtnAnimator.SetBool("Normal", false);
            trainBtnAnimator.SetBool("Highlighted", true);
        }
        else if (raceType == "daily")
        {
            if (lastBtnAnimator != dailyBtnAnimator)
            {
                lastBtnAnimator.SetBool("Normal", true);
                lastBtnAnimator.SetBool("Highlighted", false);
            }
            lastBtnAnimator = dailyBtnAnimator;

            dailyBtnAnimator.SetBool("Normal", false);
            dailyBtnAnimator.SetBool("Highlighted", true);
        }
    }

    /// <summary>
    /// Entry point for the mode buttons. It highlights the button, shows the "Wrong Car" warning
    /// for ladder or crew when the selected car's tier differs from this page's tier, writes
    /// MatchupManager.raceType, fills the mode's title, description, difficulty and reward, and
    /// finally syncs the panels.
    /// </summary>
    public void setRaceType(string raceType)
    {
        comeBackTomorrow.SetActive(false);
        trainLockedPanel.SetActive(false);
        processButtonAnimation(raceType);

        if (_persistentValues.userSelectedCar.Tier != tier)
        {
            if (raceType == "ladder" || raceType == "crew")
            {

                transform.Search("Wrong Car").gameObject.SetActive(true);
            }
            else
            {
                transform.Search("Wrong Car").gameObject.SetActive(false);
            }
        }
        else
        {
            transform.Search("Wrong Car").gameObject.SetActive(false);
        }

        if (!raceType.ToLower().Equals("mission") || !raceType.ToLower().Equals("daily"))
        {
            // Runs initialize the first time a mode is chosen, detected by the still-uncached
            // reward field.
            if (_rewardGo == null)
            {
                initialize();
            }
        }
        _rewardGo.SetActive(true);
        if (raceType.ToLower().Equals("train"))
        {
            _matchupManager.raceType = MatchupManager.RaceType.TRAIN;
            // The opponent is resolved from the enum name of the stored train difficulty, the same
            // argument shape categorySelected passes as a toggle name.
            _matchupManager.resolveTrainOpponent(tier, _matchupManager.trainDifficulty.ToString());

            trainDifficultySlider.value = (float)_matchupManager.resolveTrainDifficult(_matchupManager.trainDifficulty);


            if (trainDifficultySlider.value == 1)
            {
                _difficultyLabel.text = raceDifficulty.getText(0);
                trainDifficultyFill.color = new Color32(255, 255, 255, 255);
            }
            else if (trainDifficultySlider.value == 2)
            {
                _difficultyLabel.text = raceDifficulty.getText(1);
                trainDifficultyFill.color = new Color32(12, 231, 41, 255);
            }
            else if (trainDifficultySlider.value == 3)
            {
                _difficultyLabel.text = raceDifficulty.getText(2);
                trainDifficultyFill.color = new Color32(132, 0, 255, 255);
            }
            else if (trainDifficultySlider.value == 4)
            {
                _difficultyLabel.text = raceDifficulty.getText(3);
                trainDifficultyFill.color = new Color32(255, 0, 0, 255);
            }

            RaceModeBanner.sprite = TrainBanner;

            raceTitle.changeText(0);
            raceDescription.changeText(0);

            int[] trainRacesRewards;
            if (tier == 1)
            {
                trainRacesRewards = Singleton<RaceRewards>.Instance.tier1TrainRewards;
            }
            else if (tier == 2)
            {
                trainRacesRewards = Singleton<RaceRewards>.Instance.tier2TrainRewards;
            }
            else if (tier == 3)
            {
                trainRacesRewards = Singleton<RaceRewards>.Instance.tier3TrainRewards;
            }
            else
            {
                trainRacesRewards = Singleton<RaceRewards>.Instance.tier1TrainRewards;
            }

            // Reward index 0, 1 or 2 follows ROOKIE, ADVANCED or PRO, read from this page's tier
            // table.
            if (_matchupManager.trainDifficulty == MatchupManager.TrainDifficulty.ROOKIE)
            {
                _rewardLabel.text = trainRacesRewards[0].ToString();
            }
            else if (_matchupManager.trainDifficulty == MatchupManager.TrainDifficulty.ADVANCED)
            {
                _rewardLabel.text = trainRacesRewards[1].ToString();
            }
            else if (_matchupManager.trainDifficulty == MatchupManager.TrainDifficulty.PRO)
            {
                _rewardLabel.text = trainRacesRewards[2].ToString();
            }
        }
        else if (raceType.ToLower().Equals("ladder"))
        {
            // A finished ladder changes nothing here, so raceType keeps its previous value and
            // setPannels below reshows that mode.
            if (_ladderProgress < _ladderTotal)
            {
                _matchupManager.raceType = MatchupManager.RaceType.LADDER;
                _matchupManager.resolveLadderOpponent(tier);

                resolveLadderDifficulty();

                RaceModeBanner.sprite = LadderBanner;

                // The title shows a one-based step; for example, progress 2 of 10 fills in "3" and
                // "10".
                raceTitle.setVariableExpresion(new String[] { (_ladderProgress + 1).ToString(), _ladderTotal.ToString() });
                raceTitle.changeText(1);
                

                raceDescription.changeText(1);
                _rewardLabel.text = _matchupManager.getLadderRacePrice(tier, _ladderProgress).ToString();
            }
        }
        else if (raceType.ToLower().Equals("crew"))
        {
            // Crew mode does not change RaceModeBanner, so the previous mode's sprite stays.
            _matchupManager.raceType = MatchupManager.RaceType.CREW;
            
            raceTitle.changeText(2);
            raceDescription.changeText(2);

            crewDifficultySlider.value = (float)_matchupManager.resolveCrewDifficult();
            if (crewDifficultySlider.value == 1)
            {
                _difficultyLabel.text = raceDifficulty.getText(0);
                crewDifficultyFill.color = new Color32(255, 255, 255, 255);
            }
            else if (crewDifficultySlider.value == 2)
            {
                _difficultyLabel.text = raceDifficulty.getText(1);
                crewDifficultyFill.color = new Color32(12, 231, 41, 255);
            }
            else if (crewDifficultySlider.value == 3)
            {
                _difficultyLabel.text = raceDifficulty.getText(2);
                crewDifficultyFill.color = new Color32(132, 0, 255, 255);
            }
            else if (crewDifficultySlider.value == 4)
            {
                _difficultyLabel.text = raceDifficulty.getText(3);
                crewDifficultyFill.color = new Color32(255, 0, 0, 255);
            }

            // A tier outside 1 to 3 picks the tier 3 boss table, but then no label is written
            // because the branches below cover only 1 to 3.
            int[] rewards;
            if (tier == 1)
            {
                rewards = Singleton<RaceRewards>.Instance.tier1BossesRewards;
            }
            else if (tier == 2)
            {
                rewards = Singleton<RaceRewards>.Instance.tier2BossesRewards;
            }
            else if (tier == 3)
            {
                rewards = Singleton<RaceRewards>.Instance.tier3BossesRewards;
            }
            else
            {
                rewards = Singleton<RaceRewards>.Instance.tier3BossesRewards;
            }

            if (tier == 1)
            {
                // Before the fifth boss, the reward index is the defeated count. After it, the
                // index is 4 plus boss wins; for example, 1 win reads index 5.
                if (_persistentValues.playerData.tier1DefeatedBoss == 5)
                {
                    _rewardLabel.text = rewards[4 + _persistentValues.playerData.tier1BossWins].ToString();
                }
                else
                {
                    _rewardLabel.text = rewards[_persistentValues.playerData.tier1DefeatedBoss].ToString();
                }
            }
            else if (tier == 2)
            {
                if (_persistentValues.playerData.tier2DefeatedBoss == 5)
                {
                    _rewardLabel.text = rewards[4 + _persistentValues.playerData.tier2BossWins].ToString();
                }
                else
                {
                    _rewardLabel.text = rewards[_persistentValues.playerData.tier2DefeatedBoss].ToString();
                }
            }
            else if (tier == 3)
            {
                if (_persistentValues.playerData.tier3DefeatedBoss == 5)
                {
                    _rewardLabel.text = rewards[4 + _persistentValues.playerData.tier3BossWins].ToString();
                }
                else
                {
                    _rewardLabel.text = rewards[_persistentValues.playerData.tier3DefeatedBoss].ToString();
                }
            }
            
        }
        else if (raceType.ToLower().Equals("daily"))
        {
            _matchupManager.raceType = MatchupManager.RaceType.DAILY;

            RaceModeBanner.sprite = DailyBanner;

            raceTitle.changeText(3);
            raceDescription.changeText(3);

            dailyDifficultySlider.value = (float)_matchupManager.resolveDailyDifficult();
            if (dailyDifficultySlider.value == 1)
            {
                _difficultyLabel.text = raceDifficulty.getText(0);
                dailyDifficultyFill.color = new Color32(255, 255, 255, 255);
            }
            else if (dailyDifficultySlider.value == 2)
            {
                _difficultyLabel.text = raceDifficulty.getText(1);
                dailyDifficultyFill.color = new Color32(12, 231, 41, 255);
            }
            else if (dailyDifficultySlider.value == 3)
            {
                _difficultyLabel.text = raceDifficulty.getText(2);
                dailyDifficultyFill.color = new Color32(132, 0, 255, 255);
            }
            else if (dailyDifficultySlider.value == 4)
            {
                _difficultyLabel.text = raceDifficulty.getText(3);
                dailyDifficultyFill.color = new Color32(255, 0, 0, 255);
            }

            // The daily reward follows the player's achievedChapter rather than this page's tier,
            // indexed by consecutive daily races; a chapter outside 1 to 3 shows 0.
            int dailyReward = 0;

            if (_persistentValues.playerData.achievedChapter == 1)
            {
                dailyReward = Singleton<RaceRewards>.Instance.tier1DailyRewards[_persistentValues.playerData.consecutiveDailyRaces];
            }
            else if (_persistentValues.playerData.achievedChapter == 2)
            {
                dailyReward = Singleton<RaceRewards>.Instance.tier2DailyRewards[_persistentValues.playerData.consecutiveDailyRaces];
            }
            else if (_persistentValues.playerData.achievedChapter == 3)
            {
                dailyReward = Singleton<RaceRewards>.Instance.tier3DailyRewards[_persistentValues.playerData.consecutiveDailyRaces];
            }

            _rewardLabel.text = dailyReward.ToString();
        }
        else if (raceType.ToLower().Equals("mission"))
        {
            // Mission mode sets only the race type and banner; the title, description and reward
            // keep their previous values.
            _matchupManager.raceType = MatchupManager.RaceType.MISSION;
            RaceModeBanner.sprite = MissionBanner;
        }

        RaceModeBanner.color = new Color(255, 255, 255, 255);
        // Panels follow MatchupManager.raceType, so a rejected ladder choice keeps the previous
        // mode's panel.
        setPannels(_matchupManager.raceType);
    }

    /// <summary>
    /// Ensures the upgrade check runs only on the first Update of this component's life.
    /// </summary>
    private bool popupChecked;
    private void Update()
    {
        if (!popupChecked)
        {
            popupChecked = true;
            // After three or more races, available upgrades are recalculated and the pop-up
            // appears only if at least one can be bought.
            if (Singleton<AvailableUpgrades>.Instance.racessPlayed >= 3)       
            {
                Singleton<AvailableUpgrades>.Instance.calculateUpgrades();
                if (Singleton<AvailableUpgrades>.Instance.purchasableAmount > 0)
                {
                    Singleton<AvailableUpgrades>.Instance.showPopup();
                }

            }
        }
        // Re-evaluated every frame so the go-race button reflects the current mode, ladder
        // progress and daily cooldown without needing events.
        if (_matchupManager.raceType == MatchupManager.RaceType.TRAIN)
        {
            goRaceButton.enabled = true;
            goRaceImageObject.SetActive(true);
        }
        else if (_matchupManager.raceType == MatchupManager.RaceType.LADDER)
        {
            goRaceImageObject.SetActive(true);
            if (_ladderProgress >= _ladderTotal)
            {
                goRaceButton.enabled = false;
            }
            else
            {
                goRaceButton.enabled = true;
            }
        }
        else if (_matchupManager.raceType == MatchupManager.RaceType.CREW)
        {
            goRaceButton.enabled = true;
            goRaceImageObject.SetActive(true);
        }
        else if (_matchupManager.raceType == MatchupManager.RaceType.DAILY)
        {

            // Daily is allowed while today's count is under the limit or the tutorial daily is
            // still unplayed. It can start when the controller allows it, and otherwise shows an
            // unpadded countdown such as 1:5:9.
            if (_persistentValues.playerData.dailyRacesToday < Singleton<DailyRaceController>.Instance.dailyRaceAmount
                || !Singleton<PersistentValues>.Instance.tutorialData.playedDaily)
            {
                if (Singleton<DailyRaceController>.Instance.canRace()
                    || !Singleton<PersistentValues>.Instance.tutorialData.playedDaily)
                {
                    trainLockedPanel.SetActive(false);
                    goRaceImageObject.SetActive(true);
                    goRaceButton.enabled = true;
                }
                else
                {
                    dailyRaceTimer.text = _dailyController.timeLeft.Hours + ":" + _dailyController.timeLeft.Minutes + ":" + _dailyController.timeLeft.Seconds;
                    trainLockedPanel.SetActive(true);
                    goRaceButton.enabled = false;
                    if (trainLockedPanel.activeInHierarchy)
                    {
                        goRaceImageObject.SetActive(false);
                    }
                }
            }
            else
            {
                // Today's daily quota is used up, so the button is disabled and "come back
                // tomorrow" is shown instead of the timer.
                trainLockedPanel.SetActive(false);
                goRaceButton.enabled = false;
                if (!comeBackTomorrow.activeInHierarchy)
                {
                    comeBackTomorrow.SetActive(true);
                }
            }
        }
        else
        {
            // Mission or no mode: the go-race button stays disabled.
            if (goRaceButton.enabled)
            {
                goRaceButton.enabled = false;
            }
        }
        
    }

    /// <summary>
    /// Records the tier for the crew flow and checks fuel; fuel is not deducted here. A tier 2 crew
    /// race needs 2 fuel and every other race needs 1, so 1 fuel on a tier 2 crew race shows the
    /// no-fuel pop-up.
    /// </summary>
    public void StartRace()
    {
        _persistentValues.selectedCrewTier = tier;

        int fuelCost = 1;
        if (tier == 2 && _matchupManager.raceType == MatchupManager.RaceType.CREW)
        {
            fuelCost = 2;
        }

        if (_persistentValues.playerData.fuelAvailable < fuelCost)
        {
            menuManager.showNoFuelPopup();
            return;
        }
        if(Singleton<PersistentValues>.Instance.tutorialData.isTutorial)
            EventManager.TriggerEvent("RemovePanel");

        // For daily races, the controller is told the race started before the cars are resolved;
        // the race then starts through the non-crew branch below.
        if (_matchupManager.raceType == MatchupManager.RaceType.DAILY)
        {
            _dailyController.dailyStarted();
            _matchupManager.resolveDailyCars(tier);
        }
        if (_matchupManager.raceType == MatchupManager.RaceType.CREW)
        {
            Fabric.EventManager.Instance.PostEvent("DefaultClick");
            // Crew races open the crew battle menu instead of starting a race directly.
            menuManager.ShowMenu(crewBattleMenu);
        }
        else
        {
            Fabric.EventManager.Instance.PostEvent("GoRaceClick");
            // The click sound is posted first and the race begins after the coroutine's delay.
            StartCoroutine(menuManagerShowRace());
        }
        
    }

    /// <summary>
    /// Plays the default click sound only.
    /// </summary>
    public void PlayClick()
    {
        Fabric.EventManager.Instance.PostEvent("DefaultClick"); 
    }

    /// <summary>
    /// Waits one second of scaled game time before asking MenuManager to start the race; if this
    /// object is deactivated during the wait, the coroutine stops and no race starts.
    /// </summary>
    IEnumerator menuManagerShowRace()
    {
        yield return new WaitForSeconds(1f);
        menuManager.StartRace();
    }
}
