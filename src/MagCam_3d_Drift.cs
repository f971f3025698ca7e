/*
 * Counts drift combos from the camera's left and right drift flags. It shows them either as two 3D
 * counters or, when interiorText is set, as one 2D counter that appears only in the driver camera,
 * together with a cash reward popup. One shared countdown drives the combo: each time it runs out,
 * the active side's counter and universalDriftCounter rise, the interval shrinks, and the counter
 * pops in scale before easing back. When neither side is drifting the combo resets, and in
 * interior mode a drop below five ticks closes the popup and pays its last tier into saved money.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class MagCam_3d_Drift : MonoBehaviour
{
    public Fenlano_Camera theMC;
    public Car_Selection theCS;
    Checkpoint_Resetter theCR;
    public GameObject leftDrift, rightDrift3D;
    public GameObject Drift2D;
    public Text leftDriftTxt, rightDriftTxt3D, DriftTxt2D;
    private int driftCounterL = 1, driftCounterR = 1, universalDriftCounter = 1;
    float timer = 1;
    public float startTimer = 1;
    public bool interiorText;
    float initST;
    bool inDriverView;
    [Header("Assign only in interior drift!")]
    public GameObject driftRewardObj;
    public Animator driftRewardAnimator;
    public Text complimentTxt, moneyTxt;
    bool calledOnce;
    int amtToAdd;

    // Start is called before the first frame update
    void Start()
    {
        // initST keeps the first interval so that a finished combo can restore it.
        initST = startTimer;
        timer = startTimer;
        // The checkpoint resetter is read only once, here, so it follows the car chosen at Start.
        theCR = theCS.currentCarCR;
        if (!interiorText)
        {
            leftDrift.SetActive(false);
            rightDrift3D.SetActive(false);
        }
        if (interiorText)
        {
            driftRewardObj.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // During a race whose raceType is 3, the whole update is skipped, counters and popup
        // included.
        if (theCR.playerInRace && theCR.raceType == 3){ return; }
        if (theMC.currentCamera == Fenlano_Camera.AllCams.driverCamera)
        {
            inDriverView = true;
        } else
        {
            inDriverView = false;
        }
        if (theMC.leftDrift)
        {
            if(!interiorText)
            {
                leftDrift.SetActive(true);
            } else if (inDriverView)
            {
                Drift2D.SetActive(true);
            }
            // The timer is clamped to exactly 0 only on the frame after it crosses zero, and the
            // equality check below then fires on that same frame.
            if(timer > 0)
            {
                timer -= Time.deltaTime;
            } else if (timer <= 0)
            {
                timer = 0;
            }
            if (timer == 0)
            {
                driftCounterL++;
                universalDriftCounter++;
                // Each tick shortens the interval by a quarter (1, 0.75, 0.5625 and so on); it is
                // clamped to 0.1 from the ninth shrink on, since 0.75 to the ninth is about 0.075.
                startTimer *= .75f;
                if (startTimer < 0.1f)
                {
                    startTimer = 0.1f;
                }
                timer = startTimer;
                if(!interiorText)
                {
                    // Popping to 0.7 lets the lerp at the end of Update ease it back to 0.25.
                    leftDrift.transform.localScale = new Vector3(.7f, .7f, .7f);
                } else if (inDriverView)
                {
                    Drift2D.transform.localScale = new Vector3(.7f, .7f, .7f);
                }
            }
            if(!interiorText)
            {
                leftDriftTxt.text = driftCounterL.ToString();
            } else if (inDriverView)
            {
                DriftTxt2D.text = driftCounterL.ToString();
            }
        } else
        {
            if(!interiorText)
            {
                leftDrift.SetActive(false);
            }
            // Stopping one side restarts only that side's count; the shared count resets only when
            // both sides stop.
            driftCounterL = 1;
        }

        if (theMC.rightDrift)
        {
            if (!interiorText)
            {
                rightDrift3D.SetActive(true);
            }
            else if (inDriverView)
            {
                Drift2D.SetActive(true);
            }
            // If both flags are set in one frame, both blocks step the same timer.
            if (timer > 0)
            {
                timer -= Time.deltaTime;
            }
            else if (timer <= 0)
            {
                timer = 0;
            }
            if (timer == 0)
            {
                driftCounterR++;
                universalDriftCounter++;
                startTimer *= .75f;
                if (startTimer < 0.1f)
                {
                    startTimer = 0.1f;
                }
                timer = startTimer;
                if (!interiorText)
                {
                    rightDrift3D.transform.localScale = new Vector3(.7f, .7f, .7f);
                }
                else if (inDriverView)
                {
                    Drift2D.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
                }
            }
            if(!interiorText)
            {
                rightDriftTxt3D.text = driftCounterR.ToString();
            } else if (inDriverView)
            {
                DriftTxt2D.text = driftCounterR.ToString();
            }
        }
        else
        {
            if(!interiorText)
            {
                rightDrift3D.SetActive(false);
            }
            driftCounterR = 1;
        }

        // Resetting to 0, not 1, puts the count under five, which in interior mode starts the
        // popup's close and payout below.
        if (!theMC.leftDrift && !theMC.rightDrift)
        {
            universalDriftCounter = 0;
            startTimer = initST;
            if(interiorText)
            {
                Drift2D.SetActive(false);
            }
        }

        if (!interiorText)
        {
            // At 60 fps this closes a tenth of the gap per frame, so each pop eases back over
            // several frames.
            leftDrift.transform.localScale = Vector3.Lerp(leftDrift.transform.localScale, new Vector3(.25f, .25f, .25f), Time.deltaTime * 6);
            rightDrift3D.transform.localScale = Vector3.Lerp(rightDrift3D.transform.localScale, new Vector3(.25f, .25f, .25f), Time.deltaTime * 6);
        }
        else
        {
            Drift2D.transform.localScale = Vector3.Lerp(Drift2D.transform.localScale, new Vector3(1f, 1f, 1f), Time.deltaTime * 6);
        }

        if(interiorText)
        {
            // When the count is under five and the popup is showing, the close runs once;
            // calledOnce blocks repeats until the coroutine clears it.
            if (universalDriftCounter < 5)
            {
                if (driftRewardObj.activeSelf && !calledOnce)
                {
                    StartCoroutine(TurnRewardsOffAfter(1));
                    calledOnce = true;
                }
            }
            else if (universalDriftCounter >= 5 && universalDriftCounter < 10)
            {
                StopCoroutine(TurnRewardsOffAfter(0));
                // The tiers are 5 to 9 ticks paying 200, 10 to 19 paying 400, 20 to 29 paying 800,
                // and 30 or more paying 1200; only this first tier calls Play for the entry
                // animation every frame. For example, a combo that ends at 12 ticks leaves
                // amtToAdd at 400, which the close then pays.
                driftRewardObj.SetActive(true);
                driftRewardAnimator.Play("Rewards_Drift_Entry");
                complimentTxt.text = "GOOD DRIFT!";
                moneyTxt.text = "+200$";
                amtToAdd = 200;
            }
            else if (universalDriftCounter >= 10 && universalDriftCounter < 20)
            {
                driftRewardObj.SetActive(true);
                complimentTxt.text = "AMAZING DRIFT!";
                moneyTxt.text = "+400$";
                amtToAdd = 400;
            }
            else if (universalDriftCounter >= 20 && universalDriftCounter < 30)
            {
                driftRewardObj.SetActive(true);
                complimentTxt.text = "INCREDIBLE DRIFT!";
                moneyTxt.text = "+800$";
                amtToAdd = 800;
            }
            else if (universalDriftCounter >= 30)
            {
                driftRewardObj.SetActive(true);
                complimentTxt.text = "EXTREME DRIFT!";
                moneyTxt.text = "+1200$";
                amtToAdd = 1200;
            }
        }

    }
    IEnumerator TurnRewardsOffAfter(float f)
    {
        // The amount is taken when the reward shows, before a later one can change amtToAdd.
        int amount = amtToAdd;
        yield return new WaitForSeconds(f);
        driftRewardAnimator.Play("Rewards_Drift_Exit");
        yield return new WaitForSeconds(0.2f);
        driftRewardObj.SetActive(false);
        // Once the popup has closed, the captured amount is added to ppf_Money in PlayerPrefs, and
        // calledOnce is cleared so the next combo can close its popup.
        int money = PlayerPrefs.GetInt("ppf_Money");
        money += amount;
        Debug.Log("Added " + amount + "$ for drifting!");
        PlayerPrefs.SetInt("ppf_Money", money);
        calledOnce = false;
    }
}
