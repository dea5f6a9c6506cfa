/*
 * Runs the crew-race screen for one gang tier. On activation it looks up and caches child
 * animators and buttons, reads the tier's defeated-boss and boss-win counters from
 * PersistentValues, and then takes one of two flows. After a race, the race button becomes "NEXT"
 * and leads back to the main menu, and processDefeatedBoss plays the result before the panel and
 * button appear 0.3 s later. Before a race, the button becomes "GO RACE" and starts a race. If
 * fewer than four bosses are beaten, the chain AnimatedOpening, HideBossesAvatars and
 * ProcessBossToChallenge plays out through timed Invoke calls. Otherwise ProcessBossToChallenge
 * runs at once. _menuInitialized makes sure setup runs only once per showing.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AnimatedCrewRaceMenu : Menu
{
    /// <summary>
    /// Used to show the no-fuel popup, spend fuel, load the race scene and return to the main menu.
    /// </summary>
    public MenuManager _manager;

    /// <summary>
    /// Chooses which tier's counters are read (1 to 3), offsets the dialog index and is passed to
    /// MatchupManager. Any other value leaves the counters at whatever an earlier activation set.
    /// </summary>
    public int GangTier = 1;
    private Animator boss1Animator;
    private Animator boss2Animator;
    private Animator boss3Animator;
    private Animator boss4Animator;

    private Animator slot1Animator;
    private Animator slot2Animator;
    private Animator slot3Animator;
    private Animator leaderAnimator;
    private Animator goRaceButtonAnimator;

    private Button goRaceBtn;
    private Button _goBackButton;
    private LanguageComponent _bossDialogBubble;

    /// <summary>
    /// Read as 0 to 5. Values 0 to 3 select the next gang member to face. At 4 the three boss slots
    /// are shown, and after a won race 5 means the fourth member has fallen.
    /// </summary>
    private int _defeatedBosses;
    /// <summary>
    /// Selects the lit slot: 0 lights slot 1, 1 lights slot 2, 2 lights slot 3, and 3 turns all
    /// slots off.
    /// </summary>
    private int _bossWins;

    /// <summary>
    /// Step counter for AnimatedOpening. processBossStatus resets it to 1 before each run.
    /// </summary>
    private int timesChecked = 1;

    private Animator bossTocheck;

    private bool _menuInitialized;
    private PersistentValues _persistentValues;


    /// <summary>
    /// OnMenuActivated may be reached both from here and from the menu system. The flag set
    /// afterwards makes any second call return early.
    /// </summary>
    private void OnEnable()
    {
        if(!_menuInitialized)
        {
            OnMenuActivated();
        }

        _menuInitialized = true;
    }

    private void OnDisable()
    {
        // Cleared on disable and on close, so the next time the menu is shown it runs setup again.
        _menuInitialized = false;
    }

    public override void menuWillClose(Action callback)
    {
        _menuInitialized = false;
        base.menuWillClose(callback);
    }

    /// <summary>
    /// Returns at once if this showing is already set up, so buttons and animations are not
    /// triggered twice.
    /// </summary>
    public override void OnMenuActivated()
    {
        if(_menuInitialized)
        {
            return;
        }

        base.OnMenuActivated();


        // Each reference is looked up by child name only while it is null, so later activations
        // reuse the cached components.
        if (boss1Animator == null)
        {
            boss1Animator = transform.Search("Gang").Search("GangMember1").gameObject.GetComponent<Animator>();
        }
        if (boss2Animator == null)
        {
            boss2Animator = transform.Search("Gang").Search("GangMember2").gameObject.GetComponent<Animator>();
        }
        if (boss3Animator == null)
        {
            boss3Animator = transform.Search("Gang").Search("GangMember3").gameObject.GetComponent<Animator>();
        }
        if (boss4Animator == null)
        {
            boss4Animator = transform.Search("Gang").Search("GangMember4").gameObject.GetComponent<Animator>();
        }

        if (slot1Animator == null)
        {
            slot1Animator = transform.Search("Boss").Search("Slots").Search("BossSlot_1").gameObject.GetComponent<Animator>();
        }
        if (slot2Animator == null)
        {
            slot2Animator = transform.Search("Boss").Search("Slots").Search("BossSlot_2").gameObject.GetComponent<Animator>();
        }
        if (slot3Animator == null)
        {
            slot3Animator = transform.Search("Boss").Search("Slots").Search("BossSlot_3").gameObject.GetComponent<Animator>();
        }

        if (leaderAnimator == null)
        {
            leaderAnimator = transform.Search("Boss").gameObject.GetComponent<Animator>();
        }
        if (goRaceButtonAnimator == null)
        {
            goRaceButtonAnimator = transform.Search("ButtonRace").gameObject.GetComponent<Animator>();
        }

        if (goRaceBtn == null)
        {
            goRaceBtn = transform.Search("ButtonRace").gameObject.GetComponent<Button>();
        }
        if (_goBackButton == null)
        {
            _goBackButton = transform.Search("Go Back Button").gameObject.GetComponent<Button>();
        }
        if (_bossDialogBubble == null)
        {
            _bossDialogBubble = transform.Search("Boss").Search("TextPanel").Search("Text").gameObject.GetComponent<LanguageComponent>();
        }

        if (_persistentValues == null)
        {
            _persistentValues = PersistentValues.Instance;
        }

        //Dependiendo del tier se comprobaran los vencidos y victorias
        if (GangTier == 1)
        {
            // The counters are copied into fields; this screen reads them but never writes them
            // back.
            _defeatedBosses = _persistentValues.playerData.tier1DefeatedBoss;
            _bossWins = _persistentValues.playerData.tier1BossWins;
        }
        else if (GangTier == 2)
        {
            _defeatedBosses = _persistentValues.playerData.tier2DefeatedBoss;
            _bossWins = _persistentValues.playerData.tier2BossWins;
        }
        else if (GangTier == 3)
        {
            _defeatedBosses = _persistentValues.playerData.tier3DefeatedBoss;
            _bossWins = _persistentValues.playerData.tier3BossWins;
        }

        //Si venimos de una carrera procesaremos una serie de animaciones
        if (_persistentValues.comingFromPostRace)
        {
            //Check if new tier unlocked
            //Si los vencidos son 5 y victorias son 3 y el tier es inferior o igual a 2
            if(_defeatedBosses == 5 && _bossWins == 3 && GangTier <= 2)
            {
                 // Only tiers 1 and 2 can raise the flag. For example, tier 2 with 5 defeated and
                 // 3 wins sets unlockedTier; tier 3 never does.
                 _persistentValues.unlockedTier = true;
            }

            // Existing script listeners are removed first so that repeated activations do not
            // stack handlers on the same button.
            goRaceBtn.onClick.RemoveAllListeners();
            goRaceBtn.onClick.AddListener(delegate () { GoBackToMenues(); });
            goRaceBtn.transform.Search("Text").gameObject.GetComponent<Text>().text = "NEXT";

            processDefeatedBoss();
        }
        else
        {
            goRaceBtn.onClick.RemoveAllListeners();
            goRaceBtn.onClick.AddListener(delegate() { StartRace(); });
            goRaceBtn.transform.Search("Text").gameObject.GetComponent<Text>().text = "GO RACE";

            //Si el roster no ha sido vencido
            if (_defeatedBosses < 4)
            {
                // Fewer than four defeated plays the staged opening of the gang. Otherwise the
                // slots are shown directly.
                processBossStatus();
            }
            else
            {
                ProcessBossToChallenge();
            }
        }

    }

    private void StartRace()
    {
        // The tier, the race type and the resolved opponent are stored on MatchupManager before
        // the scene loads. The opponent index is defeated plus wins, so 5 defeated and 1 win gives
        // 6.
        MatchupManager.Instance.selectedTier = GangTier;

        //Crew Race want more info for selecting the boss
        MatchupManager.Instance.raceType = MatchupManager.RaceType.CREW;
        MatchupManager.Instance.resolveCrewOpponent(GangTier,_defeatedBosses+_bossWins);

        _persistentValues.selectedCrewTier = this.GangTier;

        // Tier 1 needs at least 1 fuel and higher tiers need at least 2. The scene loads only
        // after fuel is spent; otherwise only the popup appears.
        if (GangTier == 1)
        {
            if (_persistentValues.playerData.fuelAvailable < 1)
            {
                _manager.showNoFuelPopup();
            }
            else
            {
                _manager._fuelContainer.spendFuel(null, 1);

                _manager.LoadIngame();
            }
        }
        else
        {
            if (_persistentValues.playerData.fuelAvailable < 2)
            {
                _manager.showNoFuelPopup();
            }
            else
            {
                _manager._fuelContainer.spendFuel(null, 0);
                _manager._fuelContainer.spendFuel(null, 2);

                _manager.LoadIngame();
            }
        }
    }

    /// <summary>
    /// Clearing comingFromPostRace makes the next activation take the pre-race flow.
    /// </summary>
    private void GoBackToMenues()
    {
        //Animacion de cerrar bosses
        boss1Animator.SetTrigger("Close");
        boss2Animator.SetTrigger("Close");
        boss3Animator.SetTrigger("Close");
        boss4Animator.SetTrigger("Close");

        _persistentValues.comingFromPostRace = false;
        _manager.GoToMainMenu();
    }

    /// <summary>
    /// After a loss, the member still to beat is shown, as in ProcessBossToChallenge, or the slots
    /// from 4 defeated upward. After a win the counter has already moved on, so the member at that
    /// count plays "Defeat" (1 means member 1). The slots appear only at 5.
    /// </summary>
    private void processDefeatedBoss()
    {
        //If we loosed against a crew boss entonces tenemos que ir mostrando secuencialmente uno a uno
        if (_persistentValues.loosedAgainstCrewBoss)
        {
            if (_defeatedBosses < 4)
            {
                if (_defeatedBosses == 0)
                {
                    boss1Animator.SetTrigger("Open");
                }
                else if (_defeatedBosses == 1)
                {
                    boss2Animator.SetTrigger("OpenAlone");
                }
                else if (_defeatedBosses == 2)
                {
                    boss3Animator.SetTrigger("OpenAlone");
                }
                else if (_defeatedBosses == 3)
                {
                    boss4Animator.SetTrigger("OpenAlone");
                }
            }
            else
            {
                slot1Animator.SetTrigger("Showed");
                slot2Animator.SetTrigger("Showed");
                slot3Animator.SetTrigger("Showed");

                // For example, 2 wins turns slots 1 and 2 off and slot 3 on.
                if (_bossWins == 0)
                {
                    slot1Animator.SetTrigger("SetOn");
                }
                else if (_bossWins == 1)
                {
                    slot1Animator.SetTrigger("SetOff");
                    slot2Animator.SetTrigger("SetOn");
                }
                else if (_bossWins == 2)
                {
                    slot1Animator.SetTrigger("SetOff");
                    slot2Animator.SetTrigger("SetOff");
                    slot3Animator.SetTrigger("SetOn");
                }
                else if(_bossWins == 3)
                {
                    slot1Animator.SetTrigger("SetOff");
                    slot2Animator.SetTrigger("SetOff");
                    slot3Animator.SetTrigger("SetOff");
                }

            }
        }
        else
        {
            if (_defeatedBosses <= 4)
            {
                if (_defeatedBosses == 1)
                {
                    boss1Animator.SetTrigger("Defeat");
                }
                else if (_defeatedBosses == 2)
                {
                    boss2Animator.SetTrigger("Defeat");
                }
                else if (_defeatedBosses == 3)
                {
                    boss3Animator.SetTrigger("Defeat");
                }
                else if (_defeatedBosses == 4)
                {
                    boss4Animator.SetTrigger("Defeat");
                }
            }
            else
            {
                slot1Animator.SetTrigger("Showed");
                slot2Animator.SetTrigger("Showed");
                slot3Animator.SetTrigger("Showed");

                if (_bossWins == 0)
                {
                    slot1Animator.SetTrigger("SetOn");
                }
                else if (_bossWins == 1)
                {
                    slot1Animator.SetTrigger("SetOff");
                    slot2Animator.SetTrigger("SetOn");
                }
                else if (_bossWins == 2)
                {
                    slot1Animator.SetTrigger("SetOff");
                    slot2Animator.SetTrigger("SetOff");
                    slot3Animator.SetTrigger("SetOn");
                }
                else if (_bossWins == 3)
                {
                    slot1Animator.SetTrigger("SetOff");
                    slot2Animator.SetTrigger("SetOff");
                    slot3Animator.SetTrigger("SetOff");
                }

            }
        }

        // Invoke finds the method by its name string, so renaming showPanelAndButton would
        // silently stop the panel from appearing.
        Invoke("showPanelAndButton", 0.3f);

    }

    private void processBossStatus()
    {
        //Hacer todas las animaciones de bienvenida
        timesChecked = 1;
        // The first call comes after 0.35 s, and later calls come every 0.35 s until
        // AnimatedOpening cancels itself.
        InvokeRepeating("AnimatedOpening", 0.35f, 0.35f);
    }

    //Sacar las animaciones de bienvenida
    private void AnimatedOpening()
    {
        if (timesChecked == 1)
        {
            bossTocheck = boss1Animator;

        }
        else if (timesChecked == 2)
        {
            bossTocheck = boss2Animator;
        }
        else if (timesChecked == 3)
        {
            bossTocheck = boss3Animator;
        }
        else if (timesChecked == 4)
        {
            bossTocheck = boss4Animator;
        }
        else
        {
            bossTocheck = leaderAnimator;
        }


        // Steps 1 to 4 open one gang member each. A member whose position is at or below the
        // defeated count opens as defeated. With 2 defeated, members 1 and 2 play "OpenDefeated"
        // and members 3 and 4 play "Open".
        if (timesChecked < 5)
        {
            if (timesChecked <= _defeatedBosses)
            {
                //animar la opening derrotado
                bossTocheck.SetTrigger("OpenDefeated");
            }
            else
            {
                //Animar la opening normal
                bossTocheck.SetTrigger("Open");
            }
        }

        timesChecked++;

        // The fifth call raises the counter to 6 and stops the repeat. Timeline: openings at 0.35,
        // 0.7, 1.05 and 1.4 s, the stop at 1.75 s, the hide at 2.75 s and the challenge at 3.75 s.
        if (timesChecked > 5)
        {
            CancelInvoke("AnimatedOpening");

            Invoke("HideBossesAvatars", 1.0f);
        }
    }

    /// <summary>
    /// Que boss vamos a desafiar o si es el llifer vs boss activo, y mostrar panel y boton
    /// </summary>
    private void ProcessBossToChallenge()
    {
        /**
         * Comprobar a que boss vamos a desafiar
         * 1.- En caso de el boss 5 mirar que estan todos vencidos y mirar las victorias
         * */

        if (_defeatedBosses == 0)
        {
            boss1Animator.SetTrigger("Open");
        }
        else if (_defeatedBosses == 1)
        {
            boss2Animator.SetTrigger("OpenAlone");
        }
        else if (_defeatedBosses == 2)
        {
            boss3Animator.SetTrigger("OpenAlone");
        }
        else if (_defeatedBosses == 3)
        {
            boss4Animator.SetTrigger("OpenAlone");
        }

        // At 4 or more defeated, no member avatar opens and only the slots show the boss-win
        // progress.
        if (_defeatedBosses >= 4)
        {
            slot1Animator.SetTrigger("Showed");
            slot2Animator.SetTrigger("Showed");
            slot3Animator.SetTrigger("Showed");

            if (_bossWins == 0)
            {
                slot1Animator.SetTrigger("SetOn");
            }
            else if (_bossWins == 1)
            {
                slot1Animator.SetTrigger("SetOff");
                slot2Animator.SetTrigger("SetOn");
            }
            else if (_bossWins == 2)
            {
                slot1Animator.SetTrigger("SetOff");
                slot2Animator.SetTrigger("SetOff");
                slot3Animator.SetTrigger("SetOn");
            }
            else if (_bossWins == 3)
            {
                slot1Animator.SetTrigger("SetOff");
                slot2Animator.SetTrigger("SetOff");
                slot3Animator.SetTrigger("SetOff");
            }
        }

        // Called directly here, unlike the delayed call used after a race.
        showPanelAndButton();
    }

    //Mostrar el texto y el boton de go race
    private void showPanelAndButton()
    {
        // The dialog text is set before the leader and the button animate, so the bubble opens
        // already holding the right line.
        SetBossDialog();
        

        //Boss point out to panel
        leaderAnimator.SetTrigger("OpenPanel");

        //Boss point out to button
        goRaceButtonAnimator.SetTrigger("Open");
    }

    private void HideBossesAvatars()
    {
        //Hide boss avatars
        boss1Animator.SetTrigger("Close");
        boss2Animator.SetTrigger("Close");
        boss3Animator.SetTrigger("Close");
        boss4Animator.SetTrigger("Close");

        // The one-second delay lets the close animations play before the challenge view opens.
        Invoke("ProcessBossToChallenge", 1.0f);
    }

    private void SetBossDialog()
    {
        bool isComingFromPost = _persistentValues.comingFromPostRace;
        // Stays -1 when no case applies, for example a won race with a defeated count above 5.
        int dialogIndex = -1;

        //Dialog Constants
        int BOSS4_DIALOG_VEL = 0;
        int BOSS_DIALOG_DRAG = 50;

        if(isComingFromPost)
        {
            
            if(_persistentValues.loosedAgainstCrewBoss)
            {
                int ANIMATED_DIALOG_VEL = 100;
                
                // Random.Range with int bounds excludes the upper bound, so this adds 0 or 1. Tier
                // 2 gives 102 or 103.
                dialogIndex = ANIMATED_DIALOG_VEL + ((GangTier - 1) * 2);
                dialogIndex += UnityEngine.Random.Range(0, 2);
            }
            else
            {
                if(_defeatedBosses <= 4)
                {
                    // Uses the count after the win minus one. Tier 1 with 3 defeated gives 52.
                    dialogIndex = BOSS_DIALOG_DRAG + ((GangTier - 1) * 10) + (_defeatedBosses - 1);
                }

                if(_defeatedBosses == 5)
                {
                    // Tier 3 with 2 wins gives 21.
                    dialogIndex = BOSS4_DIALOG_VEL + ((GangTier - 1) * 10) + (_bossWins - 1);
                }
            }
        }
        else
        {
            if(_defeatedBosses < 4)
            {
                //50-53
                //60-63
                dialogIndex = BOSS_DIALOG_DRAG + ((GangTier - 1) * 10) + _defeatedBosses;
            }

            if(_defeatedBosses == 4)
            {
                //0-3
                //10-13
                //20-23
                dialogIndex = BOSS4_DIALOG_VEL + ((GangTier - 1) * 10);
            }

            if(_defeatedBosses == 5)
            {
                //0+
                //10+
                //20+
                dialogIndex = BOSS4_DIALOG_VEL + ((GangTier - 1) * 10) + _bossWins;
            }

            // Shifts every pre-race index by 5. Tier 1 with 4 defeated ends at 5, and tier 1 with
            // 5 defeated and 3 wins ends at 8.
            dialogIndex += 5;
        }

        // The computed index is handed to the LanguageComponent to pick the bubble's text.
        _bossDialogBubble.changeText(dialogIndex);
    }
}
