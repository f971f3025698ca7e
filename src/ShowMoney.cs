/*
 * Writes the player wallet's money into this object's Text each frame, between a prefix and a
 * suffix, either directly or by counting the shown value up or down toward the balance.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowMoney : MonoBehaviour {
    public Player_Wallet theWallet;
    public string prefix;
    public string suffix;
    Text thisT;
    public bool increamental;
    /// <summary>
    /// The value currently displayed in incremental mode, starting at the balance read in Start.
    /// </summary>
    private int lastMoneyVal;

    void Start () {

        if(theWallet == null)
        {
            theWallet = Player_Wallet.instance;
        }

        thisT = GetComponent<Text>();
        if (theWallet != null)
        {
            lastMoneyVal = theWallet.money;
        }
    }

    void Update () {
        
        if (theWallet != null)
        {
            if (increamental)
            {
                // Step speed grows with the remaining gap: a gap of 1000 gives a divisor of 100
                // and 10000 per second, while gaps under 20 use the floor of 2, or 200 per second;
                // unscaled time keeps it counting while paused.
                int diff = Mathf.Abs(lastMoneyVal - theWallet.money);
                float increDivision = diff / 10f;

                if(increDivision < 2)
                {
                    increDivision = 2;
                }

                lastMoneyVal = (int)Mathf.MoveTowards(lastMoneyVal, theWallet.money, Time.unscaledDeltaTime * 100f * increDivision);
                thisT.text = prefix + lastMoneyVal + suffix;
            }
            else
            {
                thisT.text = prefix + theWallet.money.ToString() + suffix;
            }
        }

	}
}
