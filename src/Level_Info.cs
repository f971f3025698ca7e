/*
 * Drives one level entry in a menu: it shows the locked or unlocked frame and lights the stars
 * earned. It also fills unset fields with default times and with child objects found by path.
 */
using UnityEngine;

public class Level_Info : MonoBehaviour
{
    [Tooltip("Acts as drift score for Drift Mode")]
    public int time2Stars;
    [Tooltip("Acts as drift score for Drift Mode")]
    public int time3Stars;
    public bool isLocked;
    public int starsScored;
    public GameObject[] stars;
    public GameObject unlockedInterface, lockedInterface;

    public void MakeLocked()
    {
        lockedInterface.SetActive(isLocked);
        unlockedInterface.SetActive(!isLocked);
    }
    public void ApplyStars()
    {
        foreach (GameObject star in stars)
        {
            star.SetActive(false);
        }
        // After all stars are hidden, the first starsScored are lit; a starsScored above the array
        // length throws, and zero or less leaves all hidden.
        for(int i = 0; i < starsScored; i++)
        {
            stars[i].SetActive(true);
        }
    }
    public void GetInstances()
    {
        // Zero means unset here, so the thresholds fall back to 60 and 30.
        if (time2Stars == 0) { time2Stars = 60; }
        if (time3Stars == 0) { time3Stars = 30; }
        if( stars.Length == 0)
        {
            stars = new GameObject[3];
            stars[0] = transform.Find("Level_Frame_UnLocked/Image_Star_1").gameObject;
            stars[1] = transform.Find("Level_Frame_UnLocked/Image_Star_2").gameObject;
            stars[2] = transform.Find("Level_Frame_UnLocked/Image_Star_3").gameObject;
        }
        if (unlockedInterface == null) { unlockedInterface = transform.Find("Level_Frame_UnLocked").gameObject; }
        if (lockedInterface == null) { lockedInterface = transform.Find("Level_Frame_Locked").gameObject; }
    }
}
