/*
 * Times each jump and pays for it: while the DataCollector flag airTimersStartNow is set, Update
 * adds frame time to airTime and shows it. On the first frame after the flag clears, it pays a
 * tiered reward if jumpedSuccessfuly is set, then zeroes the timer. The reward popup stays up
 * about 1.2 seconds before its amount is added to the saved money.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class MagCam_3d_Air : MonoBehaviour
{
    public GameObject airUI;
    public Text airText;
    public DataCollector theDC;
    public float airTime;
    bool startedAirTime;
    public GameObject airTimeRewardObj;
    public Animator airTimeRewardAnimator;
    public Text complimentTxt, moneyTxt;
    int amtToAdd;

    // Start is called before the first frame update
    void Start()
    {
        airUI.SetActive(false);
        airTimeRewardObj.SetActive(false);
        if(theDC == null)
        {
            // Falls back to the shared DataCollector when none is assigned in the inspector.
            theDC = (DataCollector)DataCollector._instance;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (theDC.airTimersStartNow)
        {
            airUI.SetActive(true);
            if (airTimeRewardObj.activeSelf)
            {
                // A new jump hides a popup still showing from the last one; that popup's pending
                // coroutine still pays.
                airTimeRewardObj.SetActive(false);
            }
            airTime += Time.deltaTime;
            // Formats with at most one decimal, so 2 seconds shows as 2s and 1.5 as 1.5s.
            airText.text = airTime.ToString("0.#s");
            startedAirTime = true;
        }
        else
        {
            airUI.SetActive(false);
            // startedAirTime makes the payout run once per jump, not on every frame spent out of
            // the air.
            if (startedAirTime)
            {
                if (theDC.jumpedSuccessfuly)
                {
                    GiveRewards();
                } else
                {
                    Debug.Log("<color=yellow>JUMP UNSUCCESSFUL!</color>");
                }
                airTime = 0;
                startedAirTime = false;
            }
        }
    }

    void GiveRewards()
    {
        // Less than half a second earns nothing. For example, 1.7 s falls in the second tier and
        // pays 400.
        if (airTime >= .5f && airTime < 1f)
        {
            airTimeRewardObj.SetActive(true);
            airTimeRewardAnimator.Play("Rewards_Drift_Entry");
            complimentTxt.text = "GOOD JUMP!";
            moneyTxt.text = "+200$";
            amtToAdd = 200;
            StartCoroutine(TurnRewardsOffAfter(1f));
        }
        else if (airTime >= 1 && airTime < 2)
        {
            airTimeRewardObj.SetActive(true);
            airTimeRewardAnimator.Play("Rewards_Drift_Entry");
            complimentTxt.text = "AMAZING JUMP!";
            moneyTxt.text = "+400$";
            amtToAdd = 400;
            StartCoroutine(TurnRewardsOffAfter(1f));
        }
        else if (airTime >= 2 && airTime < 3)
        {
            airTimeRewardObj.SetActive(true);
            airTimeRewardAnimator.Play("Rewards_Drift_Entry");
            complimentTxt.text = "INCREDIBLE JUMP!";
            moneyTxt.text = "+800$";
            amtToAdd = 800;
            StartCoroutine(TurnRewardsOffAfter(1f));
        }
        else if (airTime >= 3)
        {
            airTimeRewardObj.SetActive(true);
            airTimeRewardAnimator.Play("Rewards_Drift_Entry");
            complimentTxt.text = "EXTREME JUMP!";
            moneyTxt.text = "+1200$";
            amtToAdd = 1200;
            StartCoroutine(TurnRewardsOffAfter(1f));
        }
    }
    IEnumerator TurnRewardsOffAfter(float f)
    {
        // The amount is taken when the reward shows, before a later one can change amtToAdd.
        int amount = amtToAdd;
        yield return new WaitForSeconds(f);
        airTimeRewardAnimator.Play("Rewards_Drift_Exit");
        yield return new WaitForSeconds(0.2f);
        airTimeRewardObj.SetActive(false);
        // After the popup has closed, the payout is added to the ppf_Money value kept in
        // PlayerPrefs.
        int money = PlayerPrefs.GetInt("ppf_Money");
        money += amount;
        Debug.Log("Added " + amount + "$ for jump!");
        PlayerPrefs.SetInt("ppf_Money", money);
    }
}
