/*
 * Runs one car's event races: a start prompt, a countdown, live timing, checkpoint collection, win
 * and lose screens, and rewards. The four race types are parkour, timed checkpoint, drift, and
 * free-roam payouts. A Give*RaceStartPrompt call stores the race data in temp fields.
 * ConfirmRaceStart then places the car, shows the HUD and starts the countdown coroutine, which
 * turns on timing. Update and OnTriggerEnter advance the race until a GiveRaceCompletePrompt_* or
 * GiveCPLosePrompt call stops it. Retry, next, OK and leave handlers then reset shared state
 * (raceType, checkpointsCollected, lastPosition, Time.timeScale) for the next run.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using DG.Tweening;

public partial class Checkpoint_Resetter : MonoBehaviour
{
    public World_Objects_Manager theWOM;
    public Selected_Car_UI theSCUI;
    GetRewards theGR;
    Fenlano_Camera theMC;
    public FinishCamera finishCamera;
    /// <summary>
    /// Completion reward read from GetRewards when a start prompt is shown; a free-roam win pays
    /// exactly this amount, with no bonuses.
    /// </summary>
    int lastReward;
    /// <summary>
    /// Set in ConfirmRaceStart, before the countdown ends; it gates trigger handling and decides
    /// whether a reset goes to the saved pose or flips the car in place.
    /// </summary>
    public bool playerInRace = false;
    /// <summary>
    /// Turns true only when the countdown finishes and drives the timers in Update; the win, lose
    /// and leave paths clear it.
    /// </summary>
    bool startRecordingTime = false;
    /// <summary>
    /// When set, resets move the car root found by FindParentWithRCC instead of this object, and
    /// freeze its rigidbodies for a quarter second.
    /// </summary>
    public bool seperateCollider;
    public GameObject raceStartPrompt, raceEndPrompt_FreeRoam, raceEndPrompt_Parkour, raceEndPrompt_Checkpoint;
    public GameObject race_LosePrompt_CP, race_LosePrompt_Drift;
    public GameObject race_Lose_FR_CP, race_Lose_FR_Drift;
    public GameObject raceEndPrompt_Drift;
    private Text freeRoamRewardTxt;
    public GameObject speedTrapPrompt;

    GameObject raceNextBTN_Checkpoint, raceNextBTN_Parkour, raceNextBTN_DriftMode;
    public Text raceStartHeading, raceTimeText,raceStartRewardAmt;
    /// <summary>
    /// Ordered checkpoints of the current race, set by a start prompt; ending, rejecting or
    /// dismissing a race replaces them with an empty array.
    /// </summary>
    public Transform[] allCPs;

    /// <summary>
    /// Race data held between a Give*RaceStartPrompt call and ConfirmRaceStart: the race object to
    /// activate and the start pose copied into lastPosition and lastEulers.
    /// </summary>
    [HideInInspector]
    public GameObject tempRaceObj;
    [HideInInspector]
    public Vector3 tempPos, tempRot;
    /// <summary>
    /// Pose a reset returns to during a race; each collected checkpoint overwrites it, and an
    /// out-of-race reset recomputes it from the current pose.
    /// </summary>
    Vector3 lastPosition, lastEulers;
    public In_Air_Controls theIAC;

    public byte raceType; //0->Free Roam      1->Parkour          2->Checkpoint      3->Drift

    //Checkpoint Race Variables
    public int checkpointsCollected;
    /// <summary>
    /// The one checkpoint left active in checkpoint and drift races; OnTriggerEnter counts only a
    /// trigger with this exact transform.
    /// </summary>
    Transform checkpointToCollect;
    [HideInInspector]
    public float timeToComplete;

    //Stars Variables
    [HideInInspector]
    public float val2Stars;
    [HideInInspector]
    public float val3Stars;

    /// <summary>
    /// timeToComplete as it stood when ConfirmRaceStart ran; RetryCompletedRace restores it because
    /// the countdown consumes timeToComplete.
    /// </summary>
    float initTTC;
    //Drift Mode Variables
    public float driftModeCurrentDrift;
    /// <summary>
    /// Drift points needed to win; Update adds 10 points per second of drifting, so a target of 300
    /// needs 30 seconds of valid drifting.
    /// </summary>
    public int driftScoreToBeat;
    public Image driftMeterIMG, driftMeterIMG2;
    public GameObject wrongSideObj;
    /// <summary>
    /// Set by GiveCPLosePrompt so that a later checkpoint trigger cannot turn the lost race into a
    /// win; cleared on continue, on a new race and on leave.
    /// </summary>
    bool gameAlreadyLost;
    public Text checkpointsCollectedTxt;


    [Header("If we want to use helper")]
    public bool useHelper = false;
    public Transform helper;

    Text raceTimerTxt;
    public LayerMask collideLayers;
    /// <summary>
    /// groundCheckPos is subtracted from this object's position in world space, and
    /// groundCheckScale is passed to Physics.OverlapBox as half extents.
    /// </summary>
    public Vector3 groundCheckPos, groundCheckScale;
    public bool colliding;

    /// <summary>
    /// Time.fixedDeltaTime captured in Start; slow motion scales it, and each return to normal
    /// speed writes it back.
    /// </summary>
    float initFDT;

    /// <summary>
    /// Closest distance reached to the current drift checkpoint; it is reset whenever the target
    /// changes, and Update compares each frame's distance against it.
    /// </summary>
    float minDist = 1000;

    [HideInInspector]
    public RCC_CarControllerV3 theRCCV3;

    float raceTimer;
    Sound_Manager theSM;
    DataCollector theDC;
    public bool doubleAllRewards;
    /// <summary>
    /// Kept after Configure*Data returns so that Double_Rewarded_Ad can credit the same amount a
    /// second time.
    /// </summary>
    int totalReward;
    /// <summary>
    /// Written by Configure*Data and read by the GiveStars_* coroutines, which start right after it
    /// is set.
    /// </summary>
    int starsScored;

    private void Awake()
    {
        // Done in Awake so the car controller is known before Start and before any other
        // component's Start calls into this one; FindParentWithRCC skips this object and searches
        // its ancestors.
        theRCCV3 = FindParentWithRCC(this.gameObject).GetComponent<RCC_CarControllerV3>();
    }
    void Start()
    {
        theGR = theSCUI.GetComponent<GetRewards>();
        theMC = FindObjectOfType<Fenlano_Camera>();
        // Only the stored value 1 turns double rewards on; a missing key reads as 0, so doubling
        // stays off.
        if (PlayerPrefs.GetInt("ppf_DoubleRewards") == 1)
        {
            doubleAllRewards = true;
        }
        else
        {
            doubleAllRewards = false;
        }
        // Needs theSCUI, which Start has just used to find GetRewards.
        FindReferences();
        initFDT = Time.fixedDeltaTime;
    }


    /// <summary>
    /// Fills only the references still null from Selected_Car_UI, so values set in the inspector
    /// take priority; it runs again in ConfirmRaceStart to pick up anything missing at Start.
    /// </summary>
    void FindReferences()
    {
        if (theDC == null)
        {
            theDC = DataCollector._instance;
        }

        if (raceStartPrompt == null)
        {
            raceStartPrompt = theSCUI.raceStartPrompt;
        }
        if(raceStartHeading == null)
        {
            raceStartHeading = theSCUI.raceStartPrompt_HeadingTxt;
        }
        if(raceStartRewardAmt == null)
        {
            raceStartRewardAmt = theSCUI.raceStartPrompt_RewardTxt;
        }
        if(raceEndPrompt_FreeRoam == null)
        {
            raceEndPrompt_FreeRoam = theSCUI.raceEndPrompt_FreeRoam;
        }
        if(freeRoamRewardTxt == null)
        {
            freeRoamRewardTxt = theSCUI.freeRoam_RewardTxt;
        }
        if(raceEndPrompt_Parkour == null)
        {
            raceEndPrompt_Parkour = theSCUI.raceEndPrompt_Parkour;
        }
        if(raceEndPrompt_Checkpoint == null)
        {
            raceEndPrompt_Checkpoint = theSCUI.raceEndPrompt_Checkpoint;
        }
        if(raceEndPrompt_Drift == null)
        {
            raceEndPrompt_Drift = theSCUI.raceEndPrompt_Drift;
        }
        if (race_LosePrompt_CP == null)
        {
            race_LosePrompt_CP = theSCUI.checkpointLose_Screen;
        }
        if(race_Lose_FR_CP == null)
        {
            race_Lose_FR_CP = theSCUI.freeRoamLose_Screen_CP;
        }
        if(race_Lose_FR_Drift == null)
        {
            race_Lose_FR_Drift = theSCUI.freeRoamLose_Screen_Drift;
        }
        if (raceNextBTN_Checkpoint == null)
        {
            raceNextBTN_Checkpoint = theSCUI.raceNextBTN_Checkpoint;
        }
        if (raceNextBTN_Parkour == null)
        {
            raceNextBTN_Parkour = theSCUI.raceNextBTN_Parkour;
        }
        if(raceNextBTN_DriftMode == null)
        {
            raceNextBTN_DriftMode = theSCUI.raceNextBTN_Drift;
        }
        if(speedTrapPrompt == null)
        {
            speedTrapPrompt = theSCUI.speedTrapPrompt;
        }
        if (checkpointsCollectedTxt == null)
        {
            checkpointsCollectedTxt = theSCUI.checkpointsCollectedText;
        }
        if (raceTimerTxt == null)
        {
            raceTimerTxt = theSCUI.timerText;
        }
        if(theSM == null)
        {
            theSM = FindObjectOfType<Sound_Manager>();
        }
        if(driftMeterIMG == null)
        {
            driftMeterIMG = theSCUI.driftMeterIMG;
            // driftMeterIMG2 is taken only together with driftMeterIMG, so it keeps its inspector
            // value when driftMeterIMG was already set.
            driftMeterIMG2 = theSCUI.driftMeterIMG2;
        }

        if(race_LosePrompt_Drift == null)
        {
            race_LosePrompt_Drift = theSCUI.driftLose_Screen;
        }
        if(wrongSideObj==null)
        {
            wrongSideObj = theSCUI.wrongSideDrift;
        }
    }

    void Update ()
    {
        // No timing happens until StartRaceCountdown finishes, and the win, lose and leave
        // handlers stop it.
        if (startRecordingTime)
        {
            raceTimer += Time.deltaTime;
            // Checkpoint races count down from timeToComplete; other types count raceTimer up.
            // raceTimer still grows here, so ConfigureCPData rates the checkpoint race by elapsed
            // time.
            if (raceType == 2)
            {
                if (timeToComplete > 0)
                {
                    timeToComplete -= Time.deltaTime;
                    raceTimerTxt.text = "TIMER: " + GetTimeFromFloat(timeToComplete);
                }
                else
                {
                    // Clamped so the retry and continue paths never start from a negative
                    // remainder; GiveCPLosePrompt clears startRecordingTime, so this branch runs
                    // once.
                    timeToComplete = 0;
                    GiveCPLosePrompt();
                }


            }
            else
            {
                raceTimerTxt.text = GetTimeFromFloat(raceTimer);
                if (raceType == 3)
                {
                    // Wrong-way check: minDist follows the closest approach to the target, and
                    // moving more than 10 units past it counts as the wrong side. Example: closest
                    // approach 40 and current distance 51 gives 51 > 50, so the warning shows.
                    float d = Vector3.Distance(this.transform.position, checkpointToCollect.position); //distance between us and checkpointToCollect (right mow)
                    bool wrons = false;
                    if (d <= minDist)
                    {
                        minDist = d;
                    }
                    if(d>minDist+10)
                    {
                        wrons = true;
                    }else
                    {
                        wrons = false;
                    }
                    if (wrons)
                    {
                        wrongSideObj.SetActive(true);
                    }
                    else
                    {
                        wrongSideObj.SetActive(false);
                        // Drifting while on the wrong side earns nothing; points accrue only while
                        // the warning is hidden.
                        if (theRCCV3.driftingNow)
                        {
                            driftModeCurrentDrift += (Time.deltaTime * 10);
                        }
                    }

                    // Float ratio of points to target. Example: 150 of 300 gives 0.5, shown as "50
                    // %" and a half-filled meter. Text and fill are capped at 100 percent, but the
                    // stored points keep growing.
                    float percentage = (driftModeCurrentDrift / driftScoreToBeat);
                    int showPercentage = (int)(percentage * 100);
                    if (showPercentage > 100)
                    {
                        showPercentage = 100;
                    }
                    theSCUI.driftPercentage.text = showPercentage + " %";
                    if (percentage > 1)
                    {
                        percentage = 1;
                    }
                    driftMeterIMG.fillAmount = percentage;
                    driftMeterIMG2.fillAmount = percentage;

                    // Once the target is met, the meter shake animation and fire particles start;
                    // below it, the animator is sent to its idle state.
                    if (percentage >= 1)
                    {
                        theSCUI.driftShake.Play("Drift Meter");
                        theSCUI.fireParticles.SetActive(true);
                    }
                    else
                    {
                        theSCUI.driftShake.Play("New State");
                        theSCUI.fireParticles.SetActive(false);
                    }

                }
            }
        }
    }

    private void FixedUpdate()
    {
        // The guide arrow shows only in checkpoint races with useHelper on; it is hidden in every
        // other case.
        if (useHelper)
        {
            if (playerInRace && raceType == 2)
            {
                helper.gameObject.SetActive(true);
                // The arrow points at the current checkpoint until it is within 15 units, then
                // turns toward the one after it, if there is one. Slerp moves 10 times the frame
                // delta of the way each step, so it turns smoothly instead of snapping.
                if (Vector3.Distance(helper.position, checkpointToCollect.position) > 15)
                {
                    Vector3 targetDir = (checkpointToCollect.position - helper.position).normalized;
                    Quaternion targtRot = Quaternion.LookRotation(targetDir);
                    helper.rotation = Quaternion.Slerp(helper.rotation, targtRot, Time.deltaTime * 10);
                }
                else
                {
                    if (checkpointsCollected < allCPs.Length - 1)
                    {
                        Vector3 targetDir = (allCPs[checkpointsCollected + 1].position - helper.position).normalized;
                        Quaternion targtRot = Quaternion.LookRotation(targetDir);
                        helper.rotation = Quaternion.Slerp(helper.rotation, targtRot, Time.deltaTime * 10);
                    }
                }
            }
            else
            {
                helper.gameObject.SetActive(false);
            }
        }
        else
        {
            helper.gameObject.SetActive(false);
        }

        // Marks whether anything on collideLayers overlaps a box below the car, rotated with the
        // car body; the result is stored in colliding every physics step.
        if (Physics.OverlapBox(transform.position - groundCheckPos, groundCheckScale, theRCCV3.transform.rotation, collideLayers).Length > 0)
        {
            colliding = true;
        }
        else
        {
            colliding = false;
        }
    }

    /// <summary>
    /// Teleports to allCPs[checkpointsCollected], the next uncollected parkour checkpoint, without
    /// counting it; the player must still drive through it. It does nothing before the countdown
    /// has finished.
    /// </summary>
    public void SkipCPForParkour()
    {
        if (!startRecordingTime)
        {
            return;
        }
        if (!AreWeOnLastCheckpoint())
        {
            Debug.Log("Skipping Checkpoint for Parkour!");
            lastPosition = allCPs[checkpointsCollected].position;
            lastEulers = allCPs[checkpointsCollected].eulerAngles;
            PutVehicleOnLastCheckpoint();
        }
        else
        {
            Debug.Log("We are on last CP!");
        }
    }

    //check if we are on the last checkpoint or not
    public bool AreWeOnLastCheckpoint()
    {
        // Because checkpointsCollected counts checkpoints already passed, this is true only when
        // all have been collected; an empty array makes it true at once.
        return checkpointsCollected >= allCPs.Length;
    }

    public void PutVehicleOnLastCheckpoint()
    {
        // In a race both paths return to the saved pose; outside one they flip the car upright in
        // place, raised 2 units and keeping only its yaw.
        if (!seperateCollider)
        {
            if (!playerInRace)
            {
                // This path lifts along the object's own up axis, while the separate-collider path
                // lifts along world up.
                lastPosition = transform.position + transform.up * 2f;
                lastEulers = new Vector3(0f, transform.eulerAngles.y, 0f);
            }
            transform.position = lastPosition;
            transform.eulerAngles = lastEulers;
            GetComponent<Rigidbody>().velocity = Vector3.zero;
            GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        }else
        {
            if(!playerInRace)
            {
                lastPosition = theRCCV3.transform.position + Vector3.up * 2;
                lastEulers = new Vector3(0, theRCCV3.transform.eulerAngles.y, 0);
            }else
            {
                // Only resets made during a race on this path are counted, and the count decides
                // the no-reset bonus in ConfigureParkourData.
                theDC.noOfResets++;
            }
            theRCCV3.transform.position = lastPosition;
            theRCCV3.transform.eulerAngles = lastEulers;
            theIAC.ResetAirTimer();
            // Both the root body and the chassis parent's body go kinematic, so leftover forces
            // cannot throw the car on arrival; TurnRBsBackToNormalAfter makes them dynamic again
            // after 0.25 seconds of scaled time.
            theRCCV3.GetComponent<Rigidbody>().isKinematic = true;
            theRCCV3.GetComponent<RCC_CarControllerV3>().chassis.transform.parent.GetComponent<Rigidbody>().isKinematic = true;
            StartCoroutine(TurnRBsBackToNormalAfter(0.25f, theRCCV3.gameObject));
        }
    }

    /// <summary>
    /// Outside a race it places the car 2 units above pos with only the yaw of euler. During a race
    /// the arguments are not used, and the car goes to lastPosition instead.
    /// </summary>
    public void PutVehicleOnFixedPosition(Vector3 pos, Vector3 euler)
    {
        if (!seperateCollider)
        {
            if (!playerInRace)
            {
                lastPosition = pos + transform.up * 2f;
                lastEulers = new Vector3(0f, euler.y, 0f);
            }
            transform.position = lastPosition;
            transform.eulerAngles = lastEulers;
            GetComponent<Rigidbody>().velocity = Vector3.zero;
            GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        }
        else
        {
            if (!playerInRace)
            {
                lastPosition = pos + Vector3.up * 2;
                lastEulers = new Vector3(0, euler.y, 0);
            }
            theRCCV3.transform.position = lastPosition;
            theRCCV3.transform.eulerAngles = lastEulers;
            theRCCV3.GetComponent<Rigidbody>().isKinematic = true;
            theRCCV3.GetComponent<RCC_CarControllerV3>().chassis.transform.parent.GetComponent<Rigidbody>().isKinematic = true;
            StartCoroutine(TurnRBsBackToNormalAfter(0.25f, theRCCV3.gameObject));
        }
    }

    /// <summary>
    /// Callers only invoke this while checkpointsCollected &lt; allCPs.Length - 1, so the
    /// incremented index stays in range. The last checkpoint ends the race instead of being
    /// collected here.
    /// </summary>
    public void CheckpointRace_CollectCheckpoint()
    {
        checkpointsCollected++;
        // All checkpoints are hidden and only the new target is shown, so exactly one checkpoint
        // is visible at a time.
        foreach(Transform G in allCPs)
        {
            G.gameObject.SetActive(false);
        }
        allCPs[checkpointsCollected].gameObject.SetActive(true);
        checkpointToCollect = allCPs[checkpointsCollected]; //update the checkpiont u need to collect.

        if (raceType == 3)
        {
            // A new target means a new closest-approach baseline; keeping the old one would show
            // the wrong-side warning at once when the next checkpoint is farther away.
            minDist = Vector3.Distance(transform.position, checkpointToCollect.position);
        }
        // Example: after the third of five checkpoints this shows "3/5".
        checkpointsCollectedTxt.text = checkpointsCollected + "/" + allCPs.Length;

        theSM.cpSound.Play();
    }
    public void Parkour_CollectCheckpoint()
    {
        // Parkour keeps no single active target; OnTriggerEnter compares against allCPs by index,
        // and this only advances the count.
        checkpointsCollected++;
        theSM.cpSound.Play();
    }

    private void OnTriggerEnter(Collider col)
    {
        if (!playerInRace)
        {
            return;
        }
        // Checkpoint and drift races accept only the active target. Reaching the last one, with
        // five checkpoints index 4, calls GiveRaceCompletePrompt_Checkpoint without counting it.
        if (raceType == 2 || raceType == 3)
        {
            if (col.transform == checkpointToCollect)
            {
                // The checkpoint's pose becomes the reset point before collection, so a reset
                // after this trigger returns here.
                lastPosition = col.transform.position;
                lastEulers = col.transform.eulerAngles;
                if (checkpointsCollected < allCPs.Length - 1)
                {
                    CheckpointRace_CollectCheckpoint();
                }
                else
                {
                    GiveRaceCompletePrompt_Checkpoint();
                }
            }
        }
        else if (!AreWeOnLastCheckpoint() && col.transform == allCPs[checkpointsCollected])
        {
            lastPosition = col.transform.position;
            lastEulers = col.transform.eulerAngles;
            Parkour_CollectCheckpoint();
            if (AreWeOnLastCheckpoint())
            {
                GiveRaceCompletePrompt_Parkour();
            }
        }
    }

    public void CheckpointRace_RaceEnd()
    {
        allCPs = new Transform[0];
    }



    /// <summary>
    /// Starts at the parent of childObject and walks up, returning the first ancestor with an
    /// RCC_CarControllerV3; childObject itself is never checked, and null is returned when no
    /// ancestor has one.
    /// </summary>
    public static GameObject FindParentWithRCC(GameObject childObject)
    {
        for (Transform t = childObject.transform; t.parent != null; t = t.parent.transform)
        {
            if (t.parent.GetComponent<RCC_CarControllerV3>())
            {
                return t.parent.gameObject;
            }
        }
        return null;
    }
    public void GiveParkourRaceStartPrompt(Vector3 pos, Vector3 rot, GameObject raceOb, string heading, Transform[] cps, int index, float time2Stars, float time3Stars)
    {
        // A prompt opens only below speed 20 and when none is already showing, so driving through
        // a start zone fast, or reaching a second zone, is ignored.
        if (theRCCV3.speed < 20 && !raceStartPrompt.activeSelf)
        {
            raceType = 1;
            raceStartPrompt.SetActive(true);
            raceStartHeading.text = heading;
            // index selects the reward entry in GetRewards; the prompt shows only the completion
            // reward, and the bonuses are added at the end.
            lastReward = theGR.allRewards[index].completionReward;
            raceStartRewardAmt.text = lastReward.ToString();

            tempPos = pos;
            tempRot = rot;
            tempRaceObj = raceOb;

            val2Stars = time2Stars;
            val3Stars = time3Stars;

            // After the second assignment allCPs refers to the caller's array itself, so the race
            // and its owner share one set of checkpoint transforms.
            allCPs = new Transform[cps.Length];
            allCPs = cps;
        }
    }

    public void GiveCheckpointRaceStartPrompt(Vector3 pos, Vector3 rot, GameObject raceOb, string heading, Transform[] cps, float time, int index, float star2Time, float star3Time)
    {
        if(theRCCV3.speed < 20 && !raceStartPrompt.activeSelf)
        {
            raceType = 2;
            raceStartPrompt.SetActive(true);
            raceStartHeading.text = heading;
            lastReward = theGR.allRewards[index].completionReward;
            raceStartRewardAmt.text = lastReward.ToString();

            // The countdown length is stored now, and ConfirmRaceStart copies it into initTTC for
            // retries.
            timeToComplete = time;
            val2Stars = star2Time;
            val3Stars = star3Time;

            tempPos = pos;
            tempRot = rot;
            tempRaceObj = raceOb;

            allCPs = new Transform[cps.Length];
            allCPs = cps;
        }
    }

    public void GiveDriftRaceStartPrompt(Vector3 pos, Vector3 rot, GameObject raceOb, string heading, Transform[] cps, int score, int index,int star2Target, int star3Target)
    {
        if (theRCCV3.speed < 20 && !raceStartPrompt.activeSelf)
        {
            raceType = 3;
            raceStartPrompt.SetActive(true);
            raceStartHeading.text = heading;
            lastReward = theGR.allRewards[index].completionReward;
            raceStartRewardAmt.text = lastReward.ToString();

            // For drift the star thresholds are point targets, stored in the same fields that hold
            // times for the other race types.
            driftScoreToBeat = score;
            val2Stars = star2Target;
            val3Stars = star3Target;

            tempPos = pos;
            tempRot = rot;
            tempRaceObj = raceOb;

            allCPs = new Transform[cps.Length];
            allCPs = cps;
        }
    }
    /// <summary>
    /// Applies the data stored by a start prompt and begins the run; RetryCompletedRace also calls
    /// it.
    /// </summary>
    public void ConfirmRaceStart()
    {
        FindReferences();
        // Captured before any countdown, so a retry that first restores timeToComplete from
        // initTTC keeps the same value.
        initTTC = timeToComplete;
        raceStartPrompt.SetActive(false);
        raceEndPrompt_Checkpoint.SetActive(false);
        raceEndPrompt_Parkour.SetActive(false);
        raceEndPrompt_FreeRoam.SetActive(false);
        raceEndPrompt_Drift.SetActive(false);
        theRCCV3.speed = 0;
        driftModeCurrentDrift = 0;

        theSCUI.StopControls(true);
        checkpointsCollected = 0;
        // playerInRace is set before PutVehicleOnLastCheckpoint, so the reset uses this start pose
        // rather than flipping the car where it stands.
        lastPosition = tempPos;
        lastEulers = tempRot;
        tempRaceObj.SetActive(true);
        theWOM.ShowAllStartPositions(false);
        playerInRace = true;
        theIAC.enabled = true;
        PutVehicleOnLastCheckpoint();
        theSM.StartEventMusic();
        // Runs after the start teleport, which on the separate-collider path has just incremented
        // noOfResets.
        theDC.ResetCounters();
        if (raceType == 1)
        {
            theSCUI.ShowParkourUI(true);
            raceTimerTxt.text = "TIMER: 00m00s";
        }
        else if(raceType == 2)
        {
            checkpointsCollectedTxt.text = checkpointsCollected + "/" + allCPs.Length;
            // ResetAllCPs indexes allCPs[0], so checkpoint and drift races need at least one
            // checkpoint.
            ResetAllCPs();
            theSCUI.ShowCheckpointUI(true);
            raceTimerTxt.text = "TIMER: " + GetTimeFromFloat(timeToComplete);
        }
        else
        {
            checkpointsCollectedTxt.text = checkpointsCollected + "/" + allCPs.Length;
            driftMeterIMG.fillAmount = 0;
            driftMeterIMG2.fillAmount = 0;
            theSCUI.driftPercentage.text = "0 %";
            theSCUI.fireParticles.SetActive(false);
            ResetAllCPs();
            // Measured only after ResetAllCPs has set checkpointToCollect to the first checkpoint.
            minDist = Vector3.Distance(transform.position, checkpointToCollect.position);
            theSCUI.ShowDriftUI(true);
        }

        StartCoroutine(StartRaceCountdown());
    }

    /// <summary>
    /// Uses scaled time: the countdown screen appears at 0.5 s, controls return at 2.5 s, and
    /// timing starts at 3.3 s, so the car may roll for 0.8 s before the clock runs.
    /// </summary>
    IEnumerator StartRaceCountdown()
    {
        yield return new WaitForSeconds(0.5f);
        theSCUI.countDownScreen.SetActive(true);
        yield return new WaitForSeconds(2f);
        theSCUI.StopControls(false);
        yield return new WaitForSeconds(0.8f);
        theSCUI.countDownScreen.SetActive(false);
        startRecordingTime = true;

    }

    #region RaceCompletionFunctions
    public void GiveRaceCompletePrompt_Parkour()
    {
        // Slow motion at one tenth speed; fixedDeltaTime is scaled by the same factor so physics
        // keeps stepping as often per frame.
        Time.timeScale = 0.1f;
        // The 0.4 s wait passed to Waited_RaceWin is scaled time, so at this scale the results
        // appear after about 4 real seconds.
        Time.fixedDeltaTime = initFDT * 0.1f;
        playerInRace = false;
        startRecordingTime = false;
        theSM.DullBG(true);
        theSM.SetRCC_SoundsOff(true);
        theMC.gameObject.SetActive(false);
        finishCamera.Detach_ParkourMode();
        StartCoroutine(Waited_RaceWin(0.4f));
    }
    public void GiveRaceCompletePrompt_Checkpoint()
    {
        // If the timer ran out first, the lose prompt stays and the finish is ignored.
        if(gameAlreadyLost)
        {
            return;
        }
        // A drift race finished under target is a loss. Example: 299.7 points truncates to 299,
        // which is below a 300 target.
        if(raceType==3 && (int)driftModeCurrentDrift < driftScoreToBeat)
        {
            GiveCPLosePrompt();
            return;
        }
        playerInRace = false;
        startRecordingTime = false;
        theSM.DullBG(true);
        theSM.SetRCC_SoundsOff(true);
        theMC.gameObject.SetActive(false);
        finishCamera.Detach_CheckpointMode();
        StartCoroutine(Waited_RaceWin(0.4f));
    }

    IEnumerator Waited_RaceWin(float f)
    {
        yield return new WaitForSeconds(f);
        // With no InterLevelInfo present, the free-roam results screen is shown but nothing is
        // added to the wallet.
        if(InterLevelInfo.instance == null) //This is needed only when DEBUG!
        {
            raceEndPrompt_FreeRoam.SetActive(true);
            freeRoamRewardTxt.text = lastReward.ToString();
        }
        else
        {
            var info = InterLevelInfo.instance;
            if (info.gameMode == InterLevelInfo.gameModes.freeRoam)
            {
                raceEndPrompt_FreeRoam.SetActive(true);
                freeRoamRewardTxt.text = lastReward.ToString();
                // Free-roam pays only lastReward; the per-mode branches below credit the full
                // bonus total through Configure*Data instead.
                if(Player_Wallet.instance!=null)
                {
                    Player_Wallet.instance.AddToWallet(lastReward);
                }
            }
            else if(info.gameMode == InterLevelInfo.gameModes.parkour)
            {
                // The Next button appears only while levelChoice is below the start-position count
                // minus this mode's fixed offset.
                if(info.levelChoice< theWOM.allStartPositions.Length - 31)
                {
                    raceNextBTN_Parkour.SetActive(true);
                }
                else
                {
                    raceNextBTN_Parkour.SetActive(false);
                }
                raceEndPrompt_Parkour.SetActive(true);
                ConfigureParkourData();
            }
            else if(info.gameMode == InterLevelInfo.gameModes.checkpoint)
            {
                if (info.levelChoice < theWOM.allStartPositions.Length - 16)
                {
                    raceNextBTN_Checkpoint.SetActive(true);
                }
                else
                {
                    raceNextBTN_Checkpoint.SetActive(false);
                }
                raceEndPrompt_Checkpoint.SetActive(true);
                ConfigureCPData();
            }
            else if(info.gameMode == InterLevelInfo.gameModes.drift)
            {
                if (info.levelChoice < theWOM.allStartPositions.Length - 6)
                {
                    raceNextBTN_DriftMode.SetActive(true);
                }
                else
                {
                    raceNextBTN_DriftMode.SetActive(false);
                }
                raceEndPrompt_Drift.SetActive(true);
                ConfigureDriftData();
            }
        }
        theSCUI.ShowParkourUI(false);
        theSCUI.ShowCheckpointUI(false);
        theSCUI.ShowDriftUI(false);
        // Cleared only after Configure*Data has read it for the result screen and stars.
        raceTimer = 0;
        theIAC.enabled = true;
    }

    public void GiveCPLosePrompt()
    {
        // Freezing time stops the car and any coroutine waiting on scaled time until ResetTime,
        // Continue_CP_Mode or StartOfNewRace restores the scale.
        Time.timeScale = 0f;
        Time.fixedDeltaTime = 0f;
        playerInRace = false;
        startRecordingTime = false;
        gameAlreadyLost = true; //show it only once
        if  (InterLevelInfo.instance == null) //This is needed only when DEBUG!
        {
            if (raceType == 2)
            {
                race_Lose_FR_CP.SetActive(true);
                // Free-roam shows the continue button greyed and not clickable once the extra life
                // is used; checkpoint mode below hides it instead. Drift lose screens offer no
                // continue.
                if (!usedExtraLife)
                {
                    theSCUI.continueRewarded_CP_FR.interactable = true;
                    theSCUI.continueRewarded_CP_FR.transform.GetChild(0).GetComponent<Text>().color = new Color(1, 1, 1, 1);
                }
                else
                {
                    theSCUI.continueRewarded_CP_FR.interactable = false;
                    theSCUI.continueRewarded_CP_FR.transform.GetChild(0).GetComponent<Text>().color = new Color(0.2f, 0.2f, 0.2f, 0.7f);
                }
            }
            else
            {
                race_Lose_FR_Drift.SetActive(true);
            }
        }
        else
        {
            var info = InterLevelInfo.instance;
            if (info.gameMode == InterLevelInfo.gameModes.freeRoam)
            {
                if (raceType == 2)
                {
                    race_Lose_FR_CP.SetActive(true);
                    if (!usedExtraLife)
                    {
                        theSCUI.continueRewarded_CP_FR.interactable = true;
                        theSCUI.continueRewarded_CP_FR.transform.GetChild(0).GetComponent<Text>().color = new Color(1, 1, 1, 1);
                    }
                    else
                    {
                        theSCUI.continueRewarded_CP_FR.interactable = false;
                        theSCUI.continueRewarded_CP_FR.transform.GetChild(0).GetComponent<Text>().color = new Color(0.2f, 0.2f, 0.2f, 0.7f);
                    }
                }
                else
                {
                    race_Lose_FR_Drift.SetActive(true);
                }
            }
            else if (info.gameMode == InterLevelInfo.gameModes.checkpoint)
            {
                race_LosePrompt_CP.SetActive(true);
                if (!usedExtraLife)
                {
                    theSCUI.continueRewarded_CP.SetActive(true);
                }
                else
                {
                    theSCUI.continueRewarded_CP.SetActive(false);
                }
            }
            else if (info.gameMode == InterLevelInfo.gameModes.drift)
            {
                race_LosePrompt_Drift.SetActive(true);
            }
        }
        theSCUI.ShowCheckpointUI(false);
        theSCUI.ShowDriftUI(false);
        // After a loss with the extra life already spent, the elapsed time is cleared here.
        if(usedExtraLife)
        {
            raceTimer = 0;
        }
        theIAC.enabled = true;
    }

    void ConfigureParkourData()
    {
        // lastPlayedLevel indexes both the best-times table and the reward table, so both must
        // cover that level.
        int lvlIndex = theWOM.lastPlayedLevel;
        totalReward = 0;
        theSCUI.completionTimeParkourTxt.text = GetTimeFromFloat(raceTimer);
        if(Best_Times.instance !=null)
        {
            float bestTime = Best_Times.instance.allTimes[lvlIndex];
            // A stored best of 0 means the level has no record, so the first finish always becomes
            // the best.
            if (bestTime != 0)
            {
                // A time equal to the best counts as a new best and is stored again.
                if(raceTimer <=bestTime)
                {
                    Best_Times.instance.SetTimeForLevel(lvlIndex, raceTimer);
                    bestTime = raceTimer;
                    Debug.Log("<color=blue>Best Time for this level :"+ bestTime+ " We completed in </color>"+ raceTimer);
                }
                else
                {
                    Debug.Log("<color=blue>Time taken : </color>"+ raceTimer);
                }
                theSCUI.bestCompletionTimeParkourTxt.text = GetTimeFromFloat(bestTime);
            }
            else
            {
                Best_Times.instance.SetTimeForLevel(lvlIndex, raceTimer);
                theSCUI.bestCompletionTimeParkourTxt.text = GetTimeFromFloat(raceTimer);
                Debug.Log("<color=blue>Since we are playing the level for the first time, our best time is: </color>" + raceTimer);
            }
        }
        else
        {
            theSCUI.bestCompletionTimeParkourTxt.text = GetTimeFromFloat(raceTimer);
        }
        theSCUI.completionRewardParkourTxt.text = theGR.allRewards[lvlIndex].completionReward.ToString();
        totalReward += theGR.allRewards[lvlIndex].completionReward;

        // The no-reset bonus needs zero counted resets. The air-time bonus pays tertiaryReward per
        // whole second: completion 500, secondary 200, tertiary 50 and 3.7 s of air gives 500 +
        // 200 + 150 = 850.
        if(theDC.noOfResets==0)
        {
            theSCUI.noResetTxt.text = theGR.allRewards[lvlIndex].secondaryReward.ToString();
            totalReward += theGR.allRewards[lvlIndex].secondaryReward;
        }
        else
        {
            theSCUI.noResetTxt.text = "0";
        }

        if (theDC.totalAirTimeLastRace > 0)
        {
            theSCUI.airTimeRewardTxt.text = (theGR.allRewards[lvlIndex].tertiaryReward *(int)theDC.totalAirTimeLastRace).ToString() + " (" + theDC.totalAirTimeLastRace.ToString("f1")+"s)";
            totalReward += theGR.allRewards[lvlIndex].tertiaryReward * (int)theDC.totalAirTimeLastRace;
        }
        else
        {
            theSCUI.airTimeRewardTxt.text = "0";
        }

        // The base total is displayed before doubling, and the doubled figure goes in its own
        // text; with doubling on, 850 displays and 1700 is credited.
        theSCUI.totalRewardParkourTxt.text = totalReward.ToString();
        if(doubleAllRewards)
        {
            totalReward *= 2;
            theSCUI.doubleRewardTxt_Parkour.gameObject.SetActive(true);
            theSCUI.doubleRewardTxt_Parkour.text = totalReward.ToString();
            theSCUI.claim2x_Parkour.SetActive(false);
        }
        else
        {
            theSCUI.doubleRewardTxt_Parkour.gameObject.SetActive(false);
            theSCUI.claim2x_Parkour.SetActive(true);
        }
        if(Player_Wallet.instance!=null)
        {
            Player_Wallet.instance.AddToWallet(totalReward);
        }

        // Thresholds are checked from 3 stars down. Example: val3Stars 60, val2Stars 90 and a 75 s
        // finish give 2 stars; at least 1 star is always given.
        if (raceTimer <= val3Stars)
        {
            starsScored = 3;
        }
        else if(raceTimer <= val2Stars)
        {
            starsScored = 2;
        }
        else
        {
            starsScored = 1;
        }
        StartCoroutine(GiveStars_Parkour());
    }
    IEnumerator GiveStars_Parkour()
    {
        Debug.Log("Giving " + starsScored + " stars!");
        // Waits in real time because the race may have ended in slow motion; with scaled waits the
        // stars would appear ten times later.
        yield return new WaitForSecondsRealtime(1f);
        theSCUI.star1Parkour.SetActive(true);
        if(starsScored>=2)
        {
            yield return new WaitForSecondsRealtime(0.6f);
            theSCUI.star2Parkour.SetActive(true);

            if (starsScored >= 3)
            {
                yield return new WaitForSecondsRealtime(0.6f);
                theSCUI.star3Parkour.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Same flow as ConfigureParkourData, but the bonuses are for finishing with no damage and for
    /// drift time.
    /// </summary>
    void ConfigureCPData()
    {
        int lvlIndex = theWOM.lastPlayedLevel;
        Debug.Log("Getting data for level : " + lvlIndex);
        totalReward = 0;
        theSCUI.completionTimeCPTxt.text = GetTimeFromFloat(raceTimer);
        if (Best_Times.instance != null)
        {
            float bestTime = Best_Times.instance.allTimes[lvlIndex];
            if (bestTime != 0)
            {
                if (raceTimer <= bestTime)
                {
                    Debug.Log("<color=blue>Best Time for this level :" + bestTime + " We completed in </color>" + raceTimer);
                    Best_Times.instance.SetTimeForLevel(lvlIndex, raceTimer);
                    bestTime = raceTimer;
                }
                else
                {
                    Debug.Log("<color=blue>Time taken : </color>" + raceTimer);
                }
                theSCUI.bestCompletionTimeCPTxt.text = GetTimeFromFloat(bestTime);
            }
            else
            {
                Best_Times.instance.SetTimeForLevel(lvlIndex, raceTimer);
                theSCUI.bestCompletionTimeCPTxt.text = GetTimeFromFloat( raceTimer);
                Debug.Log("<color=blue>Since we are playing the level for the first time, our best time is: </color>" + raceTimer);
            }
        }
        else
        {
            theSCUI.bestCompletionTimeCPTxt.text = GetTimeFromFloat(raceTimer);
        }
        theSCUI.completionRewardCPTxt.text = theGR.allRewards[lvlIndex].completionReward.ToString();
        totalReward += theGR.allRewards[lvlIndex].completionReward;

        if (!theDC.tookDamageLastRace)
        {
            theSCUI.noDamageTxt.text = theGR.allRewards[lvlIndex].secondaryReward.ToString();
            totalReward += theGR.allRewards[lvlIndex].secondaryReward;
        }
        else
        {
            theSCUI.noDamageTxt.text = "0";
        }

        // Pays tertiaryReward per whole second of drift time, while the label shows that time
        // multiplied by ten with one decimal.
        if (theDC.totalDriftTimeLastRace > 0)
        {
            theSCUI.driftTimeRewardTxt.text = (theGR.allRewards[lvlIndex].tertiaryReward * (int)theDC.totalDriftTimeLastRace).ToString() + " ("+(theDC.totalDriftTimeLastRace*10).ToString("f1")+"m)";
            totalReward += theGR.allRewards[lvlIndex].tertiaryReward * (int)theDC.totalDriftTimeLastRace;
        }
        else
        {
            theSCUI.driftTimeRewardTxt.text = "0";
        }

        theSCUI.totalRewardCPTxt.text = totalReward.ToString();
        if(doubleAllRewards)
        {
            totalReward *= 2;
            theSCUI.doubleRewardTxt_CP.gameObject.SetActive(true);
            theSCUI.doubleRewardTxt_CP.text = totalReward.ToString();
        }
        else
        {
            theSCUI.doubleRewardTxt_CP.gameObject.SetActive(false);
            theSCUI.claim2x_CP.SetActive(true);
        }
        if (Player_Wallet.instance != null)
        {
            Player_Wallet.instance.AddToWallet(totalReward);
        }

        if (raceTimer <= val3Stars)
        {
            starsScored = 3;
        }
        else if (raceTimer <= val2Stars)
        {
            starsScored = 2;
        }
        else
        {
            starsScored = 1;
        }
        StartCoroutine(GiveStars_CP());
    }

    IEnumerator GiveStars_CP()
    {
        Debug.Log("Giving " + starsScored + " stars!");
        yield return new WaitForSecondsRealtime(1f);
        theSCUI.star1CP.SetActive(true);
        if (starsScored >= 2)
        {
            yield return new WaitForSecondsRealtime(0.6f);
            theSCUI.star2CP.SetActive(true);

            if (starsScored >= 3)
            {
                yield return new WaitForSecondsRealtime(0.6f);
                theSCUI.star3CP.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Stores the drift score in the best-times table at the level index; here a higher score
    /// replaces the record, the opposite of the time-based modes.
    /// </summary>
    void ConfigureDriftData()
    {
        int lvlIndex = theWOM.lastPlayedLevel;
        Debug.Log("Getting data for drift level : " + lvlIndex);
        totalReward = 0;
        theSCUI.driftPointsTxt.text = driftModeCurrentDrift.ToString("f1");
        if (Best_Times.instance != null)
        {
            float bestTime = Best_Times.instance.allTimes[lvlIndex];
            if (bestTime != 0)
            {
                if (driftModeCurrentDrift >= bestTime)
                {
                    Debug.Log("<color=blue>Best Time for this level :" + bestTime + " We completed in </color>" + driftModeCurrentDrift);
                    Best_Times.instance.SetTimeForLevel(lvlIndex, driftModeCurrentDrift);
                    bestTime = driftModeCurrentDrift;
                }
                else
                {
                    Debug.Log("<color=blue>Time taken : </color>" + bestTime);
                }
                theSCUI.bestDriftPointsTxt.text = bestTime.ToString("f1");
            }
            else
            {
                Best_Times.instance.SetTimeForLevel(lvlIndex, driftModeCurrentDrift);
                theSCUI.bestDriftPointsTxt.text = driftModeCurrentDrift.ToString("f1");
                Debug.Log("<color=blue>Since we are playing the level for the first time, our best drift is: </color>" + driftModeCurrentDrift);
            }
        }
        else
        {
            Debug.LogError("Its impossible to be here!");
        }
        theSCUI.completionRewardDriftTxt.text = theGR.allRewards[lvlIndex].completionReward.ToString();
        totalReward += theGR.allRewards[lvlIndex].completionReward;

        if (!theDC.tookDamageLastRace)
        {
            theSCUI.noDamageDriftRewardTxt.text = theGR.allRewards[lvlIndex].secondaryReward.ToString();
            totalReward += theGR.allRewards[lvlIndex].secondaryReward;
        }
        else
        {
            theSCUI.noDamageDriftRewardTxt.text = "0";
        }

        // Drift bonuses are flat amounts: secondaryReward for no damage and tertiaryReward for not
        // using NOS, with no per-second scaling.
        if (!theDC.usedNOSLastRace)
        {
            theSCUI.noNOSDriftRewardTxt.text = theGR.allRewards[lvlIndex].tertiaryReward.ToString();
            totalReward += theGR.allRewards[lvlIndex].tertiaryReward;
        }
        else
        {
            theSCUI.noNOSDriftRewardTxt.text = "0";
        }

        theSCUI.totalRewardDriftTxt.text = totalReward.ToString();
        if (doubleAllRewards)
        {
            totalReward *= 2;
            theSCUI.doubleRewardTxt_Drift.gameObject.SetActive(true);
            theSCUI.doubleRewardTxt_Drift.text = totalReward.ToString();
        }
        else
        {
            theSCUI.doubleRewardTxt_Drift.gameObject.SetActive(false);
            theSCUI.claim2x_Drift.SetActive(true);
        }
        if (Player_Wallet.instance != null)
        {
            Player_Wallet.instance.AddToWallet(totalReward);
        }

        // Stars compare the score upward: with val3Stars 500 and val2Stars 300, a score of 420
        // gives 2 stars.
        if (driftModeCurrentDrift >= val3Stars)
        {
            starsScored = 3;
        }
        else if (driftModeCurrentDrift >= val2Stars)
        {
            starsScored = 2;
        }
        else
        {
            starsScored = 1;
        }

        StartCoroutine(GiveStars_Drift());
    }

    IEnumerator GiveStars_Drift()
    {
        Debug.Log("Giving " + starsScored + " stars!");
        yield return new WaitForSecondsRealtime(1f);
        theSCUI.star1Drift.SetActive(true);
        if (starsScored >= 2)
        {
            yield return new WaitForSecondsRealtime(0.6f);
            theSCUI.star2Drift.SetActive(true);

            if (starsScored >= 3)
            {
                yield return new WaitForSecondsRealtime(0.6f);
                theSCUI.star3Drift.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Displays twice the stored total and credits totalReward once more, so a base of 850 already
    /// credited brings the wallet gain to 1700.
    /// </summary>
    public void Double_Rewarded_Ad()
    {
        if(InterLevelInfo.instance==null)
        {
            Debug.LogError("This Part Of Code Should Be Unreachable!");
        }
        else
        {
            var info = InterLevelInfo.instance;
            if(info.gameMode == InterLevelInfo.gameModes.parkour)
            {
                theSCUI.doubleRewardTxt_Parkour.gameObject.SetActive(true);
                theSCUI.doubleRewardTxt_Parkour.text = (totalReward * 2).ToString();
                theSCUI.claim2x_Parkour.SetActive(false);
            }
            else if(info.gameMode == InterLevelInfo.gameModes.checkpoint)
            {
                theSCUI.doubleRewardTxt_CP.gameObject.SetActive(true);
                theSCUI.doubleRewardTxt_CP.text = (totalReward * 2).ToString();
                theSCUI.claim2x_CP.SetActive(false);
            }
            else if(info.gameMode == InterLevelInfo.gameModes.drift)
            {
                theSCUI.doubleRewardTxt_Drift.gameObject.SetActive(true);
                theSCUI.doubleRewardTxt_Drift.text = (totalReward * 2).ToString();
                theSCUI.claim2x_Drift.SetActive(false);
            }
            Player_Wallet.instance.AddToWallet(totalReward);
            Debug.Log("We claimed the double reward!");
        }
    }

    #endregion

    //This race was completed successfully, now is the time to retry/okay.
    #region ConfigurePromptOptions



    //This function is called when the player LOSES and clicks on the CONTINUE BUTTON ON LOSE MENU.
    bool usedExtraLife;
    /// <summary>
    /// Continue after a loss: it grants a fixed 10 seconds and can be used only once per race.
    /// usedExtraLife stays set until StartOfNewRace or LeaveCurrentRace clears it, and the lose
    /// prompt then greys or hides the continue option.
    /// </summary>
    public void Continue_CP_Mode()
    {
        // This message reads transform.parent, so the object needs a parent.
        Debug.Log("We Continued by watching an AD from " + transform.parent.name);
        race_LosePrompt_CP.SetActive(false);
        race_Lose_FR_CP.SetActive(false);
        timeToComplete = 10;
        usedExtraLife = true;
        theSCUI.ShowCheckpointUI(true);
        playerInRace = true;
        startRecordingTime = true;
        // Cleared so that the resumed race can be won or lost again.
        gameAlreadyLost = false;
        // Undoes GiveCPLosePrompt's full freeze so the car and the remaining 10 seconds run at
        // normal speed.
        Time.timeScale = 1f;
        Time.fixedDeltaTime = initFDT;

        theSM.DullBG(false);
        theSM.SetRCC_SoundsOff(false);
    }

    /// <summary>
    /// Formats as "MMm SSs", not padded past two digits. Example: 125.7 gives mins 2, secs 5, so
    /// "02m 05s", and exactly 60 gives "01m 00s". Negative input yields a negative second count.
    /// </summary>
    string GetTimeFromFloat(float time)
    {
        // Values below 60 skip the division, so 59.9 truncates to 59 seconds and 0 minutes.
        int mins = 0;
        int secs = 0;

        if (time >= 60)
        {
            mins = (int)(time / 60);
            secs = (int)(time % 60);
        }
        else
        {
            secs = (int)time;
        }
        string minutes,seconds;

        if(mins<10)
        {
            minutes = "0" + mins.ToString();
        }
        else
        {
            minutes = mins.ToString();
        }
        if(secs<10)
        {
            seconds = "0" + secs.ToString();
        }else
        {
            seconds = secs.ToString();
        }

        string finalTime = minutes + "m " + seconds + "s";

        return finalTime;
    }

    public void RetryCompletedRace()
    {
        // Hides the result screens, restores time scale and clears flags before the same race is
        // rebuilt.
        StartOfNewRace(); //reset ui things

        startRecordingTime = false;//stop this

        // Freezes the car and zeroes its speed so that it does not carry momentum into the restart
        // teleport.
        GameObject parent = FindParentWithRCC(this.gameObject);
        parent.GetComponent<RCC_CarControllerV3>().speed = 0;
        parent.GetComponent<Rigidbody>().isKinematic = true;
        parent.GetComponent<RCC_CarControllerV3>().chassis.transform.parent.GetComponent<Rigidbody>().isKinematic = true;
        StartCoroutine(TurnRBsBackToNormalAfter(0.25f, parent));
        if(raceType == 2)
        {
            // timeToComplete was spent by the previous attempt; restoring it before
            // ConfirmRaceStart also keeps initTTC unchanged for later retries.
            timeToComplete = initTTC;
        }
        theSM.DullBG(false);
        theSM.SetRCC_SoundsOff(false);

        ConfirmRaceStart();

    }
    /// <summary>
    /// Needs InterLevelInfo.instance; the World_Objects_Manager start method receives the level
    /// number after the increment.
    /// </summary>
    public void NextRace()
    {
        StartOfNewRace(); //reset ui things
        var info = InterLevelInfo.instance;
        var choice = info.levelChoice;
        choice++;
        info.levelChoice++;
        if (info.gameMode == InterLevelInfo.gameModes.checkpoint)
        {
            theWOM.StartCheckpoint(choice);
        }
        else if (info.gameMode == InterLevelInfo.gameModes.parkour)
        {
            theWOM.StartParkour(choice);
        }
        else if(info.gameMode == InterLevelInfo.gameModes.drift)
        {
            theWOM.StartDrift(choice);
        }
        theSM.DullBG(false);
        theSM.SetRCC_SoundsOff(false);
        return;
    }
    /// <summary>
    /// Waits in scaled time, then makes the root and chassis-parent bodies dynamic again.
    /// </summary>
    IEnumerator TurnRBsBackToNormalAfter(float f, GameObject parent)
    {
        yield return new WaitForSeconds(f);
        parent.GetComponent<Rigidbody>().isKinematic = false;
        parent.GetComponent<RCC_CarControllerV3>().chassis.transform.parent.GetComponent<Rigidbody>().isKinematic = false;
    }
    public void OKCompletedRace()
    {
        StartOfNewRace(); //reset ui things
        tempRaceObj.SetActive(false);
        theIAC.ResetAirTimer();
        theSM.StartNonEventMusic();
        Time.timeScale = 1f;
        Time.fixedDeltaTime = initFDT;
        lastPosition = transform.position;
        lastEulers = new Vector3(0f, transform.eulerAngles.y, 0f);
        // In selectedMode 0 the player returns to free roam with start markers visible; in any
        // other mode scene 0 is loaded.
        if (theWOM.GetComponent<Car_Selection>().selectedMode == 0)
        {
            theWOM.ShowAllStartPositions(true);
        }
        else
        {
            SceneManager.LoadScene(0);
        }
        // Checkpoint and drift races hide their checkpoints and empty allCPs, so later triggers
        // cannot match stale checkpoints.
        if (raceType == 2 || raceType == 3)
        {
            foreach (Transform G in allCPs)
            {
                G.gameObject.SetActive(false);
            }
            CheckpointRace_RaceEnd();
        }
        theSM.DullBG(false);
        theSM.SetRCC_SoundsOff(false);
    }

    #endregion

    /// <summary>
    /// Quits mid-race without a result screen; the extra-life and lost flags are cleared so that
    /// the next race starts fresh.
    /// </summary>
    public void LeaveCurrentRace()
    {
        //reset variables
        playerInRace = false;
        startRecordingTime = false;
        raceTimer = 0;
        theIAC.enabled = true;
        theSM.StartNonEventMusic();

        //reset time multipliers
        gameAlreadyLost = false;
        usedExtraLife = false;
        Time.timeScale = 1f;
        Time.fixedDeltaTime = initFDT;
        lastPosition = transform.position;
        lastEulers = new Vector3(0f, transform.eulerAngles.y, 0f);
        if (theWOM.GetComponent<Car_Selection>().selectedMode == 0)
        {
            theWOM.ShowAllStartPositions(true);
        }


        // Checkpoint and drift races hide their checkpoints; other types hide the race object
        // activated in ConfirmRaceStart.
        if (raceType == 2 || raceType == 3)
        {
            foreach (Transform G in allCPs)
            {
                G.gameObject.SetActive(false);
            }
            CheckpointRace_RaceEnd();
        }
        else
        {
            tempRaceObj.SetActive(false);
        }
    }

    /// <summary>
    /// The prompt's layout is read by child index: child 0 holds the speed text, its child 0 the
    /// reward text, and child 1 the reward effect object.
    /// </summary>
    public void CheckSpeedTrap(float winningSpeed, AudioSource aSo)
    {
        speedTrapPrompt.SetActive(true);
        speedTrapPrompt.GetComponent<Animator>().Play("Rewards_Drift_Entry");

        Text time = speedTrapPrompt.transform.GetChild(0).GetComponent<Text>();
        Text reward = time.transform.GetChild(0).GetComponent<Text>();
        GameObject rewardClick = speedTrapPrompt.transform.GetChild(1).gameObject;

        time.text = "SPEED : " + (int)theRCCV3.speed + "km/h";
        // A speed equal to winningSpeed wins. The 2000 is added straight to the saved ppf_Money
        // value, not through Player_Wallet.
        if (winningSpeed <= theRCCV3.speed)
        {
            time.color = Color.green;
            reward.text = "+2000$";
            rewardClick.SetActive(true);
            aSo.Play();
            //Updating our wallet directly
            int amt = PlayerPrefs.GetInt("ppf_Money");
            amt += 2000;
            PlayerPrefs.SetInt("ppf_Money", amt);
        }
        else
        {
            time.color = Color.red;
            reward.text = "Pass at " + winningSpeed + " to win reward.";
        }
        // The prompt stays for 3 s of scaled time, then plays its exit animation for 0.2 s before
        // being disabled.
        StartCoroutine(HideST_Prompt(3f));
    }

    IEnumerator HideST_Prompt(float f)
    {
        yield return new WaitForSeconds(f);
        speedTrapPrompt.GetComponent<Animator>().Play("Rewards_Drift_Exit");
        yield return new WaitForSeconds(0.2f);
        GameObject speedClick = speedTrapPrompt.transform.GetChild(1).gameObject;
        speedTrapPrompt.SetActive(false);
        speedClick.SetActive(false);
    }
    public void ResetTime()
    {
        Time.timeScale = 1f;
        Time.fixedDeltaTime = initFDT;
    }

    /// <summary>
    /// Returns to the first checkpoint with only it visible; an empty allCPs would fail at index 0.
    /// </summary>
    public void ResetAllCPs()
    {
        checkpointsCollected = 0;
        foreach (Transform G in allCPs)
        {

            G.gameObject.SetActive(false);
        }
        allCPs[checkpointsCollected].gameObject.SetActive(true);
        checkpointToCollect = allCPs[checkpointsCollected]; //update the checkpiont u need to collect.
    }

    #region UselessFunctions
    /// <summary>
    /// Declines the offered race: closes the prompt, drops the stored checkpoints and sets raceType
    /// back to parkour.
    /// </summary>
    public void RejectRaceStart()
    {
        RemoveRacePrompt();
        playerInRace = false;
        //deactivate CPs
        allCPs = new Transform[0];
        raceType = 1;
    }
    public void RemoveRacePrompt()
    {
        allCPs = new Transform[0];
        // The prompt is disabled only after 0.55 s so that the reverse animation can play out.
        raceStartPrompt.GetComponent<Animator>().Play("Race Start Reversed");
        StartCoroutine(WaitedRemoveRacePrompt(0.55f));
    }
    IEnumerator WaitedRemoveRacePrompt(float f)
    {
        yield return new WaitForSeconds(f);
        raceStartPrompt.SetActive(false);
    }
    #endregion
    #region PrivateFunctions
    /// <summary>
    /// Shared reset for retry, next and OK: it restores normal time, reattaches the main camera and
    /// clears the per-race flags and stars.
    /// </summary>
    void StartOfNewRace()
    {
        raceEndPrompt_FreeRoam.SetActive(false);
        raceEndPrompt_Parkour.SetActive(false);
        raceEndPrompt_Checkpoint.SetActive(false);
        race_LosePrompt_CP.SetActive(false);
        race_LosePrompt_Drift.SetActive(false);
        race_Lose_FR_CP.SetActive(false);
        race_Lose_FR_Drift.SetActive(false);

        raceTimer = 0;
        Time.timeScale = 1f;
        Time.fixedDeltaTime = initFDT;
        theMC.gameObject.SetActive(true);
        finishCamera.Attach();

        gameAlreadyLost = false;
        usedExtraLife = false;
        starsScored = 0;
        theSCUI.TurnOffStars();
    }
    #endregion
}
