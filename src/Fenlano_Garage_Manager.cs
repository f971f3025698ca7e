/*
 * Runs the garage scene. It shows one car at a time from allCars and lets the player buy, upgrade,
 * recolour, re-rim, decal and tune it, then choose a mode and level before the next scene loads. A
 * single currentScreen value is the shared state: each Open/Select method called with true
 * animates one panel out and the next in and sets that value, the same method with false reverses
 * it, and Back maps the current screen to the matching false call. Update reads currentScreen
 * every frame to move the camera, preview temporary changes on currentGC and show or hide buy
 * buttons. Purchases compare the wallet with Economy_Manager prices, charge it, commit the change
 * on the car and call Back; a shortfall opens the in-app screen instead.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public partial class Fenlano_Garage_Manager : MonoBehaviour {

    #region Let's Create Some Enumerators
    /// <summary>
    /// Every UI state of the garage. currentScreen holds one of these: Update chooses camera and
    /// preview behaviour by it, and Back chooses the closing call by it. inAppsScreen is the only
    /// state with no case in Back, so it is left only through its own close call.
    /// </summary>
    public enum screens
    {
        startMenu, mainMenu,customizeMain,
        carBought,upgradeScreen,
        customizationRims, customizationColor, customizationWindows, customizationDecalsSub,customizationDecal,customizationDecals_Bonnet,customizationDecals_Roof,
        customizationDecals_SidePanel,customizationDecals_Trunk,
        tuning,allLevels,levelsSelect,
        infoScreen,settingsScreen,inAppsScreen
    }
    #endregion

    #region public declarations
    public Economy_Manager theEM;
    public Player_Wallet thePW;
    public Unity_Ads theUADS;
    public Transform theCamera;
    public Transform cameraPanner;
    private Fenlano_Garage_Cam theMGC;
    /// <summary>
    /// Camera local pose and panner rotation captured in Start; menu states ease back to these
    /// every frame.
    /// </summary>
    private Vector3 startPosCam, startRotCam, startPannerRot;
    /// <summary>
    /// World position of each car at scene start, by allCars index, so ShowSelectedCar can put a
    /// shown car back where it began.
    /// </summary>
    private Vector3[] initialPositions;

    [Header("Start Screen")]
    public GameObject brokenGarage;
    public Animated_Entry startMenuScreen;
    public Animated_Entry mainMenuScreen;
    public GameObject gameHeader;
    public GameObject loadingScreen;
    public GameObject exitScreen;

    [Header("Regarding Car Change")]
    public GameObject[] allCars;
    /// <summary>
    /// Index of the car on show, used both into allCars and into theEM.carPrices; Next_Car and
    /// Prev_Car wrap it around.
    /// </summary>
    private int carIndex;
    public GameObject currentCar;
    public Garage_Car currentGC;
    public GameObject carBuyButton;
    public GameObject carBuyIAPButton;
    public Text carBuyAmtTxt;
    public Text iapBuyAmtTxt;
    public FENLANO.In_App_Purchase_Manager theIAPM;

    /// <summary>
    /// Stat bars and texts for the main and upgrade screens. The max values are divisors: a bar's x
    /// scale eases toward stat / max, so an accelerationAmount of 8 with maxAcceleration 10 settles
    /// at 0.8.
    /// </summary>
    [System.Serializable] public class carChangeUI{
        public Transform accelerationBar;
        public Transform topSpeedBar;
        public Transform brakingBar;
        public Text carName;
        public Text accelerationAmt;
        public Text topSpeedAmt;
        public Text brakeAmt;
        public float maxAcceleration;
        public float maxTopSpeed;
        public float maxBreaking;
    }
    public carChangeUI CarChangeUI;


    [Header("Regarding Upgrade")]
    public Animated_Entry carUpgradeScreen;
    public Button upgradeBTN;
    [System.Serializable]
    public class carUpgradeUI
    {
        public Text engineUpgradeAmt;
        public Image engineUpgradeFill;
        public Button engineUpgradeBTN;
        public Text tiresUpgradeAmt;
        public Image tiresUpgradeFill;
        public Button tiresUpgradeBTN;
        public Text bodyUpgradeAmt;
        public Image bodyUpgradeFill;
        public Button bodyUpgradeBTN;
        public Text nitroUpgradeAmt;
        public Image nitroUpgradeFill;
        public Button nitroUpgradeBTN;
        public Button buyUpgradeBTN;
        /// <summary>
        /// Which part the upgrade screen acts on: 0 engine, 1 tires, 2 body, 3 nitro. Update and
        /// UpgradeSelectedPart both use this mapping.
        /// </summary>
        public int selectedPart;
        public Image selectorIMG;
        public Text buyUpgradePriceTxt;
    }
    public carUpgradeUI CarUpgradeUI;

    /// <summary>
    /// Hidden while the upgrade screen is open and shown again when it closes.
    /// </summary>
    public GameObject[] allUIThatIsEnabledInMainMenuButNotInUpgradeMenu;

    [Header("Regarding Customizing")]
    public Button customizeBTN;
    public Animated_Entry customizeScreen;
    public Animated_Entry customizationScreen_Rims;
    public Animated_Entry customizationScreen_Color;
    public Animated_Entry customizationScreen_Windows;
    public Animated_Entry customizationScreen_Decals;
    public Animated_Entry customizationScreen_DecalsInside;
    public Animated_Entry tuningScreen;
    public Animated_Entry levelsMainScreen;
    public Animated_Entry levelsSelectScreenParkour;
    public Animated_Entry levelsSelectScreenCheckpoint;
    public Animated_Entry levelsSelectScreenDrift;
    public Animated_Entry infoScreen;
    public Animated_Entry settingsScreen;
    public Animated_Entry inAppsScreen;
    public GameObject decalsSubMenu;
    public Buy_Swiper carBuyScreen;

    [Header("Color Customization")]
    public ColorPicker pickerBody;
    public Slider bodyMetalSlider;
    public ColorPicker pickerGlass;
    public Button buyBodyColorBTN;
    public Button buyTintColorBTN;

    [Header("Decals")]
    public Texture[] decals;
    /// <summary>
    /// One animated decal: mainTex goes on the projector at once, and otherTexs is handed to its
    /// Animate_Projector as frames.
    /// </summary>
    [System.Serializable] public class AnimatedDecals
    {
        public Texture mainTex;
        public Texture[] otherTexs;
    }
    public AnimatedDecals[] animatedDecals;
    /// <summary>
    /// Projector of the part picked for decals. It is null until a part is selected, and
    /// ApplyDecalOnSelectedPart does nothing while it is null.
    /// </summary>
    private Projector selectedProjector;
    public ColorPicker pickerDecals;
    /// <summary>
    /// Decal index being previewed: 0 means none, 1 to 99 a static decal, and values above 100 an
    /// animated one.
    /// </summary>
    public int lastDecalIndex;
    /// <summary>
    /// Decal index saved for the part when it was opened; comparing lastDecalIndex with it decides
    /// which buy button shows.
    /// </summary>
    private int decalAtStart;
    /// <summary>
    /// Chooses which scroll list OpenDecalsCustomization shows; it is reset to false when the decal
    /// screen closes.
    /// </summary>
    private bool showAnimatedDecals;
    public GameObject normalDecalScroll;
    public GameObject animatedDecalScroll;

    public Button rimBTN;
    public Button colorBTN;
    public Button glassBTN;
    public Button tuningBTN;
    public Button buyDecalBTN;
    public Button buyDecalFreeBTN;

    [Header("Rims")]
    private int rimIndex;
    /// <summary>
    /// Rim index on entry to the rim screen; when rimIndex matches it, the fitted rim is on view.
    /// </summary>
    private int rimAtStart;
    private int maxRims;
    public ColorPicker rimsColorPicker;
    public Button rimBuyButton;
    public Button rimApplyBTN;

    [Header("Tuning")]
    public Slider suspensionSlider;
    public Slider camberSlider;
    public Text susSliderVal;
    public Text camSliderVal;
    public Button buyTuningBTN;

    [Header("For Back")]
    public screens currentScreen;
    /// <summary>
    /// Screen restored when the in-app screen closes.
    /// </summary>
    private screens lastScreen;
    public Button backButton;
    public Button exitButton;

    [Header("All Levels")]
    public Level_Info[] allPOLevels;
    public Level_Info[] allCPLevels;
    public Level_Info[] allDriftLevels;
    private Best_Times theBT;

    [Header("IAP Screen")]
    public Button earnDoubleBTN;
    public Button unlockFullBTN;

    public Sound_Manager theSM;

    /// <summary>
    /// When true, the top speed text is converted from km/h to mph.
    /// </summary>
    public bool useMPH;

    #endregion

    #region Init

    /// <summary>
    /// Order matters here. All panels are switched off first, and the singleton references and
    /// camera poses are captured before Update can use them. initialPositions is filled before
    /// ShowSelectedCar reads it.
    /// </summary>
    private void Start()
    {
        TurnOffScreens();
        theBT = Best_Times.instance;
        thePW = Player_Wallet.instance;
        startPosCam = theCamera.transform.localPosition;
        startRotCam = theCamera.transform.localEulerAngles;
        startPannerRot = cameraPanner.transform.eulerAngles;
        theMGC = cameraPanner.GetComponent<Fenlano_Garage_Cam>();

        #region Initialize Position
        carIndex = PlayerPrefs.GetInt("ppf_Last_Car");

        initialPositions = new Vector3[allCars.Length];
        for(int i = 0; i < allCars.Length; i++)
        {
            initialPositions[i] = allCars[i].transform.position;
        }
        #endregion

        #region Show Current Car
        // Shows the car last confirmed in ChooseCar, which saves it under this key. With no saved
        // value, PlayerPrefs gives 0, the first car.
        carIndex = PlayerPrefs.GetInt("PPF_LastCar");
        ShowSelectedCar();

        // Sets the game speed back to normal, whatever value it had when this scene loaded.
        Time.timeScale = 1f;
        currentScreen = screens.startMenu;

        // The start menu animates in after half a second. currentScreen is already startMenu, so
        // meanwhile Update eases the camera to its start pose.
        startMenuScreen.EnableObject(0.50f);
        #endregion

        Debug.Log("<color=red> Press Shift + 2 to clear current car upgrades!</color>");

        InitializeTexts();
    }

    /// <summary>
    /// Hides every panel and button so that screens appear only through their own Enable calls.
    /// </summary>
    private void TurnOffScreens()
    {
        brokenGarage.SetActive(false);
        startMenuScreen.SetActive(false);
        mainMenuScreen.SetActive(false);
        carUpgradeScreen.SetActive(false);
        customizeScreen.SetActive(false);
        customizationScreen_Rims.SetActive(false);
        customizationScreen_Color.SetActive(false);
        customizationScreen_Windows.SetActive(false);
        decalsSubMenu.SetActive(false);
        customizationScreen_Decals.SetActive(false);
        customizationScreen_DecalsInside.SetActive(false);
        tuningScreen.SetActive(false);
        levelsMainScreen.SetActive(false);
        levelsSelectScreenParkour.SetActive(false);
        levelsSelectScreenCheckpoint.SetActive(false);
        levelsSelectScreenDrift.SetActive(false);
        carBuyButton.SetActive(false);
        carBuyScreen.SetActive(false);
        loadingScreen.SetActive(false);
        infoScreen.SetActive(false);
        settingsScreen.SetActive(false);
        inAppsScreen.SetActive(false);
        carBuyIAPButton.SetActive(false);
        exitScreen.SetActive(false);
    }

    /// <summary>
    /// Text shown until Update writes the current car's own figures on the main or upgrade screen.
    /// </summary>
    private void InitializeTexts()
    {
        //  Car Display
        CarChangeUI.accelerationAmt.text = "0-60 in 5.0s";
        CarChangeUI.topSpeedAmt.text = "340 kmph";
        CarChangeUI.brakeAmt.text = "5m";
    }

    #endregion

    #region Update
    /// <summary>
    /// Runs each frame. It refreshes stat bars and texts, eases the camera for the current screen,
    /// previews unsaved changes and toggles buy buttons, then handles Escape and the debug
    /// shortcuts.
    /// </summary>
    private void Update()
    {
        if (currentScreen == screens.mainMenu || currentScreen == screens.upgradeScreen)
        {
            //  Update Car DIsplay
            CarChangeUI.accelerationBar.localScale = new Vector3(Mathf.Lerp(CarChangeUI.accelerationBar.localScale.x, currentGC.currentLevel.accelerationAmount / CarChangeUI.maxAcceleration, Time.deltaTime * 4f),1,1);

            // Each bar moves part of the way to its target every frame. At 60 fps, Time.deltaTime
            // * 4 is about 0.067, so a bar closes about 7% of the remaining gap per frame and
            // slows as it nears the target.
            var x = currentGC.currentLevel.topSpeedAmount / CarChangeUI.maxTopSpeed;
            CarChangeUI.topSpeedBar.localScale = new Vector3(Mathf.Lerp(CarChangeUI.topSpeedBar.localScale.x, x, Time.deltaTime * 4f), 1, 1);

            CarChangeUI.brakingBar.localScale = new Vector3(Mathf.Lerp(CarChangeUI.brakingBar.localScale.x, currentGC.currentLevel.brakeAmount / CarChangeUI.maxBreaking, Time.deltaTime * 4f), 1, 1);

            var acceleration = 0f;
            acceleration = currentGC.accelerationDisplay;
            CarChangeUI.accelerationAmt.text = "0-60 in " + acceleration.ToString("F1") + "s";

            var topSpeed = 0f;
            topSpeed = currentGC.topSpeedDisplay;
            if (!useMPH)
            {
                CarChangeUI.topSpeedAmt.text = topSpeed.ToString("F0") + " kmph";
            }
            else
            {
                // Converts km/h to mph: 340 km/h gives 211.14, shown as 211 mph with F0.
                var mpSvalue = topSpeed * 0.621f;
                CarChangeUI.topSpeedAmt.text = mpSvalue.ToString("F0") + " mph";
            }
            var distance = 0f;
            distance = currentGC.brakesDisplay;
            CarChangeUI.brakeAmt.text = distance.ToString("F1") + " m";

            if (currentScreen == screens.upgradeScreen)
            {
                // Upgrade progress as a percentage of the last level. With levelAccel 3 and 6
                // entries in upgradeLevels, 3 / 5 * 100 gives 60%. The float cast keeps the
                // division from truncating to 0.
                float ov = (float)currentGC.levelAccel / (currentGC.upgradeLevels.Count - 1) * 100;
                int intOv = (int)ov;
                CarUpgradeUI.engineUpgradeAmt.text = intOv + "%";

                ov = (float)currentGC.levelBrakes/ (currentGC.upgradeLevels.Count - 1) * 100;
                intOv = (int)ov;
                CarUpgradeUI.tiresUpgradeAmt.text = intOv + "%";

                ov = (float)currentGC.levelTS / (currentGC.upgradeLevels.Count - 1) * 100;
                intOv = (int)ov;
                CarUpgradeUI.bodyUpgradeAmt.text = intOv + "%";

                ov = (float)currentGC.levelNitro / (currentGC.upgradeLevels.Count - 1) * 100;
                intOv = (int)ov;
                CarUpgradeUI.nitroUpgradeAmt.text = intOv + "%";

                // Fill images use the same fraction without the 100, so 3 of 5 levels eases the
                // fill toward 0.6.
                CarUpgradeUI.engineUpgradeFill.transform.localScale = new Vector3(Mathf.Lerp(CarUpgradeUI.engineUpgradeFill.transform.localScale.x, (float)currentGC.levelAccel / (currentGC.upgradeLevels.Count - 1), Time.deltaTime * 4f), 1, 1);

                CarUpgradeUI.tiresUpgradeFill.transform.localScale = new Vector3(Mathf.Lerp(CarUpgradeUI.tiresUpgradeFill.transform.localScale.x, (float)currentGC.levelBrakes / (currentGC.upgradeLevels.Count - 1), Time.deltaTime * 4f), 1, 1);

                CarUpgradeUI.bodyUpgradeFill.transform.localScale = new Vector3(Mathf.Lerp(CarUpgradeUI.bodyUpgradeFill.transform.localScale.x, (float)currentGC.levelTS / (currentGC.upgradeLevels.Count - 1), Time.deltaTime * 4f), 1, 1);

                CarUpgradeUI.nitroUpgradeFill.transform.localScale = new Vector3(Mathf.Lerp(CarUpgradeUI.nitroUpgradeFill.transform.localScale.x, (float)currentGC.levelNitro / (currentGC.upgradeLevels.Count - 1), Time.deltaTime * 4f), 1, 1);

                // Slides the selector over the chosen part's button and shows the price of that
                // part's next level. The price index is the part's current level; once that level
                // reaches the end of the price array, the text keeps its last value.
                if(CarUpgradeUI.selectedPart == 0)
                {
                    CarUpgradeUI.selectorIMG.rectTransform.anchoredPosition = Vector2.Lerp(CarUpgradeUI.selectorIMG.rectTransform.anchoredPosition, CarUpgradeUI.engineUpgradeBTN.GetComponent<RectTransform>().anchoredPosition, Time.deltaTime * 5f);
                    if(currentGC.levelAccel<(theEM.carPrices[carIndex]
                        .engineUpgradePrices.Length))
                    {
                            CarUpgradeUI.buyUpgradePriceTxt.text =
                            theEM.carPrices[carIndex].engineUpgradePrices[currentGC.levelAccel].ToString();
                    }
                }
                else if(CarUpgradeUI.selectedPart == 1)
                {
                    CarUpgradeUI.selectorIMG.rectTransform.anchoredPosition = Vector2.Lerp(CarUpgradeUI.selectorIMG.rectTransform.anchoredPosition, CarUpgradeUI.tiresUpgradeBTN.GetComponent<RectTransform>().anchoredPosition, Time.deltaTime * 5f);
                    if(currentGC.levelBrakes<(theEM.carPrices[carIndex]
                        .brakeUpgradePrices.Length))
                    {
                            CarUpgradeUI.buyUpgradePriceTxt.text =
                            theEM.carPrices[carIndex].brakeUpgradePrices[currentGC.levelBrakes].ToString();
                    }
                }

                if (CarUpgradeUI.selectedPart == 2)
                {
                    CarUpgradeUI.selectorIMG.rectTransform.anchoredPosition = Vector2.Lerp(CarUpgradeUI.selectorIMG.rectTransform.anchoredPosition, CarUpgradeUI.bodyUpgradeBTN.GetComponent<RectTransform>().anchoredPosition, Time.deltaTime * 5f);
                    if(currentGC.levelTS<(theEM.carPrices[carIndex]
                        .bodyUpgradePrices.Length))
                    {
                            CarUpgradeUI.buyUpgradePriceTxt.text =
                            theEM.carPrices[carIndex].bodyUpgradePrices[currentGC.levelTS].ToString();
                    }
                }
                if (CarUpgradeUI.selectedPart == 3)
                {
                    CarUpgradeUI.selectorIMG.rectTransform.anchoredPosition = Vector2.Lerp(CarUpgradeUI.selectorIMG.rectTransform.anchoredPosition, CarUpgradeUI.nitroUpgradeBTN.GetComponent<RectTransform>().anchoredPosition, Time.deltaTime * 5f);
                    if(currentGC.levelNitro<(theEM.carPrices[carIndex]
                        .nitroUpgradePrices.Length))
                    {
                            CarUpgradeUI.buyUpgradePriceTxt.text =
                            theEM.carPrices[carIndex].nitroUpgradePrices[currentGC.levelNitro].ToString();
                    }
                }
            }
        }
        

        // Camera states. Menu screens ease the camera back to its start local pose and, with
        // panning off, ease the panner to its start rotation. Close-up screens ease the camera's
        // world pose to an anchor on the car. LerpAngle takes the short way round, so 350 to 10
        // degrees passes through 0 rather than back across 180.
        if (currentScreen == screens.startMenu)
        {
            theMGC.enablePanning = false;
            cameraPanner.eulerAngles = new Vector3(Mathf.LerpAngle(cameraPanner.eulerAngles.x, startPannerRot.x, Time.deltaTime * 10f), Mathf.LerpAngle(cameraPanner.eulerAngles.y, startPannerRot.y, Time.deltaTime * 10f), Mathf.LerpAngle(cameraPanner.eulerAngles.z, startPannerRot.z, Time.deltaTime * 10f));

            theCamera.localPosition = Vector3.Lerp(theCamera.localPosition, startPosCam, Time.deltaTime *10f);
            theCamera.localEulerAngles = new Vector3(Mathf.LerpAngle(theCamera.localEulerAngles.x, startRotCam.x, Time.deltaTime * 10f),
                Mathf.LerpAngle(theCamera.localEulerAngles.y, startRotCam.y, Time.deltaTime * 10f), Mathf.LerpAngle(theCamera.localEulerAngles.z, startRotCam.z, Time.deltaTime * 10f));

            backButton.gameObject.SetActive(false);
            exitButton.gameObject.SetActive(true);
        }
        // Panning stays on in the main menu, so only the camera, not the panner, is pulled back.
        if(currentScreen == screens.mainMenu)
        {
            theMGC.enablePanning = true;
            theCamera.localPosition = Vector3.Lerp(theCamera.localPosition, startPosCam, Time.deltaTime * 10f);
            theCamera.localEulerAngles = new Vector3(Mathf.LerpAngle(theCamera.localEulerAngles.x, startRotCam.x, Time.deltaTime * 10f),
                Mathf.LerpAngle(theCamera.localEulerAngles.y, startRotCam.y, Time.deltaTime * 10f), Mathf.LerpAngle(theCamera.localEulerAngles.z, startRotCam.z, Time.deltaTime * 10f));

            backButton.gameObject.SetActive(true);
            exitButton.gameObject.SetActive(false);
        }
        else if (currentScreen == screens.carBought)
        {
            theMGC.enablePanning = false;

            cameraPanner.eulerAngles = new Vector3(Mathf.LerpAngle(cameraPanner.eulerAngles.x, startPannerRot.x, Time.deltaTime * 10f), Mathf.LerpAngle(cameraPanner.eulerAngles.y, startPannerRot.y, Time.deltaTime * 10f), Mathf.LerpAngle(cameraPanner.eulerAngles.z, startPannerRot.z, Time.deltaTime * 10f));
            // Moves the camera to the car's buyPosition anchor while the buy prompt is open.
            theCamera.position = Vector3.Lerp(theCamera.position, currentGC.buyPosition.position, Time.deltaTime * 10);
            theCamera.eulerAngles = new Vector3(Mathf.LerpAngle(theCamera.eulerAngles.x, currentGC.buyPosition.eulerAngles.x, Time.deltaTime * 10f),
                Mathf.LerpAngle(theCamera.eulerAngles.y, currentGC.buyPosition.eulerAngles.y, Time.deltaTime * 10f), Mathf.LerpAngle(theCamera.eulerAngles.z, currentGC.buyPosition.eulerAngles.z, Time.deltaTime * 10f));
        }
        else if (currentScreen == screens.upgradeScreen)
        {
            theMGC.enablePanning = false;

            cameraPanner.eulerAngles = new Vector3(Mathf.LerpAngle(cameraPanner.eulerAngles.x, startPannerRot.x, Time.deltaTime * 10f), Mathf.LerpAngle(cameraPanner.eulerAngles.y, startPannerRot.y, Time.deltaTime * 10f), Mathf.LerpAngle(cameraPanner.eulerAngles.z, startPannerRot.z, Time.deltaTime * 10f));
            theCamera.localPosition = Vector3.Lerp(theCamera.localPosition, startPosCam, Time.deltaTime * 10f);
            theCamera.localEulerAngles = new Vector3(Mathf.LerpAngle(theCamera.localEulerAngles.x, startRotCam.x, Time.deltaTime * 10f),
                Mathf.LerpAngle(theCamera.localEulerAngles.y, startRotCam.y, Time.deltaTime * 10f), Mathf.LerpAngle(theCamera.localEulerAngles.z, startRotCam.z, Time.deltaTime * 10f));
        }
        else if (currentScreen == screens.customizeMain)
        {
            theMGC.enablePanning = false;

            cameraPanner.eulerAngles = new Vector3(Mathf.LerpAngle(cameraPanner.eulerAngles.x, startPannerRot.x, Time.deltaTime * 10f), Mathf.LerpAngle(cameraPanner.eulerAngles.y, startPannerRot.y, Time.deltaTime * 10f), Mathf.LerpAngle(cameraPanner.eulerAngles.z, startPannerRot.z, Time.deltaTime * 10f));
            theCamera.localPosition = Vector3.Lerp(theCamera.localPosition, startPosCam, Time.deltaTime * 10f);
            theCamera.localEulerAngles = new Vector3(Mathf.LerpAngle(theCamera.localEulerAngles.x, startRotCam.x, Time.deltaTime * 10f),
                Mathf.LerpAngle(theCamera.localEulerAngles.y, startRotCam.y, Time.deltaTime * 10f), Mathf.LerpAngle(theCamera.localEulerAngles.z, startRotCam.z, Time.deltaTime * 10f));
        }
        else if (currentScreen == screens.customizationRims)
        {
            theCamera.position = Vector3.Lerp(theCamera.position, currentGC.rimPosition.position, Time.deltaTime * 10);
            theCamera.eulerAngles = new Vector3(Mathf.LerpAngle(theCamera.eulerAngles.x, currentGC.rimPosition.eulerAngles.x, Time.deltaTime * 10f),
                Mathf.LerpAngle(theCamera.eulerAngles.y, currentGC.rimPosition.eulerAngles.y, Time.deltaTime * 10f), Mathf.LerpAngle(theCamera.eulerAngles.z, currentGC.rimPosition.eulerAngles.z, Time.deltaTime * 10f));

            // Shows the picked colour on the rims live; it is committed only by ApplyRims or
            // ApplyRimsFree.
            currentGC.SeeColorOnRims(rimsColorPicker.CurrentColor);
            // On the rim already fitted, only a colour change is offered, through the free apply
            // button. On any other rim, the free apply button hides and the paid buy button shows
            // unless it is the rim already applied.
            if(rimAtStart == rimIndex)
            {
                rimBuyButton.gameObject.SetActive(false);
                if(rimsColorPicker.CurrentColor!=currentGC.GetActiveRimsColor())
                {
                    rimApplyBTN.gameObject.SetActive(true);
                }
                else
                {
                    rimApplyBTN.gameObject.SetActive(false);
                }
            }
            else
            {
                rimApplyBTN.gameObject.SetActive(false);
                rimBuyButton.gameObject.SetActive(!currentGC.LookingAtAppliedRim());
            }

            

            
        }
        else if (currentScreen == screens.customizationColor)
        {
            theMGC.enablePanning = true;
            // Body colour and shine are previewed on the car every frame. The buy button shows
            // only while the picked colour differs from the saved lastColor.
            currentGC.UpdateTempColorToBody(pickerBody.CurrentColor);
            currentGC.UpdateTempShineToBody(bodyMetalSlider.value);
            buyBodyColorBTN.gameObject.SetActive(pickerBody.CurrentColor != currentGC.lastColor);
        }
        else if (currentScreen == screens.customizationWindows)
        {
            theMGC.enablePanning = true;
            Color lastC = pickerGlass.CurrentColor;
            // The tint always gets an alpha of 40/255, about 0.157, whatever alpha the picker
            // returns. The buy check compares the raw picker colour.
            lastC.a = 40f / 255f;
            currentGC.UpdateTempColorToGlass(lastC);
            buyTintColorBTN.gameObject.SetActive(pickerGlass.CurrentColor != currentGC.lastColorWindows);

        }
        else if (currentScreen == screens.customizationDecal)
        {
            theMGC.enablePanning = true;

            theCamera.localPosition = Vector3.Lerp(theCamera.localPosition, startPosCam, Time.deltaTime * 10f);
            theCamera.localEulerAngles = new Vector3(Mathf.LerpAngle(theCamera.localEulerAngles.x, startRotCam.x, Time.deltaTime * 10f),
                Mathf.LerpAngle(theCamera.localEulerAngles.y, startRotCam.y, Time.deltaTime * 10f), Mathf.LerpAngle(theCamera.localEulerAngles.z, startRotCam.z, Time.deltaTime * 10f));
        }
        else if (currentScreen == screens.customizationDecals_Bonnet)
        {
            theCamera.position = Vector3.Lerp(theCamera.position, currentGC.bonnetPosition.position, Time.deltaTime * 10);
            theCamera.eulerAngles = new Vector3(Mathf.LerpAngle(theCamera.eulerAngles.x, currentGC.bonnetPosition.eulerAngles.x, Time.deltaTime * 10f),
                Mathf.LerpAngle(theCamera.eulerAngles.y, currentGC.bonnetPosition.eulerAngles.y, Time.deltaTime * 10f), Mathf.LerpAngle(theCamera.eulerAngles.z, currentGC.bonnetPosition.eulerAngles.z, Time.deltaTime * 10f));
            // The decal colour is previewed live. While the saved decal is still selected, a
            // colour change alone can be applied with the free button. Once a different decal is
            // picked, ApplyDecalOnSelectedPart sets the buttons instead.
            currentGC.UpdateTempColorToBonnetDecals(pickerDecals.CurrentColor);
            if(lastDecalIndex == decalAtStart)
            {
                if(pickerDecals.CurrentColor != currentGC.decals.lastBonnetDecalColor)
                {
                    buyDecalFreeBTN.gameObject.SetActive(true);
                }
                else
                {
                    buyDecalFreeBTN.gameObject.SetActive(false);
                }
            }
        }
        else if (currentScreen == screens.customizationDecals_Roof)
        {
            theCamera.position = Vector3.Lerp(theCamera.position, currentGC.roofPosition.position, Time.deltaTime * 10);
            theCamera.eulerAngles = new Vector3(Mathf.LerpAngle(theCamera.eulerAngles.x, currentGC.roofPosition.eulerAngles.x, Time.deltaTime * 10f),
                Mathf.LerpAngle(theCamera.eulerAngles.y, currentGC.roofPosition.eulerAngles.y, Time.deltaTime * 10f), Mathf.LerpAngle(theCamera.eulerAngles.z, currentGC.roofPosition.eulerAngles.z, Time.deltaTime * 10f));
            // Same preview and free-button rule as the bonnet, applied to the roof.
            currentGC.UpdateTempColorToRoofDecals(pickerDecals.CurrentColor);
            if (lastDecalIndex == decalAtStart)
            {
                if (pickerDecals.CurrentColor != currentGC.decals.lastRoofDecalColor)
                {
                    buyDecalFreeBTN.gameObject.SetActive(true);
                }
                else
                {
                    buyDecalFreeBTN.gameObject.SetActive(false);
                }
            }
        }
        else if (currentScreen == screens.customizationDecals_Trunk)
        {
            theCamera.position = Vector3.Lerp(theCamera.position, currentGC.trunkPosition.position, Time.deltaTime * 10);
            theCamera.eulerAngles = new Vector3(Mathf.LerpAngle(theCamera.eulerAngles.x, currentGC.trunkPosition.eulerAngles.x, Time.deltaTime * 10f),
                Mathf.LerpAngle(theCamera.eulerAngles.y, currentGC.trunkPosition.eulerAngles.y, Time.deltaTime * 10f), Mathf.LerpAngle(theCamera.eulerAngles.z, currentGC.trunkPosition.eulerAngles.z, Time.deltaTime * 10f));
            // Same preview and free-button rule as the bonnet, applied to the trunk.
            currentGC.UpdateTempColorToTrunkDecals(pickerDecals.CurrentColor);
            if (lastDecalIndex == decalAtStart)
            {
                if (pickerDecals.CurrentColor != currentGC.decals.lastTrunkDecalColor)
                {
                    buyDecalFreeBTN.gameObject.SetActive(true);
                }
                else
                {
                    buyDecalFreeBTN.gameObject.SetActive(false);
                }
            }
        }
        else if (currentScreen == screens.customizationDecals_SidePanel)
        {
            theCamera.position = Vector3.Lerp(theCamera.position, currentGC.sidePanelPosition.position, Time.deltaTime * 10);
            theCamera.eulerAngles = new Vector3(Mathf.LerpAngle(theCamera.eulerAngles.x, currentGC.sidePanelPosition.eulerAngles.x, Time.deltaTime * 10f),
                Mathf.LerpAngle(theCamera.eulerAngles.y, currentGC.sidePanelPosition.eulerAngles.y, Time.deltaTime * 10f), Mathf.LerpAngle(theCamera.eulerAngles.z, currentGC.sidePanelPosition.eulerAngles.z, Time.deltaTime * 10f));
            // Same preview and free-button rule as the bonnet, applied to the side panel.
            currentGC.UpdateTempColorToSPDecals(pickerDecals.CurrentColor);
            if (lastDecalIndex == decalAtStart)
            {
                if (pickerDecals.CurrentColor != currentGC.decals.lastSPDecalColor)
                {
                    buyDecalFreeBTN.gameObject.SetActive(true);
                }
                else
                {
                    buyDecalFreeBTN.gameObject.SetActive(false);
                }
            }
        }
        else if (currentScreen == screens.tuning)
        {
            theMGC.enablePanning = true;
            // UpdateTuning pushes the slider values to the car every frame. The buy button shows
            // when either whole-number value differs from the car's saved setting.
            UpdateTuning();
            if((int)suspensionSlider.value != currentGC.currentSuspension ||
                (int)camberSlider.value != currentGC.currentCamber)
            {
                buyTuningBTN.gameObject.SetActive(true);
            }
            else
            {
                buyTuningBTN.gameObject.SetActive(false);
            }
        }
        else if (currentScreen == screens.allLevels)
        {
            theMGC.enablePanning = false;

            cameraPanner.eulerAngles = new Vector3(Mathf.LerpAngle(cameraPanner.eulerAngles.x, startPannerRot.x, Time.deltaTime * 10f), Mathf.LerpAngle(cameraPanner.eulerAngles.y, startPannerRot.y, Time.deltaTime * 10f), Mathf.LerpAngle(cameraPanner.eulerAngles.z, startPannerRot.z, Time.deltaTime * 10f));
            theCamera.localPosition = Vector3.Lerp(theCamera.localPosition, startPosCam, Time.deltaTime * 10f);
            theCamera.localEulerAngles = new Vector3(Mathf.LerpAngle(theCamera.localEulerAngles.x, startRotCam.x, Time.deltaTime * 10f),
                Mathf.LerpAngle(theCamera.localEulerAngles.y, startRotCam.y, Time.deltaTime * 10f), Mathf.LerpAngle(theCamera.localEulerAngles.z, startRotCam.z, Time.deltaTime * 10f));
        }


        // Escape acts as the back button on every screen.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Back();
        }

        // Debug shortcuts: Left Shift+2 clears the current car's upgrades, and Left Shift+6 zeroes
        // the three purchase flags that ConfigureIAPs reads.
        if(Input.GetKey(KeyCode.LeftShift))
        {
            if(Input.GetKeyDown(KeyCode.Alpha2))
            {
                Debug.Log("Upgrades for current car cleared");
                currentGC.ClearUpgrades();
            }
            else if(Input.GetKeyDown(KeyCode.Alpha6))
            {
                Debug.Log("Purchase of Earn Double and Unlock Full Game Stopped!");
                PlayerPrefs.SetInt("ppf_allLevels", 0);
                PlayerPrefs.SetInt("ppf_allCars", 0);
                PlayerPrefs.SetInt("ppf_DoubleRewards", 0);
            }
        }
    }

    #endregion

    #region Car Change
    /// <summary>
    /// true leaves the start menu for the main menu; false returns to it. The main menu waits for
    /// the start menu's exit animation plus 0.7 s. currentScreen becomes mainMenu only after 1 s,
    /// through TurnScreenToMainAfter, so until then Update keeps treating the screen as the start
    /// menu.
    /// </summary>
    public void CloseStartScreen(bool flag)
    {
        if (flag)
        {
            // Make Garage On
            brokenGarage.SetActive(false);
            // Turned off and on so the object is enabled afresh even when it is already active.
            brokenGarage.SetActive(true);

            // Otherwise a pending CloseGarageAfter from an earlier return would switch the garage
            // off after it has just been reopened.
            if (willCloseGarage)
            {
                StopCoroutine(lastRoutine);
            }


            startMenuScreen.DisableObject();
            mainMenuScreen.EnableObject(startMenuScreen.maxPossibleAnimationTime + 0.7f);
            StartCoroutine(TurnScreenToMainAfter(1f));
            theSM.DullBG(false);
        }
        else
        {
            // Set at once, unlike the forward path, so the camera starts easing back straight
            // away.
            currentScreen = screens.startMenu;
            lastRoutine = StartCoroutine(CloseGarageAfter(1f));
            mainMenuScreen.DisableObject();
            startMenuScreen.EnableObject(mainMenuScreen.maxPossibleAnimationTime);
        }
    }

    /// <summary>
    /// Handle of the last CloseGarageAfter, kept so that a quick reopen can stop it.
    /// </summary>
    Coroutine lastRoutine;

    /// <summary>
    /// True while CloseGarageAfter is running.
    /// </summary>
    public bool willCloseGarage = false;

    #region Close Garage
    /// <summary>
    /// Waits 0.5 s, plays the garage exit animation, waits f seconds, and only then disables the
    /// garage and clears willCloseGarage.
    /// </summary>
    IEnumerator CloseGarageAfter(float f)
    {
        willCloseGarage = true;
        yield return new WaitForSeconds(0.5f);
        brokenGarage.GetComponent<Animator>().Play("Broken Garage_Exit");
        yield return new WaitForSeconds(f);
        brokenGarage.SetActive(false);
        Debug.Log("Disabled Garage from Coroutine!");
        willCloseGarage = false;
    }
    #endregion

    IEnumerator TurnScreenToMainAfter(float f)
    {
        yield return new WaitForSeconds(f);
        currentScreen = screens.mainMenu;
    }


    /// <summary>
    /// Steps to the next car, wrapping from the last back to index 0; with 6 cars, index 5 goes to
    /// 0. It then shows that car, refreshes its buy and lock state, and reloads its saved decals
    /// and rim colour.
    /// </summary>
    public void Next_Car()
    {
        if (carIndex < allCars.Length - 1)
        {
            carIndex++;
        }
        else
        {
            carIndex = 0;
        }

        ShowSelectedCar();
        CheckIfCurrentCarIsLocked();
        currentGC.GetOlderDecals();
        currentGC.UpdateRimColor();
    }

    public void Prev_Car()
    {
        // Wraps from index 0 to the last car.
        if (carIndex == 0)
        {
            carIndex = allCars.Length - 1;
        }
        else
        {
            carIndex--;
        }

        ShowSelectedCar();
        CheckIfCurrentCarIsLocked();
        currentGC.GetOlderDecals();
        currentGC.UpdateRimColor();
    }


    /// <summary>
    /// Sets the buy buttons and enables customise and upgrade according to the car's lock flag in
    /// theEM.carsUnlocked. Index 0 has no lock check. Indexes 1 and 2 offer only a coin price,
    /// while 3 to 5 also show an in-app button with a fixed price text. A locked car cannot be
    /// customised or upgraded. Indexes above 5 change nothing here.
    /// </summary>
    public void CheckIfCurrentCarIsLocked()
    {
        if (carIndex == 0)
        {
            carBuyButton.SetActive(false);
            carBuyIAPButton.SetActive(false);

            customizeBTN.interactable = true;
            upgradeBTN.interactable = true;
        }
        else if (carIndex == 1)
        {
            carBuyIAPButton.SetActive(false);
            if (theEM.carsUnlocked.cooperLocked)
            {
                carBuyButton.SetActive(true);
                carBuyAmtTxt.text = theEM.carPrices[1].carBuyPrice.ToString();

                customizeBTN.interactable = false;
                upgradeBTN.interactable = false;
            }
            else
            {
                carBuyButton.SetActive(false);
                customizeBTN.interactable = true;
                upgradeBTN.interactable = true;
            }
        }
        else if (carIndex == 2)
        {
            carBuyIAPButton.SetActive(false);
            if (theEM.carsUnlocked.raptorLocked)
            {
                carBuyButton.SetActive(true);
                carBuyAmtTxt.text = theEM.carPrices[2].carBuyPrice.ToString();

                customizeBTN.interactable = false;
                upgradeBTN.interactable = false;
            }
            else
            {
                carBuyButton.SetActive(false);
                customizeBTN.interactable = true;
                upgradeBTN.interactable = true;
            }
        }
        else if (carIndex == 3)
        {
            if (theEM.carsUnlocked.mercLocked)
            {
                carBuyButton.SetActive(true);
                carBuyIAPButton.SetActive(true);
                iapBuyAmtTxt.text = "$ 4.99";
                carBuyAmtTxt.text = theEM.carPrices[3].carBuyPrice.ToString();

                customizeBTN.interactable = false;
                upgradeBTN.interactable = false;
            }
            else
            {
                carBuyButton.SetActive(false);
                carBuyIAPButton.SetActive(false);
                customizeBTN.interactable = true;
                upgradeBTN.interactable = true;
            }
        }
        else if (carIndex == 4)
        {
            if (theEM.carsUnlocked.jeepLocked)
            {
                carBuyButton.SetActive(true);
                carBuyIAPButton.SetActive(true);
                iapBuyAmtTxt.text = "$ 9.99";
                carBuyAmtTxt.text = theEM.carPrices[4].carBuyPrice.ToString();

                customizeBTN.interactable = false;
                upgradeBTN.interactable = false;
            }
            else
            {
                carBuyButton.SetActive(false);
                carBuyIAPButton.SetActive(false);
                customizeBTN.interactable = true;
                upgradeBTN.interactable = true;
            }
        }
        else if (carIndex == 5)
        {
            if (theEM.carsUnlocked.chironLocked)
            {
                carBuyIAPButton.SetActive(true);
                carBuyButton.SetActive(true);
                iapBuyAmtTxt.text = "$ 15.99";
                carBuyAmtTxt.text = theEM.carPrices[5].carBuyPrice.ToString();

                customizeBTN.interactable = false;
                upgradeBTN.interactable = false;
            }
            else
            {
                carBuyButton.SetActive(false);
                carBuyIAPButton.SetActive(false);
                customizeBTN.interactable = true;
                upgradeBTN.interactable = true;
            }
        }
    }
    #endregion

    #region Buy Car
    /// <summary>
    /// Shows the confirmation prompt with the car's name and coin price only if the wallet covers
    /// that price; otherwise the in-app screen opens. The main menu is hidden instantly, and the
    /// carBought state moves the camera to the car's buy anchor.
    /// </summary>
    public void OpenBuyInterface()
    {
        if (thePW.money >= theEM.carPrices[carIndex].carBuyPrice)
        {
            mainMenuScreen.SetActive(false);
            carBuyScreen.SetActive("Buy " + currentGC.name + " for " + theEM.carPrices[carIndex].carBuyPrice + " ?");
            currentScreen = screens.carBought;
        }
        else
        {
            OpenInApps(true);
        }
    }

    /// <summary>
    /// Called from the confirmation prompt, after OpenBuyInterface has checked the funds. It
    /// charges the price, unlocks the car in theEM, and uses Back to close the prompt and return to
    /// the main menu.
    /// </summary>
    public void BuyCurrentCar()
    {
        Debug.Log("You purchased " + currentGC.name + " for " + theEM.carPrices[carIndex].carBuyPrice);

        carBuyButton.SetActive(false);
        carBuyIAPButton.SetActive(false);

        thePW.AddToWallet(-theEM.carPrices[carIndex].carBuyPrice);
        theEM.UnlockCar(carIndex);

        Back();
    }


    /// <summary>
    /// Starts an in-app purchase for cars 3 to 5, each with its own product ID; other indexes do
    /// nothing. The unlock itself happens in BuyCarDirectly_CallBack.
    /// </summary>
    public void IAP_BuyCurrentCar()
    {
        if(carIndex == 3)
        {
            theIAPM.BuyProductID("unlock_car04");
        }
        else if(carIndex == 4)
        {
            theIAPM.BuyProductID("unlock_car05");
        }
        else if(carIndex == 5)
        {
            theIAPM.BuyProductID("unlock_car06");
        }
    }

    /// <summary>
    /// Unlocks the car on show without charging the wallet and hides both buy buttons. It relies on
    /// carIndex still pointing at the car that was bought.
    /// </summary>
    public void BuyCarDirectly_CallBack()
    {
        carBuyButton.SetActive(false);
        carBuyIAPButton.SetActive(false);

        theEM.UnlockCar(carIndex);
    }

    #endregion

    #region Refresh Cars
    /// <summary>
    /// Hides every car, takes the one at carIndex as currentCar and currentGC, puts it back at its
    /// start position and updates the name text.
    /// </summary>
    private void ShowSelectedCar()
    {
        foreach (GameObject car in allCars)
        {
            car.SetActive(false);
        }

        currentCar = allCars[carIndex];
        currentGC = currentCar.GetComponent<Garage_Car>();
        currentCar.transform.position = initialPositions[carIndex];
        currentCar.SetActive(true);
        UpdateUI_CarChange();
    }

    private void UpdateUI_CarChange()
    {
        CarChangeUI.carName.text = currentGC.name;
    }

    #endregion


    #region Choose Car
    /// <summary>
    /// true confirms the car: it is stored for the level scene in InterLevelInfo and saved under
    /// the key Start reads, then the level menu replaces the main menu. false goes back.
    /// </summary>
    public void ChooseCar(bool flag)
    {
        if (flag)
        {
            InterLevelInfo.instance.carChoice = carIndex;
            PlayerPrefs.SetInt("PPF_LastCar", carIndex);
            currentScreen = screens.allLevels;

            mainMenuScreen.DisableObject();
            // Each Enable delay equals the outgoing panel's maxPossibleAnimationTime, so the new
            // panel comes in after the old one has left.
            levelsMainScreen.EnableObject(mainMenuScreen.maxPossibleAnimationTime);
        }
        else
        {
            currentScreen = screens.mainMenu;
            levelsMainScreen.DisableObject();
            mainMenuScreen.EnableObject(levelsMainScreen.maxPossibleAnimationTime);
        }
    }
    #endregion


    #region Customize


    public void OpenCustomization(bool flag)
    {
        if (flag)
        {
            mainMenuScreen.DisableObject();
            customizeScreen.EnableObject(mainMenuScreen.maxPossibleAnimationTime);
            currentScreen = screens.customizeMain;
        }
        else
        {
            customizeScreen.DisableObject();
            mainMenuScreen.EnableObject(customizeScreen.maxPossibleAnimationTime);
            currentScreen = screens.mainMenu;
        }
    }




    #region Rims

    /// <summary>
    /// On entry, the rim state comes from the first element of allRims. Its rimIndex is both the
    /// previewed and the starting rim, and its rim count bounds NextRim and PrevRim. On leaving,
    /// the unpurchased preview is removed.
    /// </summary>
    public void OpenRimsCustomization(bool flag)
    {
        if (flag)
        {
            customizeScreen.DisableObject();
            currentScreen = screens.customizationRims;
            customizationScreen_Rims.EnableObject(customizeScreen.maxPossibleAnimationTime);
            rimIndex = currentGC.allRims[0].rimIndex;
            rimAtStart = rimIndex;
            maxRims = currentGC.allRims[0].allRims.Length;
            rimsColorPicker.CurrentColor = currentGC.GetActiveRimsColor();
        }
        else
        {
            currentGC.RemoveTemporaryRims();
            customizationScreen_Rims.DisableObject();
            customizeScreen.EnableObject(customizationScreen_Rims.maxPossibleAnimationTime);
            currentScreen = screens.customizeMain;
        }
    }


    /// <summary>
    /// With 4 rims, index 3 wraps to 0; each step previews the rim through CheckRim.
    /// </summary>
    public void NextRim()
    {
        if (rimIndex < maxRims - 1)
        {
            rimIndex++;
        }
        else
        {
            rimIndex = 0;
        }
        currentGC.CheckRim(rimIndex);
    }

    public void PrevRim()
    {
        if (rimIndex > 0)
        {
            rimIndex--;
        }
        else
        {
            rimIndex = maxRims - 1;
        }
        currentGC.CheckRim(rimIndex);
    }

    /// <summary>
    /// Charges rimApplyPrice for a new rim. The rim is applied before Back, because Back leaves
    /// through OpenRimsCustomization(false) and its RemoveTemporaryRims call.
    /// </summary>
    public void ApplyRims()
    {
        if (thePW.money >= theEM.customizePrices.rimApplyPrice)
        {
            currentGC.ApplyRims();
            rimBuyButton.gameObject.SetActive(false);
            thePW.AddToWallet(-theEM.customizePrices.rimApplyPrice);

            Back();
        }
        else
        {
            OpenInApps(true);
        }
    }

    /// <summary>
    /// Applies a colour change on the fitted rim without charge; Update shows this button only in
    /// that case.
    /// </summary>
    public void ApplyRimsFree()
    {
        currentGC.ApplyRims();

        rimApplyBTN.gameObject.SetActive(false);

        Back();
    }

    #endregion

    #region Color

    /// <summary>
    /// On entry, loads the saved colour and shine into the picker and slider, so the preview starts
    /// from the car as it is. Leaving removes the unsaved preview.
    /// </summary>
    public void OpenColorCustomization(bool flag)
    {
        if (flag)
        {
            customizeScreen.DisableObject();
            currentScreen = screens.customizationColor;
            customizationScreen_Color.EnableObject(customizeScreen.maxPossibleAnimationTime);
            pickerBody.CurrentColor = currentGC.lastColor;
            bodyMetalSlider.value = currentGC.lastMetalBody;
        }
        else
        {
            currentGC.RemoveTempColorFromBody();
            customizationScreen_Color.DisableObject();
            customizeScreen.EnableObject(customizationScreen_Color.maxPossibleAnimationTime);
            currentScreen = screens.customizeMain;
        }
    }

    /// <summary>
    /// Charges the repaint price and commits the previewed colour before Back, whose close path
    /// removes the temporary body colour.
    /// </summary>
    public void ApplyBodyColor()
    {
        if (thePW.money >= theEM.customizePrices.carRepaintPrice)
        {
            thePW.AddToWallet(-theEM.customizePrices.carRepaintPrice);
            currentGC.ApplyTempColorToBody();

            Back();
        }
        else
        {
            OpenInApps(true);
        }
    }

    #endregion

    #region Windows

    /// <summary>
    /// Same pattern as ApplyBodyColor, using the glass price and the window tint.
    /// </summary>
    public void ApplyTintColor()
    {
        if (thePW.money >= theEM.customizePrices.glassRepaintPrice)
        {
            currentGC.ApplyTempColorToWindows();
            thePW.AddToWallet(-theEM.customizePrices.glassRepaintPrice);

            Back();
        }
        else
        {
            OpenInApps(true);
        }
    }

    public void OpenWindowCustomization(bool flag)
    {
        if (flag)
        {
            customizeScreen.DisableObject();
            currentScreen = screens.customizationWindows;
            customizationScreen_Windows.EnableObject(customizeScreen.maxPossibleAnimationTime);
            pickerGlass.CurrentColor = currentGC.lastColorWindows;
        }
        else
        {
            currentGC.RemoveTempColorFromWindows();
            customizationScreen_Windows.DisableObject();
            customizeScreen.EnableObject(customizationScreen_Windows.maxPossibleAnimationTime);
            currentScreen = screens.customizeMain;
        }
    }
    #endregion

    #region Decals
    /// <summary>
    /// Toggles the decal sub-menu: calling with true while it is already open closes it. While it
    /// is open, the rim, colour, glass and tuning buttons are disabled; closing re-enables them and
    /// returns to customizeMain.
    /// </summary>
    public void OpenDecalsSubMenu(bool flag)
    {
        if(flag)
        {
            if(currentScreen != screens.customizationDecalsSub)
            {
                currentScreen = screens.customizationDecalsSub;
                decalsSubMenu.SetActive(true);
                rimBTN.interactable = false;
                colorBTN.interactable = false;
                glassBTN.interactable = false;
                tuningBTN.interactable = false;
            }
            else
            {
                OpenDecalsSubMenu(false);
            }
        }
        else
        {
            decalsSubMenu.SetActive(false);
            rimBTN.interactable = true;
            colorBTN.interactable = true;
            glassBTN.interactable = true;
            tuningBTN.interactable = true;
            currentScreen = screens.customizeMain;
        }
    }

    /// <summary>
    /// Opens or closes the decal part list. showAnimatedDecals decides which scroll list shows, and
    /// the colour picker is hidden for animated decals. The object at theMGC.theMP is hidden while
    /// the list is open and shown again on close. Closing also resets the animated flag and closes
    /// the sub-menu.
    /// </summary>
    void OpenDecalsCustomization(bool flag)
    {
        if (flag)
        {
            theMGC.theMP.gameObject.SetActive(false);
            customizeScreen.DisableObject();
            currentScreen = screens.customizationDecal;
            customizationScreen_Decals.EnableObject(customizeScreen.maxPossibleAnimationTime);
            if(!showAnimatedDecals)
            {
                normalDecalScroll.SetActive(true);
                animatedDecalScroll.SetActive(false);
                pickerDecals.gameObject.SetActive(true);
            }
            else
            {
                normalDecalScroll.SetActive(false);
                animatedDecalScroll.SetActive(true);
                pickerDecals.gameObject.SetActive(false);
            }
        }
        else
        {
            theMGC.theMP.gameObject.SetActive(true);
            customizationScreen_Decals.DisableObject();
            customizeScreen.EnableObject(customizationScreen_Decals.maxPossibleAnimationTime);            
            currentScreen = screens.customizeMain;
            showAnimatedDecals = false;
            OpenDecalsSubMenu(false);
        }
    }

    public void OpenDecalsNormal()
    {
        showAnimatedDecals = false;
        OpenDecalsCustomization(true);
    }

    public void OpenDecalsAnimated()
    {
        showAnimatedDecals = true;
        OpenDecalsCustomization(true);
    }

    /// <summary>
    /// Selecting a part sets which projector previews decals, loads the part's saved colour and the
    /// decal index stored under its key, and hides both buy buttons until a decal or colour change.
    /// The decal list is switched off at once rather than animated out. false returns to the list
    /// and removes the temporary decal.
    /// </summary>
    public void SelectBonnetForDecals(bool flag)
    {
        if (flag)
        {
            customizationScreen_Decals.SetActive(false);
            currentScreen = screens.customizationDecals_Bonnet;
            customizationScreen_DecalsInside.EnableObject(customizationScreen_Decals.maxPossibleAnimationTime);
            pickerDecals.CurrentColor = currentGC.decals.lastBonnetDecalColor;
            selectedProjector = currentGC.decals.bonnetProjector;
            // Read with PlayerPrefs.GetInt, so a part with nothing saved starts at 0, meaning no
            // decal.
            lastDecalIndex = PlayerPrefs.GetInt(currentGC.decals.ppfDecalsBonnet);
            decalAtStart = lastDecalIndex;
            Debug.Log("Selected Bonnet For Decals decalAS = " + decalAtStart + " , lastDI = " + lastDecalIndex);
            buyDecalBTN.gameObject.SetActive(false);
            buyDecalFreeBTN.gameObject.SetActive(false);
            

        }
        else
        {
            customizationScreen_DecalsInside.DisableObject();
            customizationScreen_Decals.EnableObject(customizationScreen_DecalsInside.maxPossibleAnimationTime);
            currentScreen = screens.customizationDecal;
            currentGC.RemoveTempBonnetDecal();
        }
    }

    public void SelectRoofForDecals(bool flag)
    {
        if (flag)
        {
            customizationScreen_Decals.SetActive(false);
            currentScreen = screens.customizationDecals_Roof;
            customizationScreen_DecalsInside.EnableObject(customizationScreen_Decals.maxPossibleAnimationTime);
            pickerDecals.CurrentColor = currentGC.decals.lastRoofDecalColor;
            selectedProjector = currentGC.decals.roofProjector;
            lastDecalIndex = PlayerPrefs.GetInt(currentGC.decals.ppfDecalsRoof);
            decalAtStart = lastDecalIndex;
            buyDecalBTN.gameObject.SetActive(false);
            buyDecalFreeBTN.gameObject.SetActive(false);
        }
        else
        {
            customizationScreen_DecalsInside.DisableObject();
            customizationScreen_Decals.EnableObject(customizationScreen_DecalsInside.maxPossibleAnimationTime);
            currentScreen = screens.customizationDecal;
            currentGC.RemoveTempRoofDecal();
        }
    }

    public void SelectTrunkForDecals(bool flag)
    {
        if (flag)
        {
            customizationScreen_Decals.SetActive(false);
            currentScreen = screens.customizationDecals_Trunk;
            customizationScreen_DecalsInside.EnableObject(customizationScreen_Decals.maxPossibleAnimationTime);
            pickerDecals.CurrentColor = currentGC.decals.lastTrunkDecalColor;
            selectedProjector = currentGC.decals.trunkProjector;
            lastDecalIndex = PlayerPrefs.GetInt(currentGC.decals.ppfDecalsTrunk);
            decalAtStart = lastDecalIndex;
            buyDecalBTN.gameObject.SetActive(false);
            buyDecalFreeBTN.gameObject.SetActive(false);
        }
        else
        {
            customizationScreen_DecalsInside.DisableObject();
            customizationScreen_Decals.EnableObject(customizationScreen_DecalsInside.maxPossibleAnimationTime);
            currentScreen = screens.customizationDecal;
            currentGC.RemoveTempTrunkDecal();
        }
    }

    public void SelectSPForDecals(bool flag)
    {
        if (flag)
        {
            customizationScreen_Decals.SetActive(false);
            currentScreen = screens.customizationDecals_SidePanel;
            customizationScreen_DecalsInside.EnableObject(customizationScreen_Decals.maxPossibleAnimationTime);
            pickerDecals.CurrentColor = currentGC.decals.lastSPDecalColor;
            // Only the left side panel's projector shows the preview.
            selectedProjector = currentGC.decals.sidePanelProjectorL;
            lastDecalIndex = PlayerPrefs.GetInt(currentGC.decals.ppfDecalsSP);
            decalAtStart = lastDecalIndex;
            buyDecalBTN.gameObject.SetActive(false);
            buyDecalFreeBTN.gameObject.SetActive(false);
        }
        else
        {
            customizationScreen_DecalsInside.DisableObject();
            customizationScreen_Decals.EnableObject(customizationScreen_DecalsInside.maxPossibleAnimationTime);
            currentScreen = screens.customizationDecal;
            currentGC.RemoveTempSPDecal();
        }
    }

    /// <summary>
    /// Previews decal i on the selected part. Picking the starting decal hides both buttons, any
    /// other nonzero decal shows the paid button, and 0 removes the decal and shows the free
    /// button. Indexes 1 to 99 use decals[i - 1], so 1 is decals[0]. Larger indexes use
    /// animatedDecals[i - 101], so 103 is animatedDecals[2]. The part's animated flag on currentGC
    /// follows the choice.
    /// </summary>
    public void ApplyDecalOnSelectedPart(int i)
    {
        if (selectedProjector == null)
        {
            return;
        }
        lastDecalIndex = i;
        if (lastDecalIndex != decalAtStart)
        {
            if (lastDecalIndex != 0)
            {
                buyDecalBTN.gameObject.SetActive(true);
                buyDecalFreeBTN.gameObject.SetActive(false);
            }
            else
            {
                buyDecalBTN.gameObject.SetActive(false);
                buyDecalFreeBTN.gameObject.SetActive(true);
            }
        }
        else
        {
            buyDecalBTN.gameObject.SetActive(false);
            buyDecalFreeBTN.gameObject.SetActive(false);
        }
        if (i == 0)
        {
            selectedProjector.enabled = false;
            selectedProjector.GetComponent<Animate_Projector>().enabled = false;

        }
        else
        {
            if (i < 100)
            {
                selectedProjector.enabled = true;
                selectedProjector.GetComponent<Animate_Projector>().enabled =
                    false;
                // Static decal: the texture goes into the projector material's _ShadowTex slot
                // with the frame animator switched off.
                selectedProjector.material.SetTexture("_ShadowTex", decals[i-1]);
                Debug.Log("Previewing Decal " + i);
               
                if (currentScreen == screens.customizationDecals_Bonnet)
                {
                    currentGC.animatedBonnet = false;
                }
                else if (currentScreen == screens.customizationDecals_Roof)
                {
                    currentGC.animatedRoof = false;
                }
                else if (currentScreen == screens.customizationDecals_Trunk)
                {
                    currentGC.animatedTrunk = false;

                }
                else if (currentScreen == screens.customizationDecals_SidePanel)
                {
                    currentGC.animatedSide = false;
                }
            }
            else
            {
                selectedProjector.enabled = true;
                // Animated decal: mainTex is shown at once, and the Animate_Projector gets
                // otherTexs as its frames and is switched on.
                selectedProjector.material.SetTexture("_ShadowTex", animatedDecals[i-101].mainTex);
                selectedProjector.GetComponent<Animate_Projector>().sprites =
                    new Texture[animatedDecals[i-101].otherTexs.Length];
                selectedProjector.GetComponent<Animate_Projector>().sprites =
                    animatedDecals[i-101].otherTexs;

                selectedProjector.GetComponent<Animate_Projector>().enabled = true;
                if (currentScreen == screens.customizationDecals_Bonnet)
                {
                    currentGC.animatedBonnet = true;
                }
                else if (currentScreen == screens.customizationDecals_Roof)
                {
                    currentGC.animatedRoof = true;
                }
                else if (currentScreen == screens.customizationDecals_Trunk)
                {
                    currentGC.animatedTrunk = true;

                }
                else if (currentScreen == screens.customizationDecals_SidePanel)
                {
                    currentGC.animatedSide = true;
                }
            }
        }
        

       
        

    }

    /// <summary>
    /// Charges animatedDecalApplyPrice for any paid decal, static or animated. ApplyThisDecal runs
    /// first because it picks the part from currentScreen, which its own Back call then changes.
    /// </summary>
    public void ApplyThisDecal_Money()
    {
        if (thePW.money >= theEM.customizePrices.animatedDecalApplyPrice)
        {
            ApplyThisDecal();
            thePW.AddToWallet(-theEM.customizePrices.animatedDecalApplyPrice);
            buyDecalBTN.gameObject.SetActive(false);
        }
        else
        {
            OpenInApps(true);
        }
    }

    /// <summary>
    /// Commits lastDecalIndex to the part matching currentScreen, then goes back to the part list.
    /// The free button calls this directly.
    /// </summary>
    public void ApplyThisDecal()
    {
        if (currentScreen == screens.customizationDecals_Bonnet)
        {
            currentGC.ApplyTempBonnetDecal(lastDecalIndex);
                
        }
        if (currentScreen == screens.customizationDecals_Roof)
        {
            currentGC.ApplyTempRoofDecal(lastDecalIndex);
        }
        if (currentScreen == screens.customizationDecals_Trunk)
        {
            currentGC.ApplyTempTrunkDecal(lastDecalIndex);

        }
        if (currentScreen == screens.customizationDecals_SidePanel)
        {
            currentGC.ApplyTempSPDecal(lastDecalIndex);
        }

        Back();
    }

    #endregion

    #region Tuning

    /// <summary>
    /// On entry, loads the saved suspension and camber into the sliders; leaving discards unsaved
    /// changes on the car.
    /// </summary>
    public void OpenTuning(bool flag)
    {
        if (flag)
        {
            customizeScreen.DisableObject();
            currentScreen = screens.tuning;
            tuningScreen.EnableObject(customizeScreen.maxPossibleAnimationTime);
            suspensionSlider.value = currentGC.currentSuspension;
            camberSlider.value = currentGC.currentCamber;
        }
        else
        {
            tuningScreen.DisableObject();
            currentScreen = screens.customizeMain;
            customizeScreen.EnableObject(tuningScreen.maxPossibleAnimationTime);
            currentGC.RemoveTemporaryTuningChanges();
        }
    }

    public void UpdateTuning()
    {
        currentGC.ChangeSuspension((int)suspensionSlider.value);
        currentGC.ChangeCamber((int)camberSlider.value);
        
        // Slider steps show as tens of percent, so a value of 7 reads 70%.
        susSliderVal.text = (int)suspensionSlider.value * 10 + "%";
        camSliderVal.text = (int)camberSlider.value * 10 + "%";
    }

    /// <summary>
    /// Puts the sliders back to the car's default suspension and zero camber; the next Update
    /// pushes these values to the car.
    /// </summary>
    public void ResetTuningForCurrentCar()
    {
        suspensionSlider.value = currentGC.defaultSuspension;
        camberSlider.value = 0;
        currentGC.ResetTuning();
    }

    /// <summary>
    /// Saves before Back, because Back leaves through OpenTuning(false), which removes temporary
    /// tuning changes.
    /// </summary>
    public void ApplyTuning()
    {
        if (thePW.money >= theEM.customizePrices.tuningStancePrice)
        {
            currentGC.SaveTuningChanges();
            thePW.AddToWallet(-theEM.customizePrices.tuningStancePrice);
            buyTuningBTN.gameObject.SetActive(false);
            Back();
        }
        else
        {
            OpenInApps(true);
        }
    }

    #endregion

    #endregion

    #region mode Choose

    /// <summary>
    /// Closes the current screen by calling its open method with false, or the equivalent steps. On
    /// the start menu it shows the exit prompt instead. That first check stands apart from the
    /// else-if chain, which acts only on the other states.
    /// </summary>
    public void Back()
    {
        Debug.Log("Back called on " + currentScreen);
        if(currentScreen == screens.startMenu)
        {
            Debug.Log("<color=yellow>QUITTING APPLICATION!</color>");
            exitScreen.SetActive(true);
        }

        if (currentScreen == screens.mainMenu)
        {
            CloseStartScreen(false);
        }

        else if (currentScreen == screens.customizeMain)
        {
            OpenCustomization(false);
        }
        else if (currentScreen == screens.upgradeScreen)
        {
            OpenCarUpgradeScreen(false);
        }
        else if (currentScreen == screens.carBought)
        {
            // OpenBuyInterface hid the main menu instantly, so it is enabled again with no delay.
            currentScreen = screens.mainMenu;
            gameHeader.SetActive(true);
            carBuyScreen.SetActive(false);
            mainMenuScreen.EnableObject(0f);
        }
        else if (currentScreen == screens.customizationRims)
        {
            OpenRimsCustomization(false);
        }
        else if (currentScreen == screens.customizationColor)
        {
            OpenColorCustomization(false);
        }
        else if (currentScreen == screens.customizationWindows)
        {
            OpenWindowCustomization(false);
        }
        else if (currentScreen == screens.customizationDecalsSub)
        {
            OpenDecalsSubMenu(false);
        }
        else if (currentScreen == screens.customizationDecal)
        {
            OpenDecalsCustomization(false);
        }

        else if (currentScreen == screens.customizationDecals_Bonnet)
        {
            SelectBonnetForDecals(false);
        }
        else if (currentScreen == screens.customizationDecals_Roof)
        {
            SelectRoofForDecals(false);
        }
        else if (currentScreen == screens.customizationDecals_Trunk)
        {
            SelectTrunkForDecals(false);
        }
        else if (currentScreen == screens.customizationDecals_SidePanel)
        {
            SelectSPForDecals(false);
        }


        else if (currentScreen == screens.tuning)
        {
            OpenTuning(false);
        }

        else if (currentScreen == screens.allLevels)
        {
            ChooseCar(false);
        }
        else if (currentScreen == screens.levelsSelect)
        {
            // Hides the list for the active mode. In every mode, the delay before the main level
            // menu uses the parkour list's animation time.
            if (InterLevelInfo.instance.gameMode == InterLevelInfo.gameModes.parkour)
            {
                levelsSelectScreenParkour.DisableObject();
            }
            if (InterLevelInfo.instance.gameMode == InterLevelInfo.gameModes.checkpoint)
            {
                levelsSelectScreenCheckpoint.DisableObject();
            }
            if (InterLevelInfo.instance.gameMode == InterLevelInfo.gameModes.drift)
            {
                levelsSelectScreenDrift.DisableObject();
            }
            levelsMainScreen.EnableObject(levelsSelectScreenParkour.maxPossibleAnimationTime);
            currentScreen = screens.allLevels;
        }

        else if (currentScreen == screens.infoScreen)
        {
            OpenInfoScreen(false);
        }
        else if (currentScreen == screens.settingsScreen)
        {
            OpenSettings(false);
        }
    }

    #endregion

    #region Play Mode

    #region Free Mode
    /// <summary>
    /// Free roam has no level list, so the scene starts directly after half a second.
    /// </summary>
    public void StartFreeMode()
    {
        InterLevelInfo.instance.gameMode = InterLevelInfo.gameModes.freeRoam;
        levelsMainScreen.DisableObject();
        gameHeader.SetActive(false);
        StartCoroutine(StartCarWaited(0.5f));
    }
    #endregion

    #region Checkpoint Mode
    public void StartCheckpoints()
    {
        InterLevelInfo.instance.gameMode = InterLevelInfo.gameModes.checkpoint;
        levelsMainScreen.DisableObject();
        currentScreen = screens.levelsSelect;
        levelsSelectScreenCheckpoint.EnableObject(levelsMainScreen.maxPossibleAnimationTime);

        GetInfoForCheckpointLevels();
    }

    #endregion

    #region Parkour Mode
    public void StartParkour()
    {
        InterLevelInfo.instance.gameMode = InterLevelInfo.gameModes.parkour;
        levelsMainScreen.DisableObject();
        currentScreen = screens.levelsSelect;
        levelsSelectScreenParkour.EnableObject(levelsMainScreen.maxPossibleAnimationTime);


        GetInfoForParkourLevels();
    }

    #endregion

    #region Drift Mode
    public void StartDriftMode()
    {
        InterLevelInfo.instance.gameMode = InterLevelInfo.gameModes.drift;
        levelsMainScreen.DisableObject();
        currentScreen = screens.levelsSelect;
        levelsSelectScreenDrift.EnableObject(levelsMainScreen.maxPossibleAnimationTime);

        GetInfoForDriftLevels();
    }

    #endregion
    #endregion

    #region Play Levels

    #region General
    /// <summary>
    /// Stores the level index for the next scene, hides the active mode's list and starts the car
    /// one second later.
    /// </summary>
    public void PlayLevel(int i)
    {
        InterLevelInfo.instance.levelChoice = i;
        if (InterLevelInfo.instance.gameMode == InterLevelInfo.gameModes.parkour)
        {
            levelsSelectScreenParkour.DisableObject();
        }
        else if (InterLevelInfo.instance.gameMode == InterLevelInfo.gameModes.checkpoint)
        {
            levelsSelectScreenCheckpoint.DisableObject();
        }
        else if (InterLevelInfo.instance.gameMode == InterLevelInfo.gameModes.drift)
        {
            levelsSelectScreenDrift.DisableObject();
        }
        gameHeader.SetActive(false);
        StartCoroutine(StartCarWaited(1f));
    }



    /// <summary>
    /// First unsubscribes the reward handler from the static ad event, so the event no longer
    /// reaches this object once the scene changes. Then, after f seconds, it starts the car, waits
    /// 1 s, shows the loading screen, waits 0.5 s and loads scene build index 1.
    /// </summary>
    IEnumerator StartCarWaited(float f)
    {
        Unity_Ads.onCompletedRewarded -= EarnFreeCoins_Reward;
        theSM.DullBG(true);
        yield return new WaitForSeconds(f);
        currentGC.StartCar();
        yield return new WaitForSeconds(1f);
        loadingScreen.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(1);
    }

    #endregion

    #region Checkpoint Level
    /// <summary>
    /// Checkpoint levels use the Best_Times slots from 10 up, so level 0 reads allLocked[10] and
    /// allTimes[10]. A stored time of 0 means no run and gives 0 stars. Otherwise lower is better:
    /// a time of 42 against a three-star limit of 45 gives 3 stars.
    /// </summary>
    private void GetInfoForCheckpointLevels()
    {
        for (int i = 0; i < allCPLevels.Length; i++)
        {
            Level_Info thisLevel = allCPLevels[i];
            thisLevel.isLocked = theBT.allLocked[i + 10];
            thisLevel.MakeLocked();

            if (!thisLevel.isLocked)
            {
                float timeS = theBT.allTimes[i + 10];
                if (timeS != 0)
                {
                    if (timeS <= thisLevel.time3Stars)
                    {
                        thisLevel.starsScored = 3;
                    }
                    else if (timeS <= thisLevel.time2Stars)
                    {
                        thisLevel.starsScored = 2;
                    }
                    else
                    {
                        thisLevel.starsScored = 1;
                    }
                }
                else
                {
                    thisLevel.starsScored = 0;
                }

            }
            else
            {
                thisLevel.starsScored = 0;
            }
            
            thisLevel.ApplyStars();
        }
    }
    #endregion

    #region Parkour Level
    /// <summary>
    /// Parkour levels use the slots from 0 with the same rule. A time of 0 gives no stars; a time
    /// at or under time3Stars or time2Stars earns 3 or 2 stars, and any other time earns 1.
    /// </summary>
    private void GetInfoForParkourLevels()
    {
        for (int i = 0; i < allPOLevels.Length; i++)
        {
            Level_Info thisLevel = allPOLevels[i];
            thisLevel.isLocked = theBT.allLocked[i];
            thisLevel.MakeLocked();
            if (!thisLevel.isLocked)
            {
                float timeS = theBT.allTimes[i];
                if (timeS != 0)
                {
                    if (timeS <= thisLevel.time3Stars)
                    {
                        thisLevel.starsScored = 3;
                    }
                    else if (timeS <= thisLevel.time2Stars)
                    {
                        thisLevel.starsScored = 2;
                    }
                    else
                    {
                        thisLevel.starsScored = 1;
                    }
                }
                else
                {
                    thisLevel.starsScored = 0;
                }
            }
            else
            {
                thisLevel.starsScored = 0;
            }
            
            thisLevel.ApplyStars();
        }
    }
    #endregion

    #region Drift Level
    /// <summary>
    /// Drift levels use the slots from 25, with the comparison reversed. The stored value must
    /// reach time3Stars or time2Stars, so a higher value earns more stars.
    /// </summary>
    private void GetInfoForDriftLevels()
    {
        for (int i = 0; i < allDriftLevels.Length; i++)
        {
            Level_Info thisLevel = allDriftLevels[i];
            thisLevel.isLocked = theBT.allLocked[i + 25];
            thisLevel.MakeLocked();
            if (!thisLevel.isLocked)
            {
                float timeS = theBT.allTimes[i + 25];
                if (timeS != 0)
                {
                    if (timeS >= thisLevel.time3Stars)
                    {
                        thisLevel.starsScored = 3;
                    }
                    else if (timeS >= thisLevel.time2Stars)
                    {
                        thisLevel.starsScored = 2;
                    }
                    else
                    {
                        thisLevel.starsScored = 1;
                    }
                }
                else
                {
                    thisLevel.starsScored = 0;
                }
            }
            else
            {
                thisLevel.starsScored = 0;
            }


            thisLevel.ApplyStars();
        }
    }

    #endregion
    #endregion


    #region Car Upgrade

    /// <summary>
    /// Enabled with no delay because the main menu panel stays up; only the listed objects are
    /// hidden.
    /// </summary>
    public void OpenCarUpgradeScreen(bool flag)
    {
        if(flag)
        {
            foreach(GameObject obj in allUIThatIsEnabledInMainMenuButNotInUpgradeMenu){
                obj.SetActive(false);

            }
            carUpgradeScreen.EnableObject(0f);
            currentScreen = screens.upgradeScreen;
        }
        else
        {
            carUpgradeScreen.DisableObject();
            foreach(GameObject obj in allUIThatIsEnabledInMainMenuButNotInUpgradeMenu){
                obj.SetActive(true); 
            }
            currentScreen = screens.mainMenu;
        }
    }

    public void SelectEngineForUpgradation()
    {
        CarUpgradeUI.selectedPart = 0;
    }
    public void SelectTiresForUpgradation()
    {
        CarUpgradeUI.selectedPart = 1;
    }
    public void SelectBodyForUpgradation()
    {
        CarUpgradeUI.selectedPart = 2;
    }
    public void SelectNitroForUpgradation()
    {
        CarUpgradeUI.selectedPart = 3;
    }

    /// <summary>
    /// Charges the selected part's price at its current level and upgrades it; a shortfall opens
    /// the in-app screen.
    /// </summary>
    public void UpgradeSelectedPart()
    {
        if (CarUpgradeUI.selectedPart == 0)
        {
            // The price charged is indexed by the current level, the same entry Update displays
            // for this part. A part whose level has reached the end of its prices is not upgraded.
            if (currentGC.levelAccel >= theEM.carPrices[carIndex].engineUpgradePrices.Length) return;
            if (thePW.money >= theEM.carPrices[carIndex].engineUpgradePrices[currentGC.levelAccel])
            {
                thePW.AddToWallet(-theEM.carPrices[carIndex].engineUpgradePrices[currentGC.levelAccel]);

                currentGC.Upgrade_Engine();
            }
            else
            {
                OpenInApps(true);
            }
        }
        else if (CarUpgradeUI.selectedPart == 1)
        {
            if (currentGC.levelBrakes >= theEM.carPrices[carIndex].brakeUpgradePrices.Length) return;
            if (thePW.money >= theEM.carPrices[carIndex].brakeUpgradePrices[currentGC.levelBrakes])
            {
                thePW.AddToWallet(-theEM.carPrices[carIndex].brakeUpgradePrices[currentGC.levelBrakes]);

                currentGC.Upgrade_Tires();
            }
            else
            {
                OpenInApps(true);
            }
        }
        else if (CarUpgradeUI.selectedPart == 2)
        {
            if (currentGC.levelTS >= theEM.carPrices[carIndex].bodyUpgradePrices.Length) return;
            if (thePW.money >= theEM.carPrices[carIndex].bodyUpgradePrices[currentGC.levelTS])
            {
                thePW.AddToWallet(-theEM.carPrices[carIndex].bodyUpgradePrices[currentGC.levelTS]);

                currentGC.Upgrade_Body();
            }
            else
            {
                OpenInApps(true);
            }
        }
        else if (CarUpgradeUI.selectedPart == 3)
        {
            if (currentGC.levelNitro >= theEM.carPrices[carIndex].nitroUpgradePrices.Length) return;
            if (thePW.money >= theEM.carPrices[carIndex].nitroUpgradePrices[currentGC.levelNitro])
            {
                thePW.AddToWallet(-theEM.carPrices[carIndex].nitroUpgradePrices[currentGC.levelNitro]);

                currentGC.Upgrade_Nitro();
            }
            else
            {
                OpenInApps(true);
            }
        }
        else
        {
            Debug.Log("Invalid Choice!");
        }
    }

    #endregion

    #region Info Screen

    /// <summary>
    /// Both info and settings return to the start menu when closed.
    /// </summary>
    public void OpenInfoScreen(bool flag)
    {
        if (flag)
        {
            infoScreen.EnableObject(0f);
            currentScreen = screens.infoScreen;
        }
        else
        {
            infoScreen.DisableObject();
            currentScreen = screens.startMenu;
        }
    }

    #endregion

    #region Free Coins

    /// <summary>
    /// The handler is added only when it is not already registered, because each added copy pays
    /// the reward again; two copies would add 2000 per ad.
    /// </summary>
    public void EarnFreeCoins()
    {
        System.Reflection.MethodInfo rewardMethod = SymbolExtensions.GetMethodInfo(() => EarnFreeCoins_Reward());
        if (!theUADS.IsEventHandlerRegistered(rewardMethod))
        {
            Unity_Ads.onCompletedRewarded += EarnFreeCoins_Reward;
        }
        theUADS.ShowRewardedAd();
    }


    private void EarnFreeCoins_Reward()
    {
        thePW.AddToWallet(1000);
        Debug.Log("Reward Added To Wallet: 1000");
    }

    #endregion

    #region Settings

    public void OpenSettings(bool flag)
    {
        if (flag)
        {
            settingsScreen.EnableObject(0f);
            currentScreen = screens.settingsScreen;
        }
        else
        {
            settingsScreen.DisableObject();
            currentScreen = screens.startMenu;
        }
    }

    #endregion

    #region In_Apps

    /// <summary>
    /// Remembers the screen it covers and restores it on close. Back has no case for inAppsScreen,
    /// so this screen closes only through OpenInApps(false).
    /// </summary>
    public void OpenInApps(bool flag)
    {
        if (flag)
        {
            inAppsScreen.EnableObject(0f);
            lastScreen = currentScreen;
            currentScreen = screens.inAppsScreen;
        }
        else
        {
            inAppsScreen.DisableObject();
            currentScreen = lastScreen;
        }
    }

    /// <summary>
    /// A stored 1 marks a purchase as owned and disables its button. Any other value, including the
    /// 0 given for a missing key, leaves the button enabled.
    /// </summary>
    public void ConfigureIAPs()
    {
        if (PlayerPrefs.GetInt("ppf_DoubleRewards") == 1)
        {
            earnDoubleBTN.interactable = false;
        }
        else
        {
            earnDoubleBTN.interactable = true;
        }

        if(PlayerPrefs.GetInt("ppf_allLevels") == 1)
        {
            unlockFullBTN.interactable = false;
        }
        else
        {
            unlockFullBTN.interactable = true;
        }
    }

    #endregion

    #region ExitScreen

    /// <summary>
    /// Quits from the exit prompt that Back raises on the start menu; CancelQuit only hides the
    /// prompt.
    /// </summary>
    public void ConfirmQuit()
    {
        Application.Quit();
    }

    public void CancelQuit()
    {
        exitScreen.SetActive(false);
    }

    #endregion
}
