using UnityEngine;

/// <summary>
/// The player's coins, kept across scenes. The balance lives in PlayerPrefs "ppf_Money", so rewards
/// that add to that key directly show here too.
/// </summary>
public class Player_Wallet : MonoBehaviour
{
    public static Player_Wallet instance;
    public bool allLevelsUnlocked;

    public int money
    {
        get { return PlayerPrefs.GetInt("ppf_Money"); }
    }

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
        allLevelsUnlocked = PlayerPrefs.GetInt("ppf_allLevels") == 1;
    }

    /// <summary>
    /// A negative amount spends.
    /// </summary>
    public void AddToWallet(int amount)
    {
        PlayerPrefs.SetInt("ppf_Money", money + amount);
    }
}
