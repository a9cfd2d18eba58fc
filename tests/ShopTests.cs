/*
 * Checks the jade shop popup: button labels built from the product list, a store that declines
 * every unpaid purchase and leaves the state unchanged, and a purchase marked paid that credits
 * jades and closes the popup. The constructor opens the popup before each test.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests : GameTest
{
    /// <summary>
    /// Skips the parent's first child and reads the remaining children as buy buttons in sibling
    /// order.
    /// </summary>
    static ShopBuyButton[] Buttons() =>
        ShopManager.instance.prefab.transform.parent.Cast<Transform>().Skip(1).Select(t => t.GetComponent<ShopBuyButton>()).ToArray();

    public ShopTests() { ShopManager.instance.popup.Open(); }

    [Fact]
    public void ButtonsShowJadesDiscountAndPrice()
    {
        // The first product shows no discount, so its expected text ends in the space left before
        // the empty discount part.
        Assert.Equal(new[] { "100 $0.99 ", "550 $4.99 %10 discount", "1200 $9.99 %20 discount" },
            Buttons().Select(b => b.jadeAmountText.text + " " + b.priceText.text + " " + (b.discountObject.activeSelf ? b.discountText.text : "")));
    }

    [Fact]
    public void StoreAnswersEveryBuyUnpaid()
    {
        string log = Log(() => { for (int i = 0; i < 3; i++) Do("ShopBuyButton[" + i + "].BuyButtonPressed"); });
        Assert.All(Buttons(), b => Assert.Contains("OnPurchaseFailed: FAIL. Product: '" + b.id + "', PurchaseFailureReason: PaymentDeclined", log));
        Assert.Equal(0, (int)EconomyManager.GetInstance().jades);
        Assert.False(PlayerPrefs.HasKey("jades"));
        Assert.True(ShopManager.instance.popup.isOpen);
        // A declined purchase must also hide the loader while leaving the popup open.
        Assert.False(ShopManager.instance.loader.activeSelf);
    }

    [Fact]
    public void PaidPurchaseAddsJadesAndClosesThePopup()
    {
        // PayForTest marks only this product as paid, so the following press completes instead of
        // being declined.
        UnityPurchasing.PayForTest(Buttons()[1].id);
        Do("ShopBuyButton[1].BuyButtonPressed");
        Assert.Equal(550, PlayerPrefs.GetInt("jades"));
        Assert.Equal(550, (int)EconomyManager.GetInstance().jades);
        Assert.False(ShopManager.instance.popup.isOpen);
    }
}
