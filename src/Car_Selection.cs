using System.Collections;
using UnityEngine;

/// <summary>
/// Shows only the car chosen in the garage, puts the race camera on it and starts the chosen mode.
/// Sits on the world's manager object beside World_Objects_Manager and Selected_Car_UI.
/// </summary>
public class Car_Selection : MonoBehaviour
{
    public RCC_CarControllerV3[] allCars;
    public RCC_CarControllerV3 currentCar;
    public Checkpoint_Resetter currentCarCR;
    // 0 free roam, 1 checkpoint, 2 parkour, 3 drift, as InterLevelInfo.gameModes
    public int selectedMode;

    void Awake()
    {
        int choice = 0;
        if (InterLevelInfo.instance != null)
        {
            choice = InterLevelInfo.instance.carChoice;
            selectedMode = (int)InterLevelInfo.instance.gameMode;
        }
        for (int i = 0; i < allCars.Length; i++)
        {
            allCars[i].gameObject.SetActive(i == choice);
        }
        currentCar = allCars[choice];
        currentCarCR = currentCar.theCR;
        FindObjectOfType<Fenlano_Camera>().ChangeCarTarget(currentCar);
    }

    IEnumerator Start()
    {
        // Waits a frame so every object has run its Start, which hides the race UI.
        yield return null;
        World_Objects_Manager theWOM = GetComponent<World_Objects_Manager>();
        if (selectedMode == 0)
        {
            theWOM.ShowAllStartPositions(true);
        }
        else if (selectedMode == 1)
        {
            theWOM.StartCheckpoint(InterLevelInfo.instance.levelChoice);
        }
        else if (selectedMode == 2)
        {
            theWOM.StartParkour(InterLevelInfo.instance.levelChoice);
        }
        else
        {
            theWOM.StartDrift(InterLevelInfo.instance.levelChoice);
        }
    }
}
