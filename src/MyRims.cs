using UnityEngine;

/// <summary>
/// One rim set of a garage car: shows one of allRims, previews a colour, and saves the applied rim
/// and its colour in PlayerPrefs.
/// </summary>
public class MyRims : MonoBehaviour
{
    public GameObject[] allRims;
    public int rimIndex;
    public Color lastRimColor = Color.white;
    public string ppfRim;
    public string ppfLastRimColor;

    int shownRim;
    Color shownColor = Color.white;

    void Awake()
    {
        rimIndex = PlayerPrefs.GetInt(ppfRim);
        CheckRim(rimIndex);
        GetRimsColor();
    }

    public void CheckRim(int i)
    {
        shownRim = i;
        for (int j = 0; j < allRims.Length; j++)
        {
            allRims[j].SetActive(j == i);
        }
        SeeColorOnRims(shownColor);
    }

    public void CancelRim()
    {
        CheckRim(rimIndex);
        SeeColorOnRims(lastRimColor);
    }

    public void ApplyRim()
    {
        rimIndex = shownRim;
        lastRimColor = shownColor;
        PlayerPrefs.SetInt(ppfRim, rimIndex);
        PlayerPrefs.SetString(ppfLastRimColor, "#" + ColorUtility.ToHtmlStringRGB(lastRimColor));
    }

    public void SeeColorOnRims(Color col)
    {
        shownColor = col;
        foreach (GameObject rim in allRims)
        {
            rim.GetComponent<Renderer>().material.color = col;
        }
    }

    /// <summary>
    /// Loads the saved colour, white when none is saved.
    /// </summary>
    public void GetRimsColor()
    {
        Color saved;
        if (!ColorUtility.TryParseHtmlString(PlayerPrefs.GetString(ppfLastRimColor), out saved))
        {
            saved = Color.white;
        }
        lastRimColor = saved;
        SeeColorOnRims(lastRimColor);
    }

    public bool SelectedAppliedRim()
    {
        return shownRim == rimIndex;
    }
}
