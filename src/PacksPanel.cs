/*
 * Runs the pack screen from SetupManager.data. Start fills in the pack buttons and loads the stone
 * sprites. OpenPack opens a pack the player owns, or sends an empty pack to BuyPack. PackOpened
 * rolls the contents into a per-stone amount array, shows the matching reveal slots, and credits
 * stones, jade and possibly one locked cosmetic item. BuyPack stores selectedPack, which
 * PackBought later charges in jade, so selectedPack is the state that links the confirm popup to
 * the purchase. Update refreshes the counts every frame and fades the reveal canvas in once
 * packOpened is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PacksPanel : MonoBehaviour
{
    public PackButton[] packButtons;
    public PopUp buyPackPopup;
    public PopUp shopPopUp;
    /// <summary>
    /// Uses the same indexing as SetupManager.data.packItems; Update rewrites each entry's amount
    /// from the owned stone count every frame.
    /// </summary>
    public PackItemObject[] smallPackItems;
    public AudioSource audioSource;
    public AudioClip packOpenedClip;
    /// <summary>
    /// Slot 0 shows jade, slot i+1 shows stone i, and slot 12 shows a dropped cosmetic item.
    /// </summary>
    public PackItemObject[] packItems;
    public CanvasGroup packItemsCanvas;

    /// <summary>
    /// Set by PackOpened and never cleared in this class; once true, Update keeps raising
    /// packItemsCanvas alpha.
    /// </summary>
    public bool packOpened;

    /// <summary>
    /// Index into SetupManager.data.packs; written by OpenPack and BuyPack, read by PackOpened and
    /// PackBought.
    /// </summary>
    public int selectedPack;

    private void Start()
    {
        #region javascall
        // Sends a log message through a static call on an Android Java class, so it depends on
        // running on Android.
        AndroidJavaClass logClass = new AndroidJavaClass("com.eldario.infa.u2jgame");
        logClass.CallStatic("logi", "PacksPanel Start sdfh45789");
        #endregion
        // Keeps the reveal area invisible until a pack is opened.
        packItemsCanvas.alpha = 0;
        // Assumes packs has at least as many entries as packButtons. A pack with price 0 never
        // gets its price text written, so it keeps whatever the prefab shows.
        for (int i = 0; i < packButtons.Length; i++)
        {
            packButtons[i].amountText.text = SetupManager.data.packs[i].amount.ToString();
            packButtons[i].index = i;
            packButtons[i].panel = this;
            if (SetupManager.data.packs[i].price != 0)
            {
                packButtons[i].priceText.text = SetupManager.data.packs[i].price.ToString();
                
            }
            
        }
        for (int i = 0; i < packItems.Length; i++)
        {
            packItems[i].gameObject.SetActive(false);
        }
        // Stone i goes into reveal slot i+1 because slot 0 is reserved for jade. Sprites load from
        // Resources/Graphics/Stones by stone id, and the small icon adds "Small" to the id.
        for (int i = 0; i < SetupManager.data.packItems.Count; i++)
        {
            packItems[i + 1].itemId = SetupManager.data.packItems[i].id;
            packItems[i + 1].image.sprite = Resources.Load<Sprite>("Graphics/Stones/" + packItems[i + 1].itemId);
            packItems[i + 1].image.SetNativeSize();
            smallPackItems[i].image.sprite = Resources.Load<Sprite>("Graphics/Stones/" + SetupManager.data.packItems[i].id + "Small");
            smallPackItems[i].image.SetNativeSize();
        }

        
    }

    public void OpenPack(int index)
    {
        #region javascall
        AndroidJavaClass logClass = new AndroidJavaClass("com.eldario.infa.u2jgame");
        logClass.CallStatic("logi", "PacksPanel OpenPack sdf3 index:" + index.ToString());
        #endregion
        // A pack with a positive count is opened; otherwise the purchase popup is offered instead.
        if (SetupManager.data.packs[index].amount > 0)
        {
            // Must be set before Open() and PackOpened, because PackOpened reads the pack's
            // settings through selectedPack.
            selectedPack = index;
            if (SetupManager.data.packs[index].Open())
            {
                PackOpened();
            }
        }
        else
        {
            BuyPack(index);
        }
    }

    public void PackOpened()
    {
        #region javascall
        AndroidJavaClass logClass = new AndroidJavaClass("com.eldario.infa.u2jgame");
        logClass.CallStatic("logi", "PacksPanel PackOpened sdfh45789");
        #endregion
        // Resetting alpha makes every opening fade in from zero again.
        packItemsCanvas.alpha = 0;

        packOpened = true;
        audioSource.clip = packOpenedClip;
        audioSource.Play();

        // stoneAmounts[i] is how many of stone i this opening grants; 0 means the stone is not
        // granted.
        int[] stoneAmounts = new int[SetupManager.data.packItems.Count];

        for (int i = 0; i < packItems.Length; i++)
        {
            packItems[i].gameObject.SetActive(false);
        }
        #region stone code
        // Stones 0 to 2 are buff stones. All three start in the list and 3 - buffStoneAmount
        // random entries are removed; for example, buffStoneAmount 2 removes one entry, leaving
        // two random buff stones.
        List<int> buffStoneIndexes = new List<int>() { 0, 1, 2 };
        for (int i = 0; i < 3 - SetupManager.data.packs[selectedPack].buffStoneAmount; i++)
        {
            buffStoneIndexes.RemoveAt(Random.Range(0, buffStoneIndexes.Count));
        }
        for (int i = 0; i < buffStoneIndexes.Count; i++)
        {
            stoneAmounts[buffStoneIndexes[i]] = SetupManager.data.packs[selectedPack].buffStoneStackAmount;
        }
        // The list is reused for the upgrade stones, which are indexes 3 and up.
        buffStoneIndexes.Clear();
        for (int i = 3; i < SetupManager.data.packItems.Count; i++)
        {
            buffStoneIndexes.Add(i);
        }
        // Removes random entries until upgradeStoneAmount remain. For example, with 9 stones (6
        // upgrade stones) and upgradeStoneAmount 4, two removals run.
        for (int i = 0; i < SetupManager.data.packItems.Count - 3 - SetupManager.data.packs[selectedPack].upgradeStoneAmount; i++)
        {
            buffStoneIndexes.RemoveAt(Random.Range(0, buffStoneIndexes.Count));
        }
        for (int i = 0; i < buffStoneIndexes.Count; i++)
        {
            stoneAmounts[buffStoneIndexes[i]] = SetupManager.data.packs[selectedPack].upgradeStoneStackAmount;
        }

        // Each granted stone shows its amount in slot i+1 and is credited through Gain.
        for (int i = 0; i < stoneAmounts.Length; i++)
        {
            if (stoneAmounts[i] > 0)
            {
                packItems[i + 1].gameObject.SetActive(true);

                packItems[i + 1].amount.text = stoneAmounts[i].ToString();

                packItems[i + 1].itemId = SetupManager.data.packItems[i].id;
                SetupManager.data.packItems[i].Gain(stoneAmounts[i]);
            }
        }
        #endregion 
        // The jade slot is shown on every opening.
        packItems[0].gameObject.SetActive(true);
        int jadeAmount;
        // With probability highJadeChance the jade roll is taken from [lowMinJade, highMaxJade),
        // otherwise from [1, lowMinJade). Integer Random.Range excludes its maximum, so lowMinJade
        // 10 gives 1 to 9 on the low path.
        if (Random.Range(0f, 1f) < SetupManager.data.packs[selectedPack].highJadeChance)
        {
            jadeAmount = Random.Range(SetupManager.data.packs[selectedPack].lowMinJade, SetupManager.data.packs[selectedPack].highMaxJade);
        }
        else
        {
            jadeAmount = Random.Range(1, SetupManager.data.packs[selectedPack].lowMinJade);
        }
        packItems[0].amount.text = jadeAmount.ToString();
        EconomyManager.GetInstance().GainJade(jadeAmount);

        #region cape code
        // A single roll against itemDropChance decides whether any cosmetic item can drop.
        float randomDrop = Random.Range(0f, 1f);

        List<SetupManager.Item> itemsToDrop = new List<SetupManager.Item>();

        if (randomDrop <= SetupManager.data.packs[selectedPack].itemDropChance)
        {
            // Candidates are locked tier-0 items in categories 3 to 5. Category 3 items longer
            // than the pack's capeLength are skipped, as are special category 4 items when the
            // pack lacks specialSkin. Category 5 has no extra filter.
            for (int j = 3; j < 6; j++)
            {
                for (int k = 0; k < SetupManager.data.itemCategories[j].tier[0].Count; k++)
                {
                    SetupManager.Item item = SetupManager.data.itemCategories[j].tier[0][k];

                    bool shouldAdd = true;

                    if (item.purchaseState == SetupManager.Item.PurchaseState.Locked)
                    {
                        if (item.categoryIndex == 3)
                        {
                            if (item.length > SetupManager.data.packs[selectedPack].capeLength)
                            {
                                shouldAdd = false;
                            }
                        }
                        else if (item.categoryIndex == 4)
                        {
                            if (item.isSpecial)
                            {
                                if (!SetupManager.data.packs[selectedPack].specialSkin)
                                {
                                    shouldAdd = false;
                                }
                            }
                        }

                        if (shouldAdd)
                        {
                            itemsToDrop.Add(item);
                        }
                    }
                }
            }
            // When no locked item qualifies, nothing drops even though the chance roll passed.
            if (itemsToDrop.Count > 0)
            {
                int itemIndexToDrop = Random.Range(0, itemsToDrop.Count);

                SetupManager.Item itemDropped = itemsToDrop[itemIndexToDrop];

                // Converts the item's category into the icon index that GotItem takes: 4 becomes
                // 0, 3 becomes 1, 5 becomes 2.
                int index = 0;

                if (itemDropped.categoryIndex == 4)
                {
                    index = 0;
                }
                else if (itemDropped.categoryIndex == 3)
                {
                    index = 1;
                }
                else if (itemDropped.categoryIndex == 5)
                {
                    index = 2;
                }

                packItems[12].gameObject.SetActive(true);
                packItems[12].GotItem(index, itemDropped.id);
                // Slot 12 is set up first, then the item is granted through its Buy method.
                itemDropped.Buy();
            }
        }
        #endregion
    }

    public void BuyPack(int index)
    {
        #region javascall
        AndroidJavaClass logClass = new AndroidJavaClass("com.eldario.infa.u2jgame");
        logClass.CallStatic("logi", "PacksPanel BuyPack sdfh5465");
        #endregion
        // Index 3 opens no popup and leaves selectedPack unchanged. The title text is translated,
        // but the descriptions for indexes 0 to 2 are fixed English strings.
        if(index != 3)
        {
            buyPackPopup.Open();

            buyPackPopup.title.text = Translator.TranslateText("buyFor") + " " + SetupManager.data.packs[index].price + " " + Translator.TranslateText("jades");
            if (index == 0)
            {
                buyPackPopup.description.text = "2 random buff stones x1\n3 random upgrade stones x1";
            }
            else if (index == 1)
            {
                buyPackPopup.description.text = "2 random buff stones x3\n4 random upgrade stones x5\n%25 chance to get basic cloaks/skins/victory poses";
            }
            else if (index == 2)
            {
                buyPackPopup.description.text = "All 3 buff stones x10\n6 random upgrade stones x20\n%100 chance to get basic+advanced cloaks/skins/victory poses";
            }
            // Stored so that PackBought charges the pack the player confirmed.
            selectedPack = index;
        }

    }

    public void PackBought()
    {
        #region javascall
        AndroidJavaClass logClass = new AndroidJavaClass("com.eldario.infa.u2jgame");
        logClass.CallStatic("logi", "PacksPanel PackBought dhgft34");
        #endregion
        // On success the price is taken in jade and one pack is added to the count. On failure
        // showPosAds is called with the "shopgem" key.
        if (EconomyManager.GetInstance().TryBuyWithJade(SetupManager.data.packs[selectedPack].price))
        {
            SetupManager.data.packs[selectedPack].Gain(1);        
        }
        else
        {
            #region javascall
            AndroidJavaClass javaClass = new AndroidJavaClass("com.eldario.infa.u2jgame");
            javaClass.CallStatic("showPosAds", "shopgem", "PacksPanel PackBought shopgem  jade  dfs3254345");
            #endregion
        }
    }

    public void Update()
    {
        // Refreshed every frame so that Gain or Open calls made elsewhere show up at once.
        for (int i = 0; i < smallPackItems.Length; i++)
        {
            smallPackItems[i].amount.text = SetupManager.data.packItems[i].amount.ToString();
        }

        for (int i = 0; i < packButtons.Length; i++)
        {
            packButtons[i].amountText.text = SetupManager.data.packs[i].amount.ToString();
        }

        if (packOpened)
        {
            // At time scale 1 the fade takes about one second.
            if (packItemsCanvas.alpha != 1)
            {
                packItemsCanvas.alpha += Time.deltaTime;
            }
        }
    }

    public void ShopClicked()
    {
        #region javascall
        AndroidJavaClass logClass = new AndroidJavaClass("com.eldario.infa.u2jgame");
        // Only logs and calls showPosAds; this panel's state does not change.
        logClass.CallStatic("logi", "PacksPanel ShopClicked dfgsda");
        AndroidJavaClass javaClass = new AndroidJavaClass("com.eldario.infa.u2jgame");
        javaClass.CallStatic("showPosAds", "shopgem", "PacksPanel ShopClicked shopgem  jade  dgdfg3453");
        #endregion
    }

    public void BackButtonPressed()
    {
        #region javascall
        AndroidJavaClass logClass = new AndroidJavaClass("com.eldario.infa.u2jgame");
        logClass.CallStatic("logi", "PacksPanel BackButtonPressed sdft34545675");
        #endregion
        // Passes 0, and SceneLoader adds one before choosing the build scene.
        SceneLoader.instance.LoadScene(0);
    }
}
