/*
 * Drives a car dealer showroom menu, from browsing cars through buying, importing and handing the
 * car to the garage. Awake builds arrays of car ids and display names from PersistentValues,
 * grouped by tier and by mark. listByTier or listByMark then passes one group to generateMenu,
 * which rebuilds the snap-scroll buttons and fills _activeCars. A button press calls loadCar, and
 * ShowRoomPreview calls back showPanels and configureColor once the model is loaded. The buy
 * methods, MakeCarPurchased, confirmImport and DriveCar share _showingCar, _premiumPurchased and
 * _carColor, and the purchase ends by spawning the car in the garage and returning to the main
 * menu.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using System;

public class CarDealerShoowRoom : Menu
{
    /// <summary>
    /// Confirmation popup that buyCarWithPremium opens when the player has enough premium gold.
    /// </summary>
    public ConfirmPurchase premiumPurchasePopup;
    /// <summary>
    /// Confirmation popup that buyCarWithNormal opens when the player has enough standard gold.
    /// </summary>
    public ConfirmPurchase standarPurchasePopup;
    /// <summary>
    /// Rewritten once a second by updateImportTimer while an import is pending.
    /// </summary>
    public Text importingTimeLabel;
    public ImportedPopup importCarPopup;
    public statsPanelController statsPanel;
    public Text normalPriceField;
    public Text premiumPriceField;
    public Text carScoreLabel;
    /// <summary>
    /// Activated before importCarPopup.showPopup is called in each import flow.
    /// </summary>
    public GameObject carImportPopUp;

    /// <summary>
    /// Found lazily on the "Panels" child in OnMenuActivated; its "IsOpen" bool opens the side
    /// panels in showPanels and closes them in hidePanels.
    /// </summary>
    private Animator _panelsAnimator;
    /// <summary>
    /// Disabled together with the car buttons while a car model loads, so the player cannot switch
    /// cars mid-load.
    /// </summary>
    public ScrollRect _scrollRect;

	/// <summary>
	/// Found by name under "Panels" the first time OnMenuActivated runs; deactivatePanels and
	/// processPanels dereference them, so activation must come first.
	/// </summary>
	private GameObject mainContainerPanel,
					   carStatsPanel,
					   importingCarPanel,
					   buyWithHardPanel,
					   buyWithSoftPanel,
					   buyBothPanel,
					   drivePanel,
					   paintsPanel;
	
	[SerializeField]
	private GameObject CarDealerObject;
	[SerializeField]
	private MenuManager manager;
    [SerializeField]
    private HorizontalScrollSnap snap;

    /// <summary>
    /// Holds one spawned button per active car; generateMenu widens it by 216 per car and every
    /// close path shrinks it back to one slot.
    /// </summary>
    [SerializeField]
    private RectTransform buttonsContainer;
    [SerializeField]
    private GameObject carButtonPrefab;
	[SerializeField]
	private ShowRoomPreview _showRoom;
    /// <summary>
    /// configureColor focuses this on the colors index plus one, so paint snap positions are offset
    /// by one from the colors array.
    /// </summary>
    public HorizontalScrollSnap paintSnaps;

    /// <summary>
    /// Entry m holds the CarName ids whose BaseStats.Mark equals m, filled by PopulateLists.
    /// </summary>
    private List<string[]> carsByMark = new List<string[]>();
    /// <summary>
    /// Entries 0, 1 and 2 hold the CarName ids of tiers 1, 2 and 3.
    /// </summary>
    private List<string[]> carsByTier = new List<string[]>();
    /// <summary>
    /// Indexed by the same position as carsByMark; listByTier and listByMark turn a mark position
    /// into the label shown on a button.
    /// </summary>
    private string[] markNames = { "Mark1", "Mark2", "Mark3", "Mark4", "Mark5" };

    /// <summary>
    /// Ids behind the buttons currently shown; button i loads _activeCars[i] in loadCar, and
    /// activateGarageMode loads entry 0.
    /// </summary>
    private string[] _activeCars;

    /// <summary>
    /// Same layout as carsByMark but holding CarLargeName values; generateMenu pairs entry i here
    /// with entry i of the id list, so both must line up.
    /// </summary>
    private List<string[]> carsNamesByMark = new List<string[]>();
    private List<string[]> carsNamesByTier = new List<string[]>();

    /// <summary>
    /// Car currently on the platform; every panel, purchase, timer and drive method reads it.
    /// </summary>
    private ScriptableCar _showingCar;
    /// <summary>
    /// Set only at the end of generateMenu, so OnMenuActivated loads a car only after a list has
    /// been built.
    /// </summary>
    private bool readyToInitialize;
    private Color _carColor = ConstantValues.CAR_COLOR_LIST[ConstantValues.NULL_COLOR_NUMBER];

    /// <summary>
    /// Comma-separated "r,g,b" strings; configureColor picks one at random and setCarColor parses
    /// it.
    /// </summary>
    private string[] colors =
    {
        "0,1,150",
        "0,3,25",
        "0,130,1",
        "200,84,0",
        "255,162,0",
        "155,0,0",
        "155,155,155",
    };

    /// <summary>
    /// Copies each tier's CarName values into carsByTier while recording each car's mark, then
    /// makes one pass per mark value to append the matching ids. Example: A mark 0, B mark 1, C
    /// mark 0 gives carsByMark[0] = {A, C} and carsByMark[1] = {B}. A mark value at or above
    /// MARKS_QUANTITY is left out of carsByMark.
    /// </summary>
    private void PopulateLists()
    {            
        PersistentValues instance = Singleton<PersistentValues>.Instance;
        Dictionary<string, int> carMarkRefDict = new Dictionary<string, int>();

        string[] tier1Cars = new string[instance.Tier1Cars.Count];
        string[] tier2Cars = new string[instance.Tier2Cars.Count];
        string[] tier3Cars = new string[instance.Tier3Cars.Count];

        carsByTier.Clear();

        for (int i = 0; i < instance.Tier1Cars.Count; i++)
        {
            tier1Cars[i] = instance.Tier1Cars[i].CarName;
            // Keyed by CarName, so two cars sharing a name keep only the last one's mark and
            // appear once in the mark lists.
            carMarkRefDict[tier1Cars[i]] = instance.Tier1Cars[i].BaseStats.Mark;
        }
        carsByTier.Add(tier1Cars);

        for (int i = 0; i < instance.Tier2Cars.Count; i++)
        {
            tier2Cars[i] = instance.Tier2Cars[i].CarName;
            carMarkRefDict[tier2Cars[i]] = instance.Tier2Cars[i].BaseStats.Mark;
        }
        carsByTier.Add(tier2Cars);

        for (int i = 0; i < instance.Tier3Cars.Count; i++)
        {
            tier3Cars[i] = instance.Tier3Cars[i].CarName;
            carMarkRefDict[tier3Cars[i]] = instance.Tier3Cars[i].BaseStats.Mark;
        }
        carsByTier.Add(tier3Cars);

        //Armando lista de marcas
        for (int currMark = 0; currMark < ConstantValues.MARKS_QUANTITY; currMark++)
        {
            foreach (KeyValuePair<string, int> item in carMarkRefDict)
            {
                if (item.Value == currMark)
                {
                    // A slot is added the first time a mark has a car; this keeps list positions
                    // equal to mark values only while every mark from 0 upward has at least one
                    // car.
                    if (carsByMark.Count == currMark)
                    {
                        carsByMark.Add(new string[0]);
                    }
                    string[] currArray = carsByMark[currMark];
                    Array.Resize(ref currArray, currArray.Length + 1);
                    currArray[currArray.Length - 1] = item.Key;
                    // Array.Resize hands back a new array through the local ref, so it has to be
                    // stored back into the list or the added name would be lost.
                    carsByMark[currMark] = currArray;
                }
            }
        }
    }

    /// <summary>
    /// Mirrors PopulateLists with CarLargeName instead of CarName, filling the parallel
    /// display-name lists; it is called once from Awake and does not clear those lists first.
    /// </summary>
    private void PopulateNamesLists()
    {
        PersistentValues instance = Singleton<PersistentValues>.Instance;
        Dictionary<string, int> carMarkRefDict = new Dictionary<string, int>();

        string[] tier1Cars = new string[instance.Tier1Cars.Count];
        string[] tier2Cars = new string[instance.Tier2Cars.Count];
        string[] tier3Cars = new string[instance.Tier3Cars.Count];
        
        for (int i = 0; i < instance.Tier1Cars.Count; i++)
        {
            tier1Cars[i] = instance.Tier1Cars[i].BaseStats.CarLargeName;
            // Keyed by the large name, so cars sharing a large name collapse into one entry in
            // carsNamesByMark.
            carMarkRefDict[tier1Cars[i]] = instance.Tier1Cars[i].BaseStats.Mark;
        }
        carsNamesByTier.Add(tier1Cars);

        Array.Resize(ref tier2Cars, instance.Tier2Cars.Count);
        for (int i = 0; i < instance.Tier2Cars.Count; i++)
        {
            tier2Cars[i] = instance.Tier2Cars[i].BaseStats.CarLargeName;
            carMarkRefDict[tier2Cars[i]] = instance.Tier2Cars[i].BaseStats.Mark;
        }
        carsNamesByTier.Add(tier2Cars);
        
        Array.Resize(ref tier3Cars, instance.Tier3Cars.Count);
        for (int i = 0; i < instance.Tier3Cars.Count; i++)
        {
            tier3Cars[i] = instance.Tier3Cars[i].BaseStats.CarLargeName;
            carMarkRefDict[tier3Cars[i]] = instance.Tier3Cars[i].BaseStats.Mark;
        }
        carsNamesByTier.Add(tier3Cars);

        //Armando lista de marcas
        for (int currMark = 0; currMark < ConstantValues.MARKS_QUANTITY; currMark++)
        {
            foreach (KeyValuePair<string, int> item in carMarkRefDict)
            {
                if (item.Value == currMark)
                {
                    if (carsNamesByMark.Count == currMark)
                    {
                        carsNamesByMark.Add(new string[0]);
                    }
                    string[] currArray = carsNamesByMark[currMark];
                    Array.Resize(ref currArray, currArray.Length + 1);
                    currArray[currArray.Length - 1] = item.Key;
                    carsNamesByMark[currMark] = currArray;
                }
            }
        }
    }

	/// <summary>
	/// Used as the cancel callback for both confirmation popups.
	/// </summary>
	private void doNothing(){}

    /// <summary>
    /// The lookup lists are built before base.Awake, so they exist before any listByTier or
    /// listByMark call.
    /// </summary>
    private void Awake()
    { 
        PopulateLists();
        PopulateNamesLists();
        
        base.Awake();        
    }

    private ModalWindow modalWindow;
    private UnityEngine.Events.UnityAction purchaseCarAction;
    private UnityEngine.Events.UnityAction cancelPurchaseAction;

    // Use this for initialization
    void Start() {
        modalWindow = ModalWindow.Instance();
        this.purchaseCarAction = new UnityEngine.Events.UnityAction(this.MakeCarPurchased);
        this.cancelPurchaseAction = new UnityEngine.Events.UnityAction(this.doNothing);
    }

	/// <summary>
	/// Each activation marks the environment as CARDEALER, looks up panel references on first use
	/// and stores the current local position of elements. It then hides the panels at once and
	/// loads the first car if a list already exists. Finally it locks the menus, which showPanels
	/// unlocks once loading ends.
	/// </summary>
	public override void OnMenuActivated () {
		Singleton<PersistentValues>.Instance.currentEnviroment = PersistentValues.CurrentEnviroment.CARDEALER;
		base.OnMenuActivated ();
		if (mainContainerPanel == null) {
			mainContainerPanel = transform.Search("Panels").gameObject;
		}

		this.elementsOriginalPosition = elements.transform.localPosition;

		if (_panelsAnimator == null)
        {
            _panelsAnimator = transform.Search("Panels").gameObject.GetComponent<Animator>();
		}

		if (carStatsPanel == null) {
			carStatsPanel = mainContainerPanel.transform.Search("Car Stats Panel").gameObject;
		}

		if (importingCarPanel == null) {
			importingCarPanel = mainContainerPanel.transform.Search("Importing Car Panel").gameObject;
		}

		if (buyWithHardPanel == null) {
			buyWithHardPanel = mainContainerPanel.transform.Search("Buy Only Premium Panel").gameObject;
		}

		if (buyWithSoftPanel == null) {
			buyWithSoftPanel = mainContainerPanel.transform.Search("Buy Only Normal Panel").gameObject;
		}

		if (buyBothPanel == null) {
			buyBothPanel = mainContainerPanel.transform.Search("BuyBoth Car Panel").gameObject;
		}

		if (drivePanel == null) {
			drivePanel = mainContainerPanel.transform.Search("Drive Car Panel").gameObject;
		}

		if (paintsPanel == null) {
			paintsPanel = mainContainerPanel.transform.Search("Paints Menu").gameObject;
		}

		if (listener == null) {
			listener = transform.Search("Elements").gameObject.GetComponent<SnapListener>();
		}

		// Equivalent to "not in tutorial, or tutorial car already bought"; the spawner stays on
		// only during the tutorial before the first car is bought.
		if (!Singleton<PersistentValues>.Instance.tutorialData.isTutorial ||
			(Singleton<PersistentValues>.Instance.tutorialData.isTutorial &&
			 Singleton<PersistentValues>.Instance.tutorialData.boughtCar)) {
			manager.spawnerActive (false);
		}

        // Turns the panels off immediately, unlike hidePanels, which waits for the close
        // animation.
        deactivatePanels();

        if (readyToInitialize)
        {
            activateGarageMode();
        }
        // Runs after activateGarageMode starts loading; the load callback showPanels re-enables
        // the scroll and buttons.
        deactivateMenues();
	}

    /// <summary>
    /// Tier is 1-based. For each car in the tier, every mark array is scanned and the mark label is
    /// added on a match, with j counting arrays. This makes marksList run parallel to the tier's
    /// ids. Example: tier car C found in carsByMark[0] adds "Mark1" at C's position.
    /// </summary>
    public void listByTier(int tier) {
                        
        // Lista provisoria armar de acuerdo a la tier
        List<string> marksList = new List<string>();

        for (int i = 0; i < carsByTier[tier - 1].Length; i++)
        {
            int j = 0;
            foreach(string[] subArray in carsByMark){
                for(int k = 0; k < subArray.Length ; k++){
                    if(subArray[k] == carsByTier[tier - 1][i]){                        
                        marksList.Add(markNames[j]);
                    }
                }
                j++;
            }
        }
        this.generateMenu(carsByTier[tier - 1], marksList.ToArray(), carsNamesByTier[tier - 1]);
    }

    /// <summary>
    /// Mark is 1-based; passing a single label makes generateMenu give that label to every button.
    /// </summary>
    public void listByMark(int mark) {
        List<string> MarksList = new List<string>();
        MarksList.Add(markNames[mark - 1]);

        this.generateMenu(carsByMark[mark - 1], MarksList.ToArray(), carsNamesByMark[mark - 1]);
    }

    /// <summary>
    /// Replaces _activeCars and the listener's button list, destroys the old buttons and builds one
    /// per car, wiring each to loadCar with its index. It then resizes the snap and container;
    /// example: 5 cars give a width of 216 × 5 = 1080 and x reset to -65.
    /// </summary>
    private void generateMenu(string[] carsList, string[] marksList, string[] carNamesList) {
        _activeCars = carsList;
        Debug.Log("Entered generate Menu " + _activeCars.Length);
        // Refetched each time so ButtonsList refers to the live listener before it is cleared and
        // refilled.
        this.listener = transform.Search("Elements").gameObject.GetComponent<SnapListener>();
        this.listener.ButtonsList.Clear();
        
        foreach (Transform button in buttonsContainer) {
            Destroy(button.gameObject);
        }

        for (int i = 0; i < carsList.Length; i++) {
            GameObject button = Instantiate(carButtonPrefab) as GameObject;
            button.transform.parent = buttonsContainer.transform;
            button.transform.localScale = new Vector3(1, 1, 1);

            ShowRoomButton buttonAux = button.GetComponent<ShowRoomButton>();
            if (buttonAux != null) {
                // A one-entry marksList comes from listByMark; a tier with exactly one car also
                // lands here, which gives the same label either way.
                if (marksList.Length == 1) {
                    Debug.Log("mark length = 1");
                    buttonAux.Initialize(snap, marksList[0], carsList[i], i, loadCar, carNamesList[i]);
                } else {
                    buttonAux.Initialize(snap, marksList[i], carsList[i], i, loadCar, carNamesList[i]);
                }
            }

            // The inner "Button" child is what deactivateMenues and reactivateMenues toggle.
            Button buttonTemp = button.transform.Search("Button").GetComponent<Button>();
            this.listener.ButtonsList.Add(buttonTemp);
        }

        // Screens has to equal the number of buttons before ReInit so snapping stops on each car.
        this.snap.Screens = carsList.Length;
        this.snap.ReInit();

        buttonsContainer.transform.localPosition = new Vector3(-65, buttonsContainer.transform.localPosition.y, buttonsContainer.transform.localPosition.z);
        buttonsContainer.sizeDelta = new Vector2(216 * carsList.Length, buttonsContainer.sizeDelta.y);

        if (this.elements == null) {
            this.elements = transform.Search("Elements") as RectTransform;
        }

        readyToInitialize = true;
    }

    private ImportManager.ImportedCar importingCar;

    public RectTransform elements;
    private Vector3 elementsOriginalPosition;

    /// <summary>
    /// Locks the menus, reactivates the platform and finds the car by id in tier 1, then 2, then 3.
    /// Panels close while ShowRoomPreview loads the model, which then calls showPanels and
    /// configureColor.
    /// </summary>
    public void loadCar(int index) {
        deactivateMenues();
        _showRoom.reactivatePlatform();
        _showingCar = Singleton<PersistentValues>.Instance.Tier1Cars.Find(x => x.CarName == _activeCars[index]);

        if (_showingCar == null){
            _showingCar = Singleton<PersistentValues>.Instance.Tier2Cars.Find(x => x.CarName == _activeCars[index]);
        }

        if (_showingCar == null) {
          _showingCar = Singleton<PersistentValues>.Instance.Tier3Cars.Find(x => x.CarName == _activeCars[index]);  
        }

        hidePanels();
        _showRoom.loadCar(_activeCars[index], showPanels, configureColor);
        _showRoom.changeMark(_showingCar.BaseStats.Mark);
    }

    /// <summary>
    /// Shows the dealer object and loads the first active car with the same tier lookup order as
    /// loadCar. Tier loading is forced first when the tier 1 list is still empty.
    /// </summary>
    private void activateGarageMode()
    {
        CarDealerObject.SetActive(true);

        if (Singleton<PersistentValues>.Instance.Tier1Cars.Count == 0)
        {
            Debug.Log("Forcing Tier Loading");
            Singleton<PersistentValues>.Instance.ForceTierLoading();
        }

        _showingCar = Singleton<PersistentValues>.Instance.Tier1Cars.Find(x => x.CarName == _activeCars[0]);
        Debug.Log("Activate Garage Mode, _showingCar = " + _showingCar + " | Tier1Cars: " + Singleton<PersistentValues>.Instance.Tier1Cars + " | _activeCars[0]: " + _activeCars[0]);

		if (_showingCar == null){
			_showingCar = Singleton<PersistentValues>.Instance.Tier2Cars.Find(x => x.CarName == _activeCars[0]);
		}

		if (_showingCar == null) {
			_showingCar = Singleton<PersistentValues>.Instance.Tier3Cars.Find(x => x.CarName == _activeCars[0]);  
		}

        hidePanels();
        _showRoom.loadCar(_activeCars[0], showPanels, configureColor);
        _showRoom.changeMark(_showingCar.BaseStats.Mark);
    }

    private void configureColor(){
        // Random.Range with int arguments excludes the upper bound, so index runs
        // 0..colors.Length-1 and any entry of colors can be picked; with 7 entries index is 0..6.
        int index = UnityEngine.Random.Range(0, colors.Length);
        // The paint selector is one position ahead of colors: colors index 0 focuses paint snap 1.
        paintSnaps.focusOnIndex(index + 1);
        setCarColor(colors[index]);
    }

    /// <summary>
    /// Hands control back to the garage: spawner on, dealer hidden and environment set to GARAGE.
    /// </summary>
    private void deactivateGarageMode()
    {
		manager.spawnerActive (true);
        CarDealerObject.SetActive(false);
        hidePanels();
        Singleton<PersistentValues>.Instance.currentEnviroment = PersistentValues.CurrentEnviroment.GARAGE;
    }

    /// <summary>
    /// Locks scroll and every registered car button; reactivateMenues undoes exactly this.
    /// </summary>
    private void deactivateMenues() {
        this._scrollRect.enabled = false;
        foreach(Button button in listener.ButtonsList){
            button.interactable = false;
        }
    }

    private void reactivateMenues() {
        this._scrollRect.enabled = true;
        foreach(Button button in listener.ButtonsList){
            button.interactable = true;
        }
    }

    /// <summary>
    /// Callback from ShowRoomPreview.loadCar once the model is ready. During the tutorial before
    /// the first purchase only the price panels are considered, with no ownership or import checks.
    /// </summary>
    public void showPanels()
    {
        reactivateMenues();
        
        this.paintsPanel.SetActive(true);
        this.carStatsPanel.SetActive(true);
        this._panelsAnimator.SetBool("IsOpen", true);

        if(_showingCar != null){
			if(!Singleton<PersistentValues>.Instance.tutorialData.boughtCar && Singleton<PersistentValues>.Instance.tutorialData.isTutorial)
			{
				TutorialProcessPanels();
			}else{
				processPanels();	
			}

        } 
    }

    /// <summary>
    /// Owned cars get the drive panel. Cars found in playerData.importingCars get the importing
    /// panel and a timer, and any other car gets a price panel chosen by its costs. Example:
    /// NormalCost 500 and PremiumCost 0 show the standard-only panel; both zero show no buy panel.
    /// </summary>
    private void processPanels()
    {
        bool isCarImporting = false;

        // Ownership is matched by CarName, while the import check below matches the asset name
        // against completeName.
        ScriptableCar shownCarFromPersistence = Singleton<PersistentValues>.Instance.userAvailableCars.Find(a => a.CarName == _showingCar.CarName);

        if (shownCarFromPersistence == null)
        {
            for (int i = 0; i < Singleton<PersistentValues>.Instance.playerData.importingCars.Count; i++)
            {
                if (Singleton<PersistentValues>.Instance.playerData.importingCars[i].completeName.ToString() == _showingCar.name.ToString())
                {
                    isCarImporting = true;
                    break;
                }
            }

            if (isCarImporting == true)
            {
                this.importingCarPanel.SetActive(true);
                // updateImportTimer first runs after 1 second and then every second until it
                // cancels itself on delivery.
                this.InvokeRepeating("updateImportTimer", 1, 1);
            }
            else
            {
                if (_showingCar.NormalCost > 0 && _showingCar.PremiumCost > 0)
                {

                    this.buyBothPanel.transform.Search("Normal Price").gameObject.transform.Search("Text").gameObject.GetComponent<Text>().text = _showingCar.NormalCost.ToString();
                    this.buyBothPanel.transform.Search("Premium Price").gameObject.transform.Search("Text").gameObject.GetComponent<Text>().text = _showingCar.PremiumCost.ToString();
                    
                    this.buyBothPanel.SetActive(true);

                }
                else if (_showingCar.NormalCost > 0 && _showingCar.PremiumCost == 0)
                {

                    this.buyWithSoftPanel.transform.Search("Normal Price").gameObject.transform.Search("Text").gameObject.GetComponent<Text>().text = _showingCar.NormalCost.ToString();
                    
                    this.buyWithSoftPanel.SetActive(true);
                }
                else if (_showingCar.NormalCost == 0 && _showingCar.PremiumCost > 0)
                {

                    this.buyWithHardPanel.transform.Search("Premium Price").gameObject.transform.Search("Text").gameObject.GetComponent<Text>().text = _showingCar.PremiumCost.ToString();                    
                    this.buyWithHardPanel.SetActive(true);
                }

                // Keeps the drive option hidden while buy options are shown for an unowned car.
                if (this.drivePanel.activeInHierarchy)
                {
                    this.drivePanel.SetActive(false);
                }
            }
        }
        else
        {
            this.drivePanel.SetActive(true);
        }
        
        
        fillCarValues();
    }

    /// <summary>
    /// Same price-panel choice as processPanels for the tutorial's first purchase, leaving the
    /// drive and importing panels alone.
    /// </summary>
    private void TutorialProcessPanels()
    {
        if (_showingCar.NormalCost > 0 && _showingCar.PremiumCost > 0)
        {

            this.buyBothPanel.transform.Search("Normal Price").gameObject.transform.Search("Text").gameObject.GetComponent<Text>().text = _showingCar.NormalCost.ToString();
            this.buyBothPanel.transform.Search("Premium Price").gameObject.transform.Search("Text").gameObject.GetComponent<Text>().text = _showingCar.PremiumCost.ToString();
                    
            this.buyBothPanel.SetActive(true);

        }
        else if (_showingCar.NormalCost > 0 && _showingCar.PremiumCost == 0)
        {

            this.buyWithSoftPanel.transform.Search("Normal Price").gameObject.transform.Search("Text").gameObject.GetComponent<Text>().text = _showingCar.NormalCost.ToString();
                    
            this.buyWithSoftPanel.SetActive(true);
        }
        else if (_showingCar.NormalCost == 0 && _showingCar.PremiumCost > 0)
        {

            this.buyWithHardPanel.transform.Search("Premium Price").gameObject.transform.Search("Text").gameObject.GetComponent<Text>().text = _showingCar.PremiumCost.ToString();                    
            this.buyWithHardPanel.SetActive(true);
        }

        fillCarValues();
    }

    /// <summary>
    /// Switches off the paints, import, buy and drive panels; carStatsPanel is left as it is.
    /// </summary>
    private void deactivatePanels()
    {
        this.paintsPanel.SetActive(false);
        this.importingCarPanel.SetActive(false);
        this.buyWithHardPanel.SetActive(false);
        this.buyWithSoftPanel.SetActive(false);
        this.buyBothPanel.SetActive(false);
        this.drivePanel.SetActive(false);

    }

    /// <summary>
    /// Starts the close animation and switches the panels off 0.75 s later, so they stay visible
    /// while "IsOpen" false plays.
    /// </summary>
    private void hidePanels()
    {
        this._panelsAnimator.SetBool("IsOpen", false);
        this.Invoke("deactivatePanels", 0.75f);
    }
	
	/// <summary>
	/// Same teardown as menuWillClose, but it runs even while the garage is loading and does not
	/// pass control to the base class.
	/// </summary>
	public void forceClose(){
		this._showRoom.hideCarModel();
		CarDealerObject.SetActive(false);

		foreach (Transform button in buttonsContainer) {
            Destroy(button.gameObject);
        }

        buttonsContainer.sizeDelta = new Vector2(216, buttonsContainer.sizeDelta.y);
        buttonsContainer.transform.localPosition = new Vector3(-65, buttonsContainer.transform.localPosition.y, buttonsContainer.transform.localPosition.z);
	}

    /// <summary>
    /// While ShowRoomPreview reports the garage as loading, it returns without calling base, so the
    /// callback is not passed on and the close does not proceed.
    /// </summary>
    public override void menuWillClose(Action callback)
    {
        if (!_showRoom.garageIsLoading)
        {
            _showRoom.hideCarModel();
            CarDealerObject.SetActive(false);

            foreach (Transform button in buttonsContainer)
            {
                Destroy(button.gameObject);
            }

            buttonsContainer.sizeDelta = new Vector2(216, buttonsContainer.sizeDelta.y);
            buttonsContainer.transform.localPosition = new Vector3(-65, buttonsContainer.transform.localPosition.y, buttonsContainer.transform.localPosition.z);

            base.menuWillClose(callback);
        }                
    }

	/// <summary>
	/// Set by the buy method before its popup opens; MakeCarPurchased and confirmImport read it to
	/// choose between the premium flow and the standard-plus-import flow.
	/// </summary>
	private bool _premiumPurchased;

    /// <summary>
    /// Plays the click sound, then opens the confirmation popup if the cost is at most the standard
    /// gold (cost 300 with 300 gold passes); otherwise it opens the standard currency store popup.
    /// </summary>
    public void buyCarWithNormal()
    {        
        Fabric.EventManager.Instance.PostEvent("DefaultClick");
        if (this._showingCar.NormalCost <= Singleton<PersistentValues>.Instance.PlayerStandarGold)
        {
			_premiumPurchased = false;
            this.standarPurchasePopup.showPopup(_showingCar.NormalCost, MakeCarPurchased, doNothing);
        }
        else
        {
            this.purchaseSoftCurrency();
        }
    }

    /// <summary>
    /// Premium counterpart of buyCarWithNormal: it compares PremiumCost with premium gold and opens
    /// the premium store popup on shortfall.
    /// </summary>
    public void buyCarWithPremium()
    {
        Fabric.EventManager.Instance.PostEvent("DefaultClick");
        if (this._showingCar.PremiumCost <= Singleton<PersistentValues>.Instance.PlayerPremiumGold)
        {
			_premiumPurchased = true;
            this.premiumPurchasePopup.showPopup(_showingCar.PremiumCost, MakeCarPurchased, doNothing);
        }
        else
        {
            this.purchaseHardCurrency();
        }
    }

	private void cancelPurchase(){
	}

    private void purchaseSoftCurrency(){
		purchaseSoftPopup.SetActive(true);
    }

    private void purchaseHardCurrency()
    {
		purchaseHardPopup.SetActive(true);
    }

    /// <summary>
    /// Outside the tutorial's first purchase, a premium buy deducts premium gold and goes straight
    /// to confirmImport with no waiting. A standard buy deducts standard gold and starts an import,
    /// as does a premium buy during that first tutorial purchase, which costs nothing. The import
    /// registers a timed delivery and shows the import popup, or tutorial popup 7 before the first
    /// tutorial car. Game data is saved at the end.
    /// </summary>
    private void MakeCarPurchased()
    {
		if (_premiumPurchased) {
			if(!Singleton<PersistentValues>.Instance.tutorialData.isTutorial ||
				(Singleton<PersistentValues>.Instance.tutorialData.isTutorial &&
				Singleton<PersistentValues>.Instance.tutorialData.boughtCar))
			{
				Singleton<PersistentValues>.Instance.increasePlayerPremiumGold(-_showingCar.PremiumCost);
				confirmImport();
				return;
			}
		} else {
			Singleton<PersistentValues>.Instance.increasePlayerStandarGold(-_showingCar.NormalCost);
		}
                
        this.buyBothPanel.SetActive(false);
        this.buyWithSoftPanel.SetActive(false);
        this.buyWithHardPanel.SetActive(false);

        this.importingCarPanel.SetActive(true);
        this.InvokeRepeating("updateImportTimer", 1, 1);

        // Days, hours, minutes and seconds are combined; example: 1, 2, 0, 0 gives a 26-hour
        // delivery time.
        TimeSpan deliveryTime = new TimeSpan(_showingCar.DaysToImport,
                                             _showingCar.HoursToImport,
                                             _showingCar.MinutesToImport,
                                             _showingCar.SecondsToImport);

        // The chosen paint is stored with each Color component truncated to int.
        CarColor colorTemp = new CarColor((int)this._carColor.r, (int)this._carColor.g, (int)this._carColor.b);
        ImportManager.ImportedCar carTempToImport = new ImportManager.ImportedCar(DateTime.Now, deliveryTime, _showingCar.name, _showingCar.BaseStats.CarLargeName, colorTemp);

        if (!Singleton<PersistentValues>.Instance.tutorialData.isTutorial)
        {
            Singleton<ImportManager>.Instance.RegisterImport(carTempToImport);
            this.carImportPopUp.gameObject.SetActive(true);
            this.importCarPopup.showPopup(_showingCar.ImportCost, DateTime.Now, deliveryTime, confirmImport);
        }else
        {
			// During the tutorial's first purchase the import is not registered; the tutorial
			// popup takes over and confirmImport finishes the purchase.
			if(!Singleton<PersistentValues>.Instance.tutorialData.boughtCar){
				GameObject.Find("TutorialManager").GetComponent<TutorialManager>().ShowTutPopUp(7);
			}else{
	            Singleton<ImportManager>.Instance.RegisterImport(carTempToImport);
	            this.carImportPopUp.gameObject.SetActive(true);
	            this.importCarPopup.showPopup(_showingCar.ImportCost, DateTime.Now, deliveryTime, confirmImport);

			}
        }        
        
        Singleton<PersistentValues>.Instance.SaveGameData();
        Debug.Log("--- TIME SPAN: " + carTempToImport.deliveryTime);
    }

    private TimeSpan timeToDeliver;
    /// <summary>
    /// Polled by InvokeRepeating while the importing panel is open. It fetches the import record by
    /// asset name; a null carName means no record, and the label is left unchanged. At zero or less
    /// remaining, polling stops and the drive panel replaces the importing panel.
    /// </summary>
    private void updateImportTimer()
    {
        this.importingCar = Singleton<ImportManager>.Instance.getImportedCarByName(_showingCar.name.ToString());

        if (this.importingCar.carName != null)
        {
            timeToDeliver = Singleton<ImportManager>.Instance.GetTimeLeft(importingCar);

            if (timeToDeliver.TotalSeconds <= 0)
            {
                this.CancelInvoke("updateImportTimer");
                this.importingCarPanel.SetActive(false);
                this.drivePanel.SetActive(true);
                return;
            }
            else
            {
                if (timeToDeliver.Days > 0)
                {
                    // Parts are not zero-padded; example: 1 day, 3 h, 5 min, 9 s shows "1d 3:5:9",
                    // and without days "3:5:9".
                    this.importingTimeLabel.text = timeToDeliver.Days + "d " + timeToDeliver.Hours + ":" + timeToDeliver.Minutes + ":" + timeToDeliver.Seconds;
                }
                else
                {

                    this.importingTimeLabel.text = timeToDeliver.Hours + ":" + timeToDeliver.Minutes + ":" + timeToDeliver.Seconds;
                }
            }
        }
    }

	/// <summary>
	/// Opens the import popup with the stored purchase date and delivery time; during the tutorial
	/// before the first purchase it shows tutorial popup 8 instead.
	/// </summary>
	public void showImporCarPopup(){
		this.carImportPopUp.SetActive (true);
        ImportManager.ImportedCar carTemp = Singleton<ImportManager>.Instance.getImportedCarByName(_showingCar.name.ToString());
        if (!Singleton<PersistentValues>.Instance.tutorialData.isTutorial)
        {
            this.carImportPopUp.gameObject.SetActive(true);
            this.importCarPopup.showPopup(_showingCar.ImportCost, carTemp.purchasedDate, carTemp.deliveryTime, confirmImport);
        }
        else
        {
            if (!Singleton<PersistentValues>.Instance.tutorialData.boughtCar)
            {
                GameObject.Find("TutorialManager").GetComponent<TutorialManager>().ShowTutPopUp(8);
            }
            else
            {
                this.carImportPopUp.gameObject.SetActive(true);
                this.importCarPopup.showPopup(_showingCar.ImportCost, carTemp.purchasedDate, carTemp.deliveryTime, confirmImport);
            }

        }

        Debug.Log("--- TIME SPAN: " + carTemp.deliveryTime);
    }

    /// <summary>
    /// Reads purchase date and delivery time straight from playerData.importingCars; when no entry
    /// matches, the popup gets the current time and a zero delivery time.
    /// </summary>
    public void showDeliverNowPopUp()
    {
        this.carImportPopUp.SetActive(true);

        DateTime purchaseCarTime = DateTime.Now;
        TimeSpan carImportTime = TimeSpan.Zero;

        for (int i = 0; i < Singleton<PersistentValues>.Instance.playerData.importingCars.Count; i++)
        {
            if (Singleton<PersistentValues>.Instance.playerData.importingCars[i].completeName.ToString() == _showingCar.name.ToString()) {
                
                purchaseCarTime = Singleton<PersistentValues>.Instance.playerData.importingCars[i].purchasedDate;
                carImportTime = Singleton<PersistentValues>.Instance.playerData.importingCars[i].deliveryTime;
                break;
            }
        }

        this.importCarPopup.showPopup(_showingCar.ImportCost, purchaseCarTime, carImportTime, confirmImport);
    }

    /// <summary>
    /// Completes any purchase. On the import path it charges ImportCost in premium gold and removes
    /// the pending import. The tutorial's first car is free and sets boughtCar, which then also
    /// sets ReadyForGame below. The car asset is then marked purchased and added with its paint as
    /// the selected car, and the player is sent to drive it.
    /// </summary>
    public void confirmImport()
    {
        Fabric.EventManager.Instance.PostEvent("BuyCarClick");
		if (!_premiumPurchased) {
            if (!Singleton<PersistentValues>.Instance.tutorialData.isTutorial) {
			    Singleton<PersistentValues>.Instance.increasePlayerPremiumGold(-_showingCar.ImportCost);
            } else {
                if (Singleton<PersistentValues>.Instance.tutorialData.boughtCar) {
					Singleton<PersistentValues>.Instance.increasePlayerPremiumGold(-_showingCar.ImportCost);
                } else {
                    Singleton<PersistentValues>.Instance.tutorialData.boughtCar = true;
                    Singleton<PersistentValues>.Instance.tutorialData.isTutorialEnemyRace = false;
					Singleton<PersistentValues>.Instance.SaveGameData ();
				}                
            }

			Singleton<ImportManager>.Instance.UnRegisterCar(_showingCar.name);
		}
        
		// The asset is loaded by its name from Resources under "Cars/standard/", so the
		// ScriptableCar asset name must match a file there.
		ScriptableCar newCarTemp = Resources.Load("Cars/standard/" + _showingCar.name) as ScriptableCar;
        newCarTemp.Purchased = true;
		Singleton<PersistentValues>.Instance.userAvailableCars.Add(newCarTemp);
		Car newCar = new Car(_showingCar.name, _showingCar.CarName, new CarColor((int)this._carColor.r, (int)this._carColor.g, (int)this._carColor.b));
		newCar.purchasedColors.Add(new CarColor((int)this._carColor.r, (int)this._carColor.g, (int)this._carColor.b));
		Singleton<PersistentValues>.Instance.playerData.purchasedCars.Add(newCar);
        
        // The new car was just appended, so Count - 1 is its index.
        Singleton<PersistentValues>.Instance.setUserSelectedCar(Singleton<PersistentValues>.Instance.userAvailableCars.Count - 1);

		if(Singleton<PersistentValues>.Instance.userAvailableCars.Count > 0){
			Singleton<PersistentValues>.Instance.configureCar(Singleton<PersistentValues>.Instance.userAvailableCars.Count - 1);
		}
	
        this.buyBothPanel.SetActive(false);
        this.buyWithSoftPanel.SetActive(false);
        this.buyWithHardPanel.SetActive(false);
        this.importingCarPanel.SetActive(false);
        this.drivePanel.SetActive(true);

        if (Singleton<PersistentValues>.Instance.tutorialData.isTutorial && Singleton<PersistentValues>.Instance.tutorialData.boughtCar)
        {            
            Singleton<PersistentValues>.Instance.ReadyForGame = true;
        }

		DriveCar();
		manager.GoToMainMenu();
    }

    /// <summary>
    /// Copies the shown car's stats, both prices and its FittedRating into the stats panel labels.
    /// </summary>
    private void fillCarValues()
    {
        this.statsPanel.fillCarValues(_showingCar);
        this.normalPriceField.text = _showingCar.NormalCost.ToString();
        this.premiumPriceField.text = _showingCar.PremiumCost.ToString();
        this.carScoreLabel.text = _showingCar.FittedRating.ToString();

    }

    /// <summary>
    /// Expects exactly three comma-separated integers; example: "200,84,0" becomes Color(200, 84,
    /// 0). Any other count keeps the previous colour but still sends it to the showroom, and a
    /// non-numeric part makes int.Parse throw.
    /// </summary>
    public void setCarColor(string color)
    {
        string[] colorData = color.Split(',');

        if (colorData != null && colorData.Length == 3)
        {
            this._carColor = new Color(int.Parse(colorData[0]), int.Parse(colorData[1]), int.Parse(colorData[2]));
        }
        this._showRoom.setCarColor(this._carColor);
    }

    private bool _needToReinit;
    void OnEnable() {
        
    }

    /// <summary>
    /// Setting true selects and spawns the shown car in the garage when it is owned, then leaves
    /// the dealer and resets the button container; setting false only stores the flag. With no
    /// shown car it returns right after storing the flag.
    /// </summary>
    public bool needToReinit
    {
        set
        {
            _needToReinit = value;
            if (_needToReinit == true)
            {
                this._needToReinit = true;

                if (this._showingCar == null) return;

                for (int i = 0; i < Singleton<PersistentValues>.Instance.userAvailableCars.Count; i++)
                {
                    if (Singleton<PersistentValues>.Instance.userAvailableCars[i].name == _showingCar.name)
                    {
                        Singleton<PersistentValues>.Instance.setUserSelectedCar(i);
                        manager.spawner.putCarOnSpawner(i, true);
                    }
                }

                deactivateGarageMode();
                CarDealerObject.SetActive(false);
                foreach (Transform button in buttonsContainer)
                {
                    Destroy(button.gameObject);
                }
                buttonsContainer.sizeDelta = new Vector2(216, buttonsContainer.sizeDelta.y);
                buttonsContainer.transform.localPosition = new Vector3(-65, buttonsContainer.transform.localPosition.y, buttonsContainer.transform.localPosition.z);
            }
        }
    }

	/// <summary>
	/// Selects every owned car whose asset name matches the shown car and puts it on the garage
	/// spawner. It then hides the dealer, destroys the buttons, resets the container to one slot
	/// and returns to the main menu.
	/// </summary>
	public void DriveCar(){
	    this._needToReinit = true;

		for (int i = 0; i < Singleton<PersistentValues>.Instance.userAvailableCars.Count; i++){
			if (Singleton<PersistentValues>.Instance.userAvailableCars[i].name == _showingCar.name){
				Singleton<PersistentValues>.Instance.setUserSelectedCar(i);
				manager.Garage.SetActive (true);
				manager.spawnerActive(true);
				manager.spawner.putCarOnSpawner(i, true);
			}
		}

		deactivateGarageMode();
		CarDealerObject.SetActive(false);
		foreach (Transform button in buttonsContainer) {
			Destroy (button.gameObject);
		}
		buttonsContainer.sizeDelta = new Vector2 (216, buttonsContainer.sizeDelta.y);
		buttonsContainer.transform.localPosition =  new Vector3 (-65, buttonsContainer.transform.localPosition.y, buttonsContainer.transform.localPosition.z);
		manager.spawnerActive (true);
		manager.GoToMainMenu ();
	}

    /// <summary>
    /// SnapListener on "Elements"; its ButtonsList is the set locked and unlocked by
    /// deactivateMenues and reactivateMenues, which is why OnMenuActivated fetches it before
    /// locking.
    /// </summary>
    private SnapListener listener;
    /// <summary>
    /// Opened by purchaseSoftCurrency and purchaseHardCurrency when the player cannot afford the
    /// chosen price.
    /// </summary>
    public GameObject purchaseSoftPopup, purchaseHardPopup;
}
