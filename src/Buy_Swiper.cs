using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The car-buy confirmation; its confirm button calls Fenlano_Garage_Manager.BuyCurrentCar.
/// </summary>
public class Buy_Swiper : MonoBehaviour
{
    public Text messageTxt;

    public void SetActive(bool flag)
    {
        gameObject.SetActive(flag);
    }

    public void SetActive(string message)
    {
        messageTxt.text = message;
        gameObject.SetActive(true);
    }
}
