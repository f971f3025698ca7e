/*
 * Holds designer-set prices for customisation, cars and upgrades, and tracks which of five cars
 * are unlocked. Unlock state lives in PlayerPrefs as a five-character string under the key named
 * by ppf_Cars_Unlocked. Each character belongs to one car, in the order cooper, raptor, merc,
 * jeep, chiron, and 'U' means unlocked. Start reads a separate all-cars flag, and
 * CheckUnlockedCars then rebuilds the lock booleans from the string. UnlockCar and the Shift+1
 * reset rewrite the string and rebuild the booleans again.
 */
using System.Collections.Generic;

using UnityEngine;

public class Economy_Manager : MonoBehaviour
{
    public Customize_Prices customizePrices;

    [System.Serializable]
    public class Customize_Prices
    {
        [Tooltip("Price to modify non animated decals")]
        public int normalDecalApplyPrice;
        [Tooltip("Price to modify an animated decal")]
        public int animatedDecalApplyPrice;
        [Tooltip("Price to modify the rim")]
        public int rimApplyPrice;
        [Tooltip("Price to modify the car's current paint")]
        public int carRepaintPrice;
        [Tooltip("Price to modify the car's current glass paint")]
        public int glassRepaintPrice;
        [Tooltip("Price to modify the car's tuning stance")]
        public int tuningStancePrice;
    }

    public Car_Prices[] carPrices;

    [System.Serializable]
    public class Car_Prices
    {
        public string name;
        public int carBuyPrice;
        public int[] engineUpgradePrices;
        public int[] brakeUpgradePrices;
        public int[] bodyUpgradePrices;
        public int[] nitroUpgradePrices;
    }

    public Cars_Unlocked carsUnlocked;

    [System.Serializable]
    public class Cars_Unlocked
    {
        public string ppf_Cars_Unlocked;

        public bool cooperLocked = true;
        public bool raptorLocked = true;
        public bool mercLocked = true;
        public bool jeepLocked = true;
        public bool chironLocked = true;
    }

    public bool allCarsUnlocked;

    void Start()
    {
        // Any stored value other than 1, including a missing key (which reads as 0), leaves each
        // car governed by the per-car string.
        if (PlayerPrefs.GetInt("ppf_allCars") == 1)
            allCarsUnlocked = true;
        else allCarsUnlocked = false;
        
        CheckUnlockedCars();

        Debug.Log("<color=red>Tap Shift+1 to clear all the cars purchased</color>");
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Alpha1))
        {
            ClearCarPurchases();
        }

    }

    public void CheckUnlockedCars()
    {
        // Every flag is first reset to locked, so only cars marked 'U' end up unlocked.
        if (!allCarsUnlocked)
        {
            carsUnlocked.cooperLocked = true;
            carsUnlocked.raptorLocked = true;
            carsUnlocked.mercLocked = true;
            carsUnlocked.jeepLocked = true;
            carsUnlocked.chironLocked = true;

            string ppfString = PlayerPrefs.GetString(carsUnlocked.ppf_Cars_Unlocked);
            // A missing or empty string is saved as all locked, which gives the index reads below
            // and UnlockCar five characters to work with.
            if (string.IsNullOrEmpty(ppfString))
            {
                ppfString = "LLLLL";
                PlayerPrefs.SetString(carsUnlocked.ppf_Cars_Unlocked, ppfString);
            }
            else
            {
                // Any character other than 'U' leaves that car locked. The string must be at least
                // five characters long.
                if (ppfString[0] == 'U')
                    carsUnlocked.cooperLocked = false;
                if (ppfString[1] == 'U')
                    carsUnlocked.raptorLocked = false;
                if (ppfString[2] == 'U')
                    carsUnlocked.mercLocked = false;
                if (ppfString[3] == 'U')
                    carsUnlocked.jeepLocked = false;
                if (ppfString[4] == 'U')
                    carsUnlocked.chironLocked = false;
            }
        }
        else
        {
            // While the all-cars flag is set, the stored string is neither read nor changed.
            carsUnlocked.cooperLocked = false;
            carsUnlocked.raptorLocked = false;
            carsUnlocked.mercLocked = false;
            carsUnlocked.jeepLocked = false;
            carsUnlocked.chironLocked = false;
        }
    }

    /// <summary>
    /// i is 1-based, so UnlockCar(3) turns LLLLL into LLULL and unlocks the merc. It relies on the
    /// string already existing, as CheckUnlockedCars creates it.
    /// </summary>
    public void UnlockCar(int i)
    {
        string ppfString = PlayerPrefs.GetString(carsUnlocked.ppf_Cars_Unlocked);
        ppfString = ppfString.Remove(i - 1, 1);
        ppfString = ppfString.Insert(i-1, "U");
        PlayerPrefs.SetString(carsUnlocked.ppf_Cars_Unlocked, ppfString);
        CheckUnlockedCars();
    }

    void ClearCarPurchases()
    {
        // Only the per-car string is reset, so if ppf_allCars is 1, every car still shows as
        // unlocked.
        PlayerPrefs.SetString(carsUnlocked.ppf_Cars_Unlocked, "LLLLL");
        CheckUnlockedCars();
    }

    public void CheatMoney()
    {
        Player_Wallet.instance.AddToWallet(100000);
    }
}
