/*
 * Carries the game mode, car and level choices across scene loads; the first copy becomes instance
 * and any later copy destroys itself in Awake.
 */
using UnityEngine;

public class InterLevelInfo : MonoBehaviour
{
    public enum gameModes { freeRoam, checkpoint, parkour, drift};
    public gameModes gameMode;
    public int carChoice;
    public int levelChoice;
    public static InterLevelInfo instance;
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
    }
}
