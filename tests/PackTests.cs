/*
 * Tests the packs screen: buying packs with jades or through the shop, opening them, and the draw
 * rules. Each open compares stone counts snapshotted before and after with each pack's own
 * settings. The same results must appear in the panel's item rows. The GameTest seed of 1 keeps
 * the single-open amounts and dropped item repeatable.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PackTests : GameTest
{
    static SetupManager.GameData D => SetupManager.data;
    static EconomyManager E => EconomyManager.GetInstance();
    static int[] Stones() => D.packItems.Select(p => (int)p.amount).ToArray();
    /// <summary>
    /// This gives n − k zeros then k copies of s, so it matches sorted gains. For example,
    /// Spread(3, 1, 20) is 0, 0, 20.
    /// </summary>
    static IEnumerable<int> Spread(int n, int k, int s) => Enumerable.Repeat(0, n - k).Concat(Enumerable.Repeat(s, k));

    public PackTests() { Load(4); }

    [Fact]
    public void BuyChargesJadesOrMakesTheShopCall()
    {
        Do("PackButton[1].OnOpen");
        var popup = Find<PacksPanel>().buyPackPopup;
        Assert.True(popup.isOpen);
        Assert.Equal("Buy for 100 jades", popup.title.text);
        // With zero jades, buying falls through to the shop call that the game prints to the
        // console.
        Assert.Contains("[native showPosAds] shopgem", Log(() => Do("PacksPanel.PackBought")));
        // The sum is 0 only if no pack was added and no jades went negative.
        Assert.Equal(0, D.packs[1].amount + E.jades);
        E.GainJade(150);
        Do("PacksPanel.PackBought");
        Do("wait 0.1");
        Assert.Equal("1", Find<PackButton>(1).amountText.text);
        // Worked number: 150 jades minus the 100 price leaves 50, and both values are saved to
        // PlayerPrefs.
        Assert.Equal(new[] { 1, 50 }, new[] { "mediumPackAmount", "jades" }.Select(k => PlayerPrefs.GetInt(k)));
    }

    [Fact]
    public void OpenAddsStonesJadesAndADroppedItemAllSaved()
    {
        D.packs[2].Gain(1);
        Do("PackButton[2].OnOpen");
        Do("wait 0.1");
        var panel = Find<PacksPanel>();
        var dropped = panel.packItems[12];
        Assert.Equal(new[] { 10, 10, 10, 0, 20, 20, 20, 20, 20, 20 }, Stones());
        Assert.Equal(Stones().Select(s => s.ToString()), panel.smallPackItems.Select(o => o.amount.text));
        Assert.Equal("15", panel.packItems[0].amount.text);
        Assert.Equal("skin2", dropped.itemId);
        dropped.OnClick();
        Assert.Equal("Ronin", dropped.itemPopup.title.text);
        var stones = Stones();
        SetupManager.Load();
        // After the reload, the opened pack is used up, 15 jades remain, and skin2 has purchase
        // state 1.
        Assert.Equal(new[] { 0, 15, 1 }, new int[] { D.packs[2].amount, E.jades, (int)SetupManager.items["skin2"].purchaseState });
        Assert.Equal(stones, Stones());
    }

    [Fact]
    public void DrawsFollowThePackRules()
    {
        var panel = Find<PacksPanel>();
        // The droppable items are the tier-0 items of categories 3 to 5.
        var drops = Enumerable.Range(3, 3).SelectMany(c => D.itemCategories[c].tier[0]).ToList();
        for (int n = 0; n < 36; n++)
        {
            // This cycles the packs as 1, 2 and 0, twelve opens each: n 0–11 gives 1, 12–23 gives
            // 2, and 24–35 gives 0.
            int i = (n / 12 + 1) % 3;
            var pack = D.packs[i];
            var stones = Stones();
            int jades = E.jades;
            var locked = drops.Where(x => x.purchaseState == 0).ToList();
            // A cape fits if it is no longer than the pack's cape length. A special category-4
            // item fits only in a specialSkin pack, and any other item always fits.
            bool Fits(SetupManager.Item x) => x.categoryIndex == 3 ? x.length <= pack.capeLength : x.categoryIndex != 4 || !x.isSpecial || pack.specialSkin;
            pack.Gain(1);
            panel.OpenPack(i);
            var got = Stones().Select((s, j) => s - stones[j]).ToArray();
            // The first three stones are buff stones and the other seven are upgrade stones. Gains
            // are sorted because the pack chooses which stones get a stack.
            Assert.Equal(Spread(3, pack.buffStoneAmount, pack.buffStoneStackAmount), got.Take(3).OrderBy(g => g));
            Assert.Equal(Spread(7, pack.upgradeStoneAmount, pack.upgradeStoneStackAmount), got.Skip(3).OrderBy(g => g));
            // Rows 1 to 10 show only the stones that gained something, with the gained amount.
            Assert.Equal(got.Select(g => g > 0 ? g.ToString() : null), panel.packItems.Skip(1).Take(10).Select(o => o.gameObject.activeSelf ? o.amount.text : null));
            Assert.InRange(E.jades - jades, 1, pack.highMaxJade - 1);
            Assert.Equal((E.jades - jades).ToString(), panel.packItems[0].amount.text);
            var dropped = locked.Where(x => x.purchaseState != 0).ToList();
            Assert.All(dropped, x => Assert.True(Fits(x)));
            Assert.True(dropped.Count <= (pack.itemDropChance > 0 ? 1 : 0));
            // A certain drop must happen whenever a fitting locked item remains.
            if (pack.itemDropChance == 1) Assert.Equal(locked.Any(Fits) ? 1 : 0, dropped.Count);
            Assert.Equal(dropped.Select(x => x.id), panel.packItems[12].gameObject.activeSelf ? new[] { panel.packItems[12].itemId } : new string[0]);
        }
    }
}
