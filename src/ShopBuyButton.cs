/*
 * Holds one store product's display fields and passes a press to ShopManager.BuyProductID with its
 * id. ShopManager fills these fields when it clones the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopBuyButton : MonoBehaviour
{
    public ShopManager manager;

    public string id;
    public GameObject discountObject;
    public Text discountText;
    public Text jadeAmountText;
    public Text priceText;
    public Image image;
    public Sprite[] sprites;

    public void BuyButtonPressed()
    {
        manager.BuyProductID(id);
    }

}
