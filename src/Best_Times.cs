using UnityEngine;

/// <summary>
/// Best time of each level (best score for drift levels), kept across scenes. One slot per level in
/// the shared numbering: parkour from 0, checkpoint from 10, drift from 25.
/// </summary>
public class Best_Times : MonoBehaviour
{
    public static Best_Times instance;
    public float[] allTimes = new float[35];
    public bool[] allLocked = new bool[35];

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        GetTimes();
    }

    public void SetTimeForLevel(int level, float value)
    {
        allTimes[level] = value;
        PlayerPrefs.SetFloat("ppf_BestTime_" + level, value);
        GetTimes();
    }

    /// <summary>
    /// The first level of each mode is open, any other once the level before it has a stored value,
    /// and all of them once all levels are unlocked.
    /// </summary>
    public void GetTimes()
    {
        bool allUnlocked = PlayerPrefs.GetInt("ppf_allLevels") == 1;
        for (int i = 0; i < allTimes.Length; i++)
        {
            allTimes[i] = PlayerPrefs.GetFloat("ppf_BestTime_" + i);
        }
        for (int i = 0; i < allLocked.Length; i++)
        {
            bool firstOfMode = i == 0 || i == 10 || i == 25;
            allLocked[i] = !(allUnlocked || firstOfMode || allTimes[i - 1] != 0);
        }
    }
}
