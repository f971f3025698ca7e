using UnityEngine;

/// <summary>
/// A race's start marker. While the player's car is inside (startEffect), the marker offers its race
/// through the start prompt for its kind.
/// </summary>
public class Checkpoint : MonoBehaviour
{
    public byte raceType; //1->Parkour          2->Checkpoint      3->Drift
    public string heading;
    public GameObject raceObj;
    public Transform[] allCheckpoints;
    [Tooltip("Acts as drift score for Drift Mode")]
    public float time2Stars, time3Stars;
    [Tooltip("Time limit of a checkpoint race, score to beat of a drift race")]
    public float raceCompletionTime;
    public bool startEffect;

    Car_Selection theCS;
    // this marker's start position and its index among the world's start positions
    Transform startPos;
    int index;

    void Start()
    {
        theCS = FindObjectOfType<Car_Selection>();
        World_Objects_Manager theWOM = theCS.GetComponent<World_Objects_Manager>();
        // Falls back to the marker itself if no start position holds it, and index then stays 0.
        // If several hold it, the last one wins.
        startPos = transform;
        for (int i = 0; i < theWOM.allStartPositions.Length; i++)
        {
            if (theWOM.allStartPositions[i].GetComponentInChildren<Checkpoint>() == this)
            {
                index = i;
                startPos = theWOM.allStartPositions[i].transform;
            }
        }
    }

    void Update()
    {
        // Runs every frame while the car is inside, so the prompt method is called repeatedly.
        if (!startEffect)
        {
            return;
        }
        // Only the start position's yaw is passed on; pitch and roll are dropped.
        Vector3 rot = new Vector3(0, startPos.eulerAngles.y, 0);
        Checkpoint_Resetter theCR = theCS.currentCarCR;
        if (raceType == 1)
        {
            theCR.GiveParkourRaceStartPrompt(startPos.position, rot, raceObj, heading, allCheckpoints, index, time2Stars, time3Stars);
        }
        else if (raceType == 2)
        {
            theCR.GiveCheckpointRaceStartPrompt(startPos.position, rot, raceObj, heading, allCheckpoints, raceCompletionTime, index, time2Stars, time3Stars);
        }
        else if (raceType == 3)
        {
            // The drift values are truncated to int, so a score of 20.7 becomes 20.
            theCR.GiveDriftRaceStartPrompt(startPos.position, rot, raceObj, heading, allCheckpoints, (int)raceCompletionTime, index, (int)time2Stars, (int)time3Stars);
        }
    }
}
