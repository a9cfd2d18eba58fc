/*
 * Checks rules that need no scene interaction: translated texts and their fallback to the key,
 * English ordinal suffixes, rejection of an unknown currency code, jade payments and pack stock,
 * and tier unlocking that is kept per subcategory and survives a reload.
 */
using System;
using Xunit;

public class RulesTests : GameTest
{
    [Fact]
    public void TextsFallBackToTheKeyAndNumbersReadAsPeopleWriteThem()
    {
        Assert.Equal("Sound", Translator.TranslateText("sound"));
        Assert.Equal("noSuchKey", Translator.TranslateText("noSuchKey"));
        // 11, 12 and 13, also at the end of 111, take th even though they end in 1, 2 or 3, while
        // 21, 22 and 101 keep st and nd.
        Assert.Equal("1st 2nd 3rd 4th 11th 12th 13th 21st 22nd 101st 111th",
            string.Join(" ", Array.ConvertAll(new[] { 1, 2, 3, 4, 11, 12, 13, 21, 22, 101, 111 }, CurrencyTools.Ordinal)));
        Assert.Throws<ArgumentException>(() => CurrencyTools.FormatCurrency(1, "XYZ"));
    }

    [Fact]
    public void PaymentsNeedEnoughAndStockNeverGoesNegative()
    {
        var economy = EconomyManager.GetInstance();
        economy.GainJade(10);
        // Asking for one jade more than is held is refused and leaves all ten, so the exact-amount
        // buy that follows succeeds and empties the balance.
        Assert.False(economy.TryBuyWithJade(11));
        Assert.True(economy.TryBuyWithJade(10));
        Assert.Equal(0, (int)economy.jades);
        Assert.False(SetupManager.data.packs[0].Open());
    }

    [Fact]
    public void TierLocksOpenOneTierAtATimePerSubCategory()
    {
        var dagger = SetupManager.items["dagger1"];
        Assert.Equal(1, dagger.GetLockedTier());
        dagger.UnlockTier();
        dagger.UnlockTier();
        Assert.Equal(3, dagger.GetLockedTier());
        // sword1 is still at tier 1 after dagger1 moved to 3, so unlocking advances only dagger1's
        // subcategory.
        Assert.Equal(1, SetupManager.items["sword1"].GetLockedTier());
        // After a reload the category lock table must still show tier 2 open and tier 3 locked for
        // subcategory 1.
        SetupManager.Load();
        Assert.False(SetupManager.data.itemCategories[0].categoryTierLocks[1, 2]);
        Assert.True(SetupManager.data.itemCategories[0].categoryTierLocks[1, 3]);
    }
}
