/*
 * Tracks per-race statistics for the selected car: air time, drift time, whether it took damage or
 * used NOS, and a reset count. It also exposes flags that other scripts read about airborne state
 * and landing orientation. On its first pass, Update takes the car's references from the
 * Selected_Car_UI and subscribes Damage to the player-collision event, and OnDestroy removes that
 * subscription. Totals grow only while the Checkpoint_Resetter reports the player in a race, and
 * ResetCounters zeroes them.
 */
using UnityEngine;

public class DataCollector : MonoBehaviour
{
    public static DataCollector _instance;
    private In_Air_Controls theIAC;
    private Checkpoint_Resetter theCR;
    public Selected_Car_UI theSCUI;
    private RCC_CarControllerV3 theRCCV3;

    [Header("Used by screens")] 
    public int noOfResets;

    public float totalAirTimeLastRace;
    public float totalDriftTimeLastRace;
    public bool tookDamageLastRace;
    public bool usedNOSLastRace;

    [Header("Used by others")] 
    public bool airTimersStartNow;
    public bool jumpedSuccessfuly = true;

    void Awake()
    {
        _instance = this;
    }

    public void ResetCounters()
    {
        noOfResets = 0;
        totalAirTimeLastRace = 0;
        totalDriftTimeLastRace = 0;
        tookDamageLastRace = false;
        usedNOSLastRace = false;
    }

    void Update()
    {
        #region Air Time
        {
            // Runs only while theIAC is unset, and theSCUI must already hold a selected car,
            // because the reads below use these references directly.
            if (theIAC == null)
            {
                theIAC = theSCUI.selectedCarIAC;
                theRCCV3 = theSCUI.selectedCar;
                theCR = theRCCV3.theCR;
                RCC_CarControllerV3.OnRCCPlayerCollision += Damage;
            }

            // The car counts as airborne only when it is off the ground, the In_Air_Controls timer
            // has started and the resetter isn't colliding. Air time adds frame time only during a
            // race.
            if (!theIAC.grounded && theIAC.startAirTimer && !theCR.colliding)
            {
                airTimersStartNow = true;

                if (theCR.playerInRace)
                    totalAirTimeLastRace += Time.deltaTime;
                
            }
            else airTimersStartNow = false;
        }
        #endregion

        #region checking if we jumped succesfuly
        {
            // Packs the x and z Euler angles, so rot.y holds the z angle, not y.
            Vector2 rot = new Vector2(theRCCV3.transform.localEulerAngles.x, theRCCV3.transform.localEulerAngles.z);
            // Unity reports these angles from 0 to 360, so a tilt within 40 degrees either way
            // reads below 40 or above 320. For example, -10 degrees reads as 350 and passes. Both
            // pitch and roll must pass.
            if (((rot.x < 40 && rot.x >= 0) || (rot.x > 320 && rot.x <= 360) || (rot.x < 0 && rot.x >= -40)) //in range of x
            && ((rot.y < 40 && rot.y >= 0) || (rot.y > 320 && rot.y <= 360) || (rot.y < 0 && rot.y >= -40))) //in range of y
            {
                jumpedSuccessfuly = true;
            }
            else jumpedSuccessfuly = false;
        }
        #endregion

        #region drift time
        {
            if (theRCCV3.driftingNow && theCR.playerInRace)
                totalDriftTimeLastRace += Time.deltaTime;
        }
        #endregion
        #region using NOS
        {
            // Any race frame with _boostInput above 1 sets the flag, which stays set until
            // ResetCounters.
            if (theRCCV3._boostInput > 1 && theCR.playerInRace)
                usedNOSLastRace = true;
        }
        #endregion
    }

    void OnDestroy()
    {
        RCC_CarControllerV3.OnRCCPlayerCollision -= Damage;
    }

    public void Damage(RCC_CarControllerV3 rcc, Collision col)
    {
        // Collisions outside a race are ignored, and only ResetCounters clears this flag.
        if (theCR.playerInRace)
            tookDamageLastRace = true;
    }
}
