/*
 * Opens the items screen from the main menu and exercises browsing, buying, upgrading and tier
 * unlocking through ItemsPanel commands. Each check reads the panel's UI text and flags, or the
 * shared SetupManager items and EconomyManager balances. Several tests change balances or stone
 * counts directly and then call the panel again. SetupManager.Load re-reads saved data so a test
 * can show a change persisted.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ItemsTests : GameTest
{
    ItemsPanel panel;

    public ItemsTests()
    {
        Do("MainMenuPanel.ItemsClicked");
        // The menu button starts a scene change, and 1.5 s lets it finish before the panel is
        // looked up.
        Engine.Run(1.5f);
        panel = Find<ItemsPanel>();
    }

    static SetupManager.Item Weapon(string id) => SetupManager.items[id];
    string Name => panel.itemNameText.text;
    /// <summary>
    /// This returns the attachment id the showcase skeleton wears in a slot, or null if the slot is
    /// empty.
    /// </summary>
    string Worn(string slot) => panel.playerDresser.skeletonAnimation.skeleton.attachments.TryGetValue(slot, out string id) ? id : null;

    [Fact]
    public void BrowsesCategoriesItemsAndTiersWithTheShowcaseDressed()
    {
        Assert.Contains("Bare Fists", Name);
        // On a fresh save the weapon list starts on Bare Fists, and stepping -1 then 1 moves to
        // Rusty Axe and back. The showcase must wear the axe in the right hand.
        Do("ItemsPanel.ChangeItem -1");
        Assert.Contains("Rusty Axe", Name);
        Assert.Equal("axe1", Worn("handR"));
        Do("ItemsPanel.ChangeItem 1");
        Assert.Contains("Bare Fists", Name);
        Assert.True(panel.tierButtons[1].lockObj.activeSelf);
        Assert.Equal("10", panel.itemStatContainers[0].value.text);
        // Tier 1 is still locked, so pressing next tier leaves Bare Fists shown.
        Do("ItemsPanel.NextTierButtonPressed");
        Assert.Contains("Bare Fists", Name);

        // Category 3 items only come from packs, so they show that note and hide the stat rows.
        Do("ItemsPanel.ChangeCategory 3");
        Assert.Contains("Can drop from packs", panel.itemDescriptionText.text);
        Assert.False(panel.itemStatContainers[0].gameObject.activeSelf);
        Do("ItemsPanel.ChangeCategory 5");
        Do("ItemsPanel.ChangeItem 1");
        Assert.Equal("Victory2", panel.playerShowcaseAnim.state.tracks[0]);
        Assert.True(panel.buyButton.activeSelf);
    }

    [Fact]
    public void BuyingNeedsTheSoulsOrJadesAndEquipsTheItemForGood()
    {
        Do("ItemsPanel.ChangeItem 1");
        Do("ItemsPanel.OpenBuyPopup");
        // With no souls the soul button is disabled. Calling BuyWithSoul anyway must leave dagger1
        // locked.
        Assert.False(panel.buyPopup.buttons[0].interactable);
        Assert.Equal("5,000", panel.buyPopup.amounts[0].text);
        Do("ItemsPanel.BuyWithSoul");
        Assert.Equal(SetupManager.Item.PurchaseState.Locked, Weapon("dagger1").purchaseState);

        // Worked number: 6000 souls minus the 5,000 price leaves 1000.
        EconomyManager.GetInstance().GainSoul(6000);
        Do("ItemsPanel.OpenBuyPopup");
        Assert.True(panel.buyPopup.buttons[0].interactable);
        Do("ItemsPanel.BuyWithSoul");
        Assert.Equal(1000, (int)EconomyManager.GetInstance().souls);
        Assert.True(panel.playButtons.activeSelf);

        Do("ItemsPanel.ChangeCategory 1");
        Do("ItemsPanel.ChangeItem -1");
        Do("ItemsPanel.OpenBuyPopup");
        // The hood costs 50 jades. Granting 60 leaves 10, which is checked after the reload below.
        Assert.Equal("50", panel.jadePopupPriceAmount.text);
        Assert.False(panel.jadeBuyButton.interactable);
        EconomyManager.GetInstance().GainJade(60);
        Do("ItemsPanel.BuyWithJade");
        Do("ItemsPanel.ChangeItem 1");
        Do("ItemsPanel.EquipItem");

        // Reloading from saved data shows that the purchases, equips and balances were written
        // out, not just held in memory.
        SetupManager.Load();
        Assert.Equal("dagger1", (string)SetupManager.data.itemCategories[0].equippedItemId);
        Assert.Equal("hood1", (string)SetupManager.data.itemCategories[1].equippedItemId);
        Assert.Equal(SetupManager.Item.PurchaseState.Bought, Weapon("crown1").purchaseState);
        Assert.Equal(10, (int)EconomyManager.GetInstance().jades);
        Assert.Equal(1000, (int)EconomyManager.GetInstance().souls);
    }

    [Fact]
    public void UpgradesWithSoulsToLevelFourThenOpensTheNextTier()
    {
        // The 12000 souls cover the three upgrades from level 1 to 4 exactly, since the balance
        // ends at 0.
        EconomyManager.GetInstance().GainSoul(12000);
        for (int level = 1; level < 4; level++)
        {
            Do("ItemsPanel.OpenUpgradePopup");
            Assert.Equal(SetupManager.GetLinearWeaponUpgradeSoulPrice(0, level).ToString("#,0"), panel.upgradePopup.amounts[0].text);
            Do("ItemsPanel.UpgradeItem true");
        }
        Assert.Equal(4, (int)Weapon("fist1").level);
        Assert.Equal(0, (int)EconomyManager.GetInstance().souls);
        Do("ItemsPanel.OpenUpgradePopup");
        // At level 4 there is no soul price, so the popup shows "-" and disables the button.
        Assert.Equal("-", panel.upgradePopup.amounts[0].text);
        Assert.False(panel.upgradePopup.buttons[0].interactable);
        Assert.True(panel.upgradePanels[2].activeSelf);

        // Level 4 below opens tier 2 of the subCategory; its upgrade takes the claws stone.
        Do("ItemsPanel.NextTierButtonPressed");
        Assert.Contains("Iron Claws", Name);
        Assert.False(SetupManager.data.itemCategories[0].categoryTierLocks[0, 1]);
        // The stone and the purchase are set directly, so UpdateItem must refresh the panel by
        // hand.
        SetupManager.data.packItems[5].Gain(1);
        Weapon("claws2").Buy();
        panel.UpdateItem();
        Do("ItemsPanel.OpenUpgradePopup");
        // The second price row counts stones, and one claws stone is needed for this tier-2
        // upgrade.
        Assert.Equal("1", panel.upgradePopup.amounts[1].text);
        Assert.True(panel.upgradePopup.buttons[1].interactable);
        Do("ItemsPanel.UpgradeItem false");
        Assert.Equal(2, (int)Weapon("claws2").level);
        Assert.Equal(0, (int)SetupManager.data.packItems[5].amount);

        // Stepping in tier 0 onto the subCategory of the equipped tier-2 item moves to its tier.
        Do("ItemsPanel.EquipItem");
        Do("ItemsPanel.ChangeTier 0");
        Do("ItemsPanel.ChangeItem 1");
        Do("ItemsPanel.ChangeItem -1");
        Assert.Contains("Iron Claws", Name);
    }

    [Fact]
    public void TheTierStoneOpensTheLockedTier()
    {
        // Stepping two items from the start reaches the swords. Their tier 2 is still locked.
        Do("ItemsPanel.ChangeItem 2");
        Do("ItemsPanel.OpenTierUpgradePopup");
        Assert.Equal("T2 Swords", panel.tierUpgradePopup.title.text);
        Assert.False(panel.tierUpgradeButton.interactable);
        // Without a tier stone the call must leave the lock set.
        Do("ItemsPanel.TierUpgrade");
        Assert.True(SetupManager.data.itemCategories[0].categoryTierLocks[2, 1]);

        SetupManager.data.packItems[9].Gain(1);
        Do("ItemsPanel.TierUpgrade");
        Assert.Contains("Iron Sword", Name);
        Assert.False(SetupManager.data.itemCategories[0].categoryTierLocks[2, 1]);
        // Opening tier 2 only clears that tier, and tier 3 stays locked.
        Assert.True(SetupManager.data.itemCategories[0].categoryTierLocks[2, 2]);
        Assert.Equal(0, (int)SetupManager.data.packItems[9].amount);
    }

    [Fact]
    public void TappingAStatShowsItsDescriptionAndAnimation()
    {
        // The third stat row is Lightning. Closing the popup returns its animation to idle.
        Do("ItemStat[2].OnClick");
        var popup = Find<StatDescriptionPopup>();
        Assert.Equal("Lightning", popup.title.text);
        Assert.Equal("LightningGod", popup.anim.state.tracks[0]);
        Do("StatDescriptionPopup.Close");
        Assert.Equal("GeneralIdle", popup.anim.state.tracks[0]);
    }

    [Fact]
    public void PricesFollowTierAndLevel()
    {
        Weapon("axe4").level = 2;
        // A tier-4 axe at level 2 needs 21 stones, while a tier-1 item needs none.
        Assert.Equal(21, panel.GetUpgradeStonePrice(Weapon("axe4")));
        Assert.Equal(0, panel.GetUpgradeStonePrice(Weapon("fist1")));
        Do("ItemsPanel.ChangeCategory 1");
        SetupManager.items["hood1"].level = 3;
        // The hood at level 3 costs 150000 souls, and at level 4, the maximum, the price is 0.
        Assert.Equal(150000, panel.GetUpgradePrice());
        SetupManager.items["hood1"].level = 4;
        Assert.Equal(0, panel.GetUpgradePrice());
    }
}
