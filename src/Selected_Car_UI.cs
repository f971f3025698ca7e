/*
 * Drives the in-game HUD and menus for whichever car Car_Selection currently holds. Each frame,
 * Update re-reads that car, reparents the 3D canvas when the car changes, refreshes the speed, RPM
 * and nitro gauges, and holds the car in neutral while controls are stopped. The public methods
 * are button handlers that mostly forward to the car's theCR component (race start, retry, next,
 * leave, resets), toggle mode-specific panel groups, or show a rewarded ad whose completion
 * callback then calls theCR. Pausing, photography mode and the tutorial each change Time.timeScale
 * or the Sound_Manager state, so entering and leaving them must stay paired.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Selected_Car_UI : MonoBehaviour {

    /// <summary>
    /// Supplies the current car, that car's race component and the selected mode; fetched in Start
    /// and fetched again in StopControls if no car is set yet.
    /// </summary>
    private Car_Selection theCS;

    // For Physics
    public bool showPhysicsUI;
    [Header ("For Physics")]
    public RCC_CarControllerV3 selectedCar;
    public In_Air_Controls selectedCarIAC;
    public Slider frontSuspension;
    public Slider rearSuspensions;
    public Slider frontCamber;
    public Slider rearCamber;
    /// <summary>
    /// Car seen on the previous frame; Update compares against it so the per-car setup runs once
    /// per switch rather than every frame.
    /// </summary>
    private RCC_CarControllerV3 tempCar;
    public GameObject physicsScreen;
    [HideInInspector]
    public float selectedCarSpeed;
    [HideInInspector]
    public float selectedCarMaxSpeed;
    public Text selectedCarSpeedTxt;
    public Image selectedCarSpeedIMG;
    public Image nitroFillImage;
    public Transform Canvas_3D;
    /// <summary>
    /// Public copy of the car's rawEngineRPM, refreshed in Update while a car is set.
    /// </summary>
    public float rawRPM;

    
    // For Normal Mode
    [Header ("Race Start Screen")]
    public GameObject raceStartPrompt;
    public Text raceStartPrompt_HeadingTxt;
    public Text raceStartPrompt_RewardTxt;
    public GameObject countDownScreen;

    
    [Header("Race Complete Screens")]
    
    public GameObject raceEndPrompt_FreeRoam;
    public Text freeRoam_RewardTxt;

    public GameObject raceEndPrompt_Parkour;
    public GameObject raceEndPrompt_Checkpoint;
    public GameObject raceEndPrompt_Drift;

    public GameObject checkpointLose_Screen;
    public GameObject driftLose_Screen;
    public GameObject freeRoamLose_Screen_CP;
    public GameObject freeRoamLose_Screen_Drift;

    public GameObject raceNextBTN_Parkour;
    public GameObject raceNextBTN_Checkpoint;
    public GameObject raceNextBTN_Drift;
    
    // Parkour Mode
    [Header("For Parkour")]
    public Text completionTimeParkourTxt;
    public Text bestCompletionTimeParkourTxt;
    public Text completionRewardParkourTxt;
    public Text noResetTxt;
    public Text airTimeRewardTxt;
    public Text totalRewardParkourTxt;
    public Text doubleRewardTxt_Parkour;
    public GameObject claim2x_Parkour;
    public GameObject star1Parkour;
    public GameObject star2Parkour;
    public GameObject star3Parkour;
    public GameObject[] allParkoutUI;
    public Text timerText;

    // Checkpoint Mode
    [Header("For Checkpoint")]
    public Text completionTimeCPTxt;
    public Text bestCompletionTimeCPTxt;
    public Text completionRewardCPTxt;
    public Text noDamageTxt;
    public Text driftTimeRewardTxt;
    public Text totalRewardCPTxt;
    public Text doubleRewardTxt_CP;
    public Button continueRewarded_CP_FR;
   
    public GameObject claim2x_CP;
    public GameObject continueRewarded_CP;
    public GameObject[] allCheckpointModeUI;
    public Text checkpointsCollectedText;
    public GameObject star1CP;
    public GameObject star2CP;
    public GameObject star3CP;

    // Drift Mode
    [Header("For Drift Mode")]
    public GameObject[] allDriftModeUI;
    public Animator driftShake;
    public Image driftMeterIMG;
    public Image driftMeterIMG2;
    public Text driftPercentage;
    public GameObject fireParticles;
    public GameObject wrongSideDrift;
    public Text driftPointsTxt;
    public Text bestDriftPointsTxt;
    public Text completionRewardDriftTxt;
    public Text noDamageDriftRewardTxt;
    public Text noNOSDriftRewardTxt;
    public Text totalRewardDriftTxt;
    public Text doubleRewardTxt_Drift;
    public GameObject claim2x_Drift;
    public GameObject star1Drift;
    public GameObject star2Drift;
    public GameObject star3Drift;

    // Speed Trap
    [Header("For Speed Trap")]
    public GameObject speedTrapPrompt;

    // For Pause
    [Header("For Pause")]
    public GameObject pauseUI;
    public GameObject pause_InRace_FreeRoam;
    public GameObject pause_In_Race_Normal;
    public GameObject pause_NotInRace;

    // Other
    private bool stopSelectedCar;
    /// <summary>
    /// Starts true so the release branch in Update does not shift gears before controls were ever
    /// stopped; it is cleared while stopped so exactly one upshift follows each release.
    /// </summary>
    private bool shiftedOnce = true;

    public Text levelNumberTxt;
    public MagMesh theMM;

    // Tutorial
    [Header("Tutorial")]
    public GameObject tutorialInterface;
    public GameObject part1;
    public GameObject part2;
    public GameObject part3;
    /// <summary>
    /// Tutorial step: 0 to 2 select which part is shown, and 3 means finished, which makes
    /// Next_Tutorial do nothing.
    /// </summary>
    private int tutProgress;
    public Text nextBTNText;

    [HideInInspector]
    public bool startAirTime;

    public Sound_Manager theSM;

    public Photography_CameraScript thePSC;
    public GameObject gameUI;
    public GameObject photographyUI;
    public Unity_Ads theUADS;
    public bool useMPH;

    // Use this for initialization
    void Start() {
        // Fetched first because the following setup and every Update depend on the current car and
        // its In_Air_Controls.
        theCS = GetComponent<Car_Selection>();
        selectedCar = theCS.currentCar;
        selectedCarIAC = selectedCar.GetComponent<In_Air_Controls>();

        // Make all screens false - start default
        raceStartPrompt.SetActive(false);
        raceEndPrompt_FreeRoam.SetActive(false);

        raceEndPrompt_Parkour.SetActive(false);
        raceEndPrompt_Checkpoint.SetActive(false);
        raceEndPrompt_Drift.SetActive(false);

        driftLose_Screen.SetActive(false);

        fireParticles.SetActive(false);

        freeRoamLose_Screen_CP.SetActive(false);
        freeRoamLose_Screen_Drift.SetActive(false);

        checkpointLose_Screen.gameObject.SetActive(false);

        doubleRewardTxt_CP.gameObject.SetActive(false);
        doubleRewardTxt_Drift.gameObject.SetActive(false);
        doubleRewardTxt_Parkour.gameObject.SetActive(false);

        // Photography starts fully off; Start_PhotographyMode enables the camera script again when
        // entered.
        thePSC.Turn_Off_PostProcessing();
        thePSC.enabled = false;
        photographyUI.SetActive(false);

        wrongSideDrift.SetActive(false);

        countDownScreen.SetActive(false);

        pauseUI.SetActive(false);

        speedTrapPrompt.SetActive(false);

        // For Checkpoint Mode
        ShowCheckpointUI(false);

        // For Parkour Mode
        ShowParkourUI(false);

        // For Drift Mode
        ShowDriftUI(false);

        // Hides the first, second and third star objects of all three modes.
        TurnOffStars();

        // GetInt returns 0 for a key that was never saved, so a first launch shows the tutorial;
        // Next_Tutorial stores 1 at its last step.
        if (PlayerPrefs.GetInt("ppf_Tut") == 0)
        {
            ShowTutorial();
        }
        else
        {
            tutorialInterface.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Re-read every frame because Car_Selection can swap the active car at any time.
        selectedCar = theCS.currentCar;

        if (tempCar != selectedCar)
        {
            tempCar = selectedCar;
            selectedCarIAC = selectedCar.GetComponent<In_Air_Controls>();
            // The 3D canvas rides on the car at its canvas3DPoint; zeroing local position and
            // rotation snaps it exactly onto that point.
            Canvas_3D.transform.SetParent( selectedCar.GetComponent<Fenlano_Camera_Config>().canvas3DPoint);
            Canvas_3D.transform.localPosition = Vector3.zero;
            Canvas_3D.transform.localEulerAngles = Vector3.zero;
        }

        // The R key does the same as the reset button.
        if (Input.GetKeyDown(KeyCode.R))
        {
            ResetCar();
        }
        if (selectedCar != null)
        {
            selectedCarSpeed = selectedCar.speed;
            selectedCarMaxSpeed = selectedCar.maxspeed;
           
           if (!useMPH)
           {
                // Speed is truncated, not rounded: 87.9 shows as 87 km/h.
                selectedCarSpeedTxt.text = (((int)selectedCarSpeed).ToString() + "    km/h");
           }
           else
           {
                // The factor 0.621 converts km/h to mph, e.g. 100 km/h gives 62.1 and is shown as
                // 62 mph.
                selectedCarSpeedTxt.text = (((int)(selectedCarSpeed * 0.621f)).ToString() + "    mph");
            }

            // The gauge fill is the 0 to 1 ratio of engine RPM to its maximum, e.g. 3500 of 7000
            // fills half.
            selectedCarSpeedIMG.fillAmount = selectedCar.engineRPM / selectedCar.maxEngineRPM;
            rawRPM = selectedCar.rawEngineRPM;
            nitroFillImage.fillAmount = selectedCar.NoS / selectedCar.maxNOS;
        }

        // While stopped, the car is forced into neutral every frame; on the first frame after
        // release, neutral is cleared and one upshift puts it back in gear.
        if (stopSelectedCar)
        {
            selectedCar.NGear = true;
            shiftedOnce = false;
        }
        else
        {
            if (!shiftedOnce)
            {
                shiftedOnce = true;
                selectedCar.NGear = false;
                selectedCar.GearShiftUp();
            }
        }
    }

    /// <summary>
    /// Applies one slider value as the suspension distance to all four wheel colliders alike.
    /// </summary>
    private void OnSuspensionValuesChanged(float val)
    {
        selectedCar.FrontLeftWheelCollider.wheelCollider.suspensionDistance = val;
        selectedCar.FrontRightWheelCollider.wheelCollider.suspensionDistance = val;
        selectedCar.RearRightWheelCollider.wheelCollider.suspensionDistance = val;
        selectedCar.RearLeftWheelCollider.wheelCollider.suspensionDistance = val;
    }

    /// <summary>
    /// Sets the same camber on all four wheels, calling WheelAlign after each so the new angle is
    /// applied.
    /// </summary>
    private void OnCamberValuesChanged(float val)
    {
        selectedCar.FrontLeftWheelCollider.camber = val;
        selectedCar.FrontLeftWheelCollider.WheelAlign();

        selectedCar.FrontRightWheelCollider.camber = val;
        selectedCar.FrontRightWheelCollider.WheelAlign();

        selectedCar.RearLeftWheelCollider.camber = val;
        selectedCar.RearLeftWheelCollider.WheelAlign();

        selectedCar.RearRightWheelCollider.camber = val;
        selectedCar.RearRightWheelCollider.WheelAlign();
    }

    /// <summary>
    /// Puts the car back on its last checkpoint through its race component, then resets the air
    /// timer on its In_Air_Controls.
    /// </summary>
    public void ResetCar()
    {
        selectedCar.theCR.PutVehicleOnLastCheckpoint();
        selectedCar.GetComponent<In_Air_Controls>().ResetAirTimer();
    }

    /// <summary>
    /// Places the car at the MagMesh transform closest to its current position, taking that
    /// transform's rotation, then resets the air timer.
    /// </summary>
    public void ExtremeReset()
    {
        Transform _lastSafePos = theMM.FindClosestTransform(selectedCar.transform.position);
        selectedCar.theCR.PutVehicleOnFixedPosition(_lastSafePos.position, _lastSafePos.eulerAngles);
        selectedCar.GetComponent<In_Air_Controls>().ResetAirTimer();
    }

    /// <summary>
    /// Only sets the car's repairNow flag; the repair itself is left to whatever reads that flag.
    /// </summary>
    public void RepairCar()
    {
        selectedCar.repairNow = true;
    }

    public void StartRace()
    {
        selectedCar.theCR.ConfirmRaceStart();
    }

    public void RejectRace()
    {
        selectedCar.theCR.RejectRaceStart();
    }

    public void OK_Race_Complete()
    {
        selectedCar.theCR.OKCompletedRace();
    }

    public void Retry_Race_Complete()
    {
        // ShowPauseUI(false) afterwards also restores Time.timeScale to 1, the background audio
        // and the car sounds.
        selectedCar.theCR.RetryCompletedRace();

        ShowPauseUI(false);
    }

    public void LeaveCurrentRace()
    {
        // Besides leaving the race, this turns car sounds back on and hides the pause panel and
        // all three mode HUD groups; Time.timeScale is not changed here.
        selectedCar.theCR.LeaveCurrentRace();
        theSM.SetRCC_SoundsOff(false);
        pauseUI.SetActive(false);

        ShowCheckpointUI(false);
        ShowDriftUI(false);
        ShowParkourUI(false);
    }
    
    public void NextRace()
    {
        selectedCar.theCR.NextRace();
    }

    public void Home()
    {
        // Resets time through the race component before loading the scene at build index 0.
        selectedCar.theCR.ResetTime();

        SceneManager.LoadScene(0);
    }

    public void ShowPauseUI(bool flag)
    {
        // Pausing sets Time.timeScale to 0 and mutes car sounds, while unpausing restores scale 1;
        // exactly one of three panels is shown: free-roam race (mode 0), other race modes, or not
        // in a race.
        pauseUI.SetActive(flag);

        if (flag)
        {
            Time.timeScale = 0;

            theSM.DullBGToSpecific(5000f);
            theSM.SetRCC_SoundsOff(true);

            if(theCS.currentCarCR.playerInRace)
            {
                if(theCS.selectedMode == 0)
                {
                    pause_In_Race_Normal.SetActive(false);
                    pause_NotInRace.SetActive(false);
                    pause_InRace_FreeRoam.SetActive(true);

                    levelNumberTxt.gameObject.SetActive(false);
                }
                else
                {
                    pause_InRace_FreeRoam.SetActive(false);
                    pause_NotInRace.SetActive(false);
                    pause_In_Race_Normal.SetActive(true);

                    levelNumberTxt.gameObject.SetActive(true);
                    InterLevelInfo theILI = InterLevelInfo.instance;
                    int currentLevel = 0;
                    // In mode 2 (parkour), levelChoice is 0-based, so 4 shows as "LVL.05". Checkpoint
                    // levels start at 10, so 21 shows as "LVL.12"; drift levels at 25, so 25 shows as "LVL.01".
                    if (theCS.selectedMode == 2)
                    {
                        currentLevel = theILI.levelChoice + 1;
                    }
                    else if (theCS.selectedMode == 3)
                    {
                        currentLevel = theILI.levelChoice - 24;
                    }
                    else
                    {
                        int adjustedChoice = theILI.levelChoice - 9;
                        currentLevel = adjustedChoice;
                    }
                    // Pads one-digit numbers with a leading zero: 7 becomes "07", while 12 stays
                    // "12".
                    string currentLevelText = string.Empty;

                    if (currentLevel < 10)
                        currentLevelText = "0" + currentLevel.ToString();
                    else
                        currentLevelText = currentLevel.ToString();

                    levelNumberTxt.text = "LVL." + currentLevelText;
                }
            }
            else
            {
                pause_InRace_FreeRoam.SetActive(false);
                pause_In_Race_Normal.SetActive(false);
                pause_NotInRace.SetActive(true);
                levelNumberTxt.gameObject.SetActive(false);
            }
        }
        else
        {
            Time.timeScale = 1;
            theSM.DullBG(false);
            theSM.SetRCC_SoundsOff(false);
        }
    }

    public void SkipCP()
    {
        // On the last checkpoint nothing is skipped and no ad is shown; otherwise the skip happens
        // only in SkipCP_CallBack once the rewarded ad completes.
        if (selectedCar.theCR.AreWeOnLastCheckpoint())
        {
            Debug.Log("We are on last CP!");
        }
        else
        {
            // The handler is looked up by MethodInfo so that a second press before the ad finishes
            // does not subscribe it to the static onCompletedRewarded event again, which would run
            // the skip twice.
            MethodInfo callbackMethod = SymbolExtensions.GetMethodInfo(() => SkipCP_CallBack());
            if (!theUADS.IsEventHandlerRegistered(callbackMethod))
            {
                Unity_Ads.onCompletedRewarded += SkipCP_CallBack;
            }

            theUADS.ShowRewardedAd();
        }
    }

    private void SkipCP_CallBack()
    {
        selectedCar.theCR.SkipCPForParkour();
    }

    public void Double_Reward()
    {
        MethodInfo callbackMethod = SymbolExtensions.GetMethodInfo(() => DoubleReward_CallBack());
        // Same duplicate guard as SkipCP. Unity_Ads clears the handler once the ad ends.
        if (!theUADS.IsEventHandlerRegistered(callbackMethod))
        {
            Unity_Ads.onCompletedRewarded += DoubleReward_CallBack;
        }

        theUADS.ShowRewardedAd();
    }

    private void DoubleReward_CallBack()
    {
        selectedCar.theCR.Double_Rewarded_Ad();
    }

    public void Checkpoint_Continue()
    {
        // Same rewarded-ad pattern as SkipCP: the checkpoint run continues only in
        // Checkpoint_Continue_CallBack.
        MethodInfo callbackMethod = SymbolExtensions.GetMethodInfo(() => Checkpoint_Continue_CallBack());
        if (!theUADS.IsEventHandlerRegistered(callbackMethod))
        {
            Unity_Ads.onCompletedRewarded += Checkpoint_Continue_CallBack;
        }

        theUADS.ShowRewardedAd();
    }

    private void Checkpoint_Continue_CallBack()
    {
        selectedCar.theCR.Continue_CP_Mode();
    }

    public void Start_PhotographyMode(bool flag)
    {
        // A true flag hides the game UI, shows the photography UI, enables the camera script and
        // dims the audio; false reverses each step.
        gameUI.SetActive(!flag);
        photographyUI.SetActive(flag);
        thePSC.enabled = flag;
        if (flag)
        {
            thePSC.Enter_PhotographyMode();
            theSM.DullBG(true);
            theSM.SetRCC_SoundsOff(true);
        }
        else
        {
            thePSC.Exit_PhotographyMode();
            theSM.DullBG(false);
            theSM.SetRCC_SoundsOff(false);
        }
    }

    public void StopControls(bool flag)
    {
        // This can run before Start has fetched the car, so it looks the car up itself; the flag
        // takes effect in the next Update.
        if(selectedCar == null)
        {
            theCS = GetComponent<Car_Selection>();
            selectedCar = theCS.currentCar;
        }
            
        stopSelectedCar = flag;
    }

    public void ShowCheckpointUI(bool flag)
    {
        // Each Show*UI method toggles every object in its array; an empty array does nothing.
        for(int i = 0; i < allCheckpointModeUI.Length; i++)
        {
            allCheckpointModeUI[i].SetActive(flag);
        }
    }

    public void ShowParkourUI(bool flag)
    {
        for (int i = 0; i < allParkoutUI.Length; i++)
        {
            allParkoutUI[i].SetActive(flag);
        }
    }

    public void ShowDriftUI(bool flag)
    {
        for (int i = 0; i < allDriftModeUI.Length; i++)
        {
            allDriftModeUI[i].SetActive(flag);
        }
    }

    public void TurnOffStars()
    {
        star1CP.SetActive(false);
        star1Drift.SetActive(false);
        star1Parkour.SetActive(false);

        star2CP.SetActive(false);
        star2Drift.SetActive(false);
        star2Parkour.SetActive(false);

        star3CP.SetActive(false);
        star3Drift.SetActive(false);
        star3Parkour.SetActive(false);
    }

    public void Next_Tutorial()
    {
        // Advances one step per press: part1 to part2, then part2 to part3 with the button
        // relabeled FINISH, then it closes the tutorial, saves ppf_Tut as 1 and unpauses.
        if(tutProgress == 0)
        {
            part1.SetActive(false);
            part2.SetActive(true);
            tutProgress = 1;
        }
        else if(tutProgress == 1)
        {
            part2.SetActive(false);
            part3.SetActive(true);
            tutProgress = 2;
            nextBTNText.text = "FINISH";
        }
        else if(tutProgress == 2)
        {
            part3.SetActive(false);
            tutorialInterface.SetActive(false);
            PlayerPrefs.SetInt("ppf_Tut", 1);
            tutProgress = 3;
            Time.timeScale = 1;
        }
    }

    public void ShowTutorial()
    {
        tutProgress = 0;
        tutorialInterface.SetActive(true);
        // part1 stays hidden until the coroutine's wait has passed.
        part1.SetActive(false);
        StartCoroutine(StartTutorial());
    }

    private IEnumerator StartTutorial()
    {
        // A realtime wait, so the 2 seconds still pass when Time.timeScale is 0; afterwards the
        // game is paused behind the first part.
        yield return new WaitForSecondsRealtime(2f);

        Time.timeScale = 0;
        part1.SetActive(true);
        nextBTNText.text = "NEXT";
    }
}
