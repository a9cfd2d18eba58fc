/*
 * Reads the shipped GameData JSON, then overlays the player's saved progress from ObscuredPrefs
 * and keeps the result in static fields that the rest of the game reads. Load works out each
 * item's category index, tier and subCategory from where the item sits in the JSON, and builds the
 * lookup tables by id. After that, the Item, PackItem, Pack and Achievement methods save every
 * change at once under keys built from the ids. The game server's startup answer is merged in
 * later through OnPlayerData.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The game data shipped in Resources/GameData and the player's saved state. It sits in the first
/// scene and its Awake loads both, so they are ready before any Start runs.
/// </summary>
public class SetupManager : MonoBehaviour
{
    public static SetupManager instance;

    /// <summary>
    /// Filled only by Load; nothing in this class reads it before Load has run.
    /// </summary>
    public static GameData data;
    /// <summary>
    /// Keyed by item id across all categories; if two items share an id, the one loaded later
    /// replaces the earlier one.
    /// </summary>
    public static Dictionary<string, Item> items;
    public static Dictionary<string, Iaps> iapsById;

    public static string socialId;
    public static string playerName;
    public static string duelIp;
    /// <summary>
    /// Reset to 0 by every Load and never saved here.
    /// </summary>
    public static ObscuredInt lastScore;
    public static ObscuredInt rating;
    public static ObscuredInt mastery;
    public static int backgroundId;
    /// <summary>
    /// Reset to 0 by every Load and never saved here.
    /// </summary>
    public static int doubledSoulAmount;
    public static bool isRangeMarkersOn;
    public static bool isBloodRed;

    /// <summary>
    /// ChangeBackground cycles backgroundId through 0, 1 and 2.
    /// </summary>
    const int backgroundCount = 3;

    // Setting a best score saves it at once.
    public static ObscuredInt dailyHighScore
    {
        // Gives 0 while nothing has been saved under this key.
        get { return ObscuredPrefs.GetInt("dailyHighScore"); }
        set { ObscuredPrefs.SetInt("dailyHighScore", value); }
    }

    public static ObscuredInt tempHighScore
    {
        get { return ObscuredPrefs.GetInt("tempHighScore"); }
        set { ObscuredPrefs.SetInt("tempHighScore", value); }
    }

    void Awake()
    {
        // A second copy, for example from reloading the first scene, removes itself before Load,
        // so it cannot reset the statics that are already loaded.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        Load();
    }

    public static void Load()
    {
        // Resources.Load gives null when the asset is missing, so a missing GameData fails here
        // before anything else is set.
        data = JsonConvert.DeserializeObject<GameData>(Resources.Load<TextAsset>("GameData").text);
        items = new Dictionary<string, Item>();
        iapsById = new Dictionary<string, Iaps>();
        for (int c = 0; c < data.itemCategories.Count; c++)
        {
            ItemCategory category = data.itemCategories[c];
            category.numberOfTiers = category.tier.Count;
            // The first dimension is sized from tier 0, so tier 0 must exist and no later tier may
            // list more items than it.
            category.categoryTierLocks = new bool[category.tier[0].Count, category.numberOfTiers];
            for (int t = 0; t < category.numberOfTiers; t++)
            {
                // The index within a tier is the subCategory, so every tier lists them in one order.
                for (int s = 0; s < category.tier[t].Count; s++)
                {
                    Item item = category.tier[t][s];
                    item.categoryIndex = c;
                    item.tier = t;
                    item.subCategory = s;
                    // An item that was never upgraded starts at level 1.
                    item.level = ObscuredPrefs.GetInt(item.id + "Level", 1);
                    // When no state is saved, the category's default item counts as Bought (1) and
                    // every other item counts as Locked (0).
                    item.purchaseState = (Item.PurchaseState)ObscuredPrefs.GetInt(item.id + "State", item.id == category.defaultItemId ? 1 : 0);
                    // A saved 1 means locked; with nothing saved, tier 0 is open and higher tiers
                    // are locked. For subCategory 2 and tier 1 the key is the category id followed
                    // by "Lock2_1".
                    category.categoryTierLocks[s, t] = ObscuredPrefs.GetInt(category.id + "Lock" + s + "_" + t, t > 0 ? 1 : 0) == 1;
                    items[item.id] = item;
                }
            }
            // Falls back to defaultItemId until Equip saves another id.
            category.equippedItemId = ObscuredPrefs.GetString(category.id + "Equipped", category.defaultItemId);
        }
        foreach (PackItem packItem in data.packItems)
        {
            // Counts that were never saved start at 0.
            packItem.amount = ObscuredPrefs.GetInt(packItem.id + "Amount");
        }
        foreach (Pack pack in data.packs)
        {
            pack.amount = ObscuredPrefs.GetInt(pack.id + "Amount");
        }
        // Only the first achievement category has its completion restored; achievements in any
        // other category keep the value from the JSON.
        foreach (Achievement achievement in data.achievementCategories[0].achievements)
        {
            achievement.completed = ObscuredPrefs.GetInt(achievement.id + "Completed") == 1;
        }
        foreach (Iaps iap in data.iaps)
        {
            iapsById[iap.id] = iap;
        }

        string savedId = ObscuredPrefs.GetString("socialId");
        // An empty saved id stands for "not signed in yet" and becomes null; requests then send an
        // empty id.
        socialId = savedId == "" ? null : savedId;
        playerName = ObscuredPrefs.GetString("name");
        // Uses the saved address first, then the DUEL_IP environment variable, then localhost.
        // OnPlayerData overwrites it with the server's value.
        duelIp = ObscuredPrefs.GetString("duelIp", System.Environment.GetEnvironmentVariable("DUEL_IP") ?? "localhost");
        // New players start at rating 1000 and mastery 1.
        rating = ObscuredPrefs.GetInt("rating", 1000);
        mastery = ObscuredPrefs.GetInt("mastery", 1);
        lastScore = 0;
        doubledSoulAmount = 0;
        backgroundId = ObscuredPrefs.GetInt("backgroundId");
        isRangeMarkersOn = ObscuredPrefs.GetInt("rangeMarkers", 1) == 1;
        isBloodRed = ObscuredPrefs.GetInt("blood", 1) == 1;
        // Runs last, after every player value above has been set.
        EconomyManager.Load();
    }

    public static void ToggleRangeMarkers()
    {
        isRangeMarkersOn = !isRangeMarkersOn;
        ObscuredPrefs.SetInt("rangeMarkers", isRangeMarkersOn ? 1 : 0);
    }

    public static void ToggleBlood()
    {
        isBloodRed = !isBloodRed;
        ObscuredPrefs.SetInt("blood", isBloodRed ? 1 : 0);
    }

    public static void ChangeBackground()
    {
        // For example, 2 becomes (2 + 1) % 3 = 0, so the cycle starts over.
        backgroundId = (backgroundId + 1) % backgroundCount;
        ObscuredPrefs.SetInt("backgroundId", backgroundId);
    }

    public static void UpdateSocialId(string id)
    {
        socialId = id;
        // Saved at once, so the next Load does not turn socialId back to null.
        ObscuredPrefs.SetString("socialId", id);
        // Without a duel name the server keeps the sign-in name; OnPlayerData brings it back later.
        if (string.IsNullOrEmpty(playerName))
        {
            // Takes the name from Unity's Social API for the local user.
            playerName = Social.localUser.userName;
        }
    }

    /// <summary>
    /// Takes the game server's startup data. A server that doesn't know the player answers rating 0
    /// and no name; the local values stay then.
    /// </summary>
    public static void OnPlayerData(string json)
    {
        JObject playerData = JObject.Parse(json);
        // The server's value replaces the local one even when it is lower; the setter saves it.
        dailyHighScore = (int)playerData["dailyHighScore"];
        if ((int)playerData["rating"] > 0)
        {
            rating = (int)playerData["rating"];
            // The server's rating, when it knows the player, replaces the local one and is saved.
            SaveRating();
        }
        duelIp = (string)playerData["duelIp"];
        ObscuredPrefs.SetString("duelIp", duelIp);
        // A local name always wins; the server's name only fills an empty one.
        if (string.IsNullOrEmpty(playerName))
        {
            playerName = (string)playerData["playerName"];
        }
    }

    public static void SaveRating()
    {
        ObscuredPrefs.SetInt("rating", rating);
    }

    /// <summary>
    /// The score multiplier grows to the most waves survived in one game.
    /// </summary>
    public static void UpdateMastery(int waves)
    {
        // Keeps the highest value seen: with mastery at 12, a 15-wave game saves 15, while a
        // 10-wave game changes nothing.
        if (waves > mastery)
        {
            mastery = waves;
            ObscuredPrefs.SetInt("mastery", mastery);
        }
    }

    public static int GetLinearWeaponTierSoulPrice(int tier)
    {
        // Tier 0 costs 5000 and tier 2 costs 5000 + 40000 = 45000.
        return 5000 + 20000 * tier;
    }

    public static int GetLinearWeaponUpgradeSoulPrice(int tier, int level)
    {
        // Grows with both values: tier 1 at level 3 costs 2000 × 2 × 3 = 12000.
        return 2000 * (tier + 1) * level;
    }

    public class GameData
    {
        public List<ItemCategory> itemCategories;
        public List<Pack> packs;
        public List<PackItem> packItems;
        public List<AchievementCategory> achievementCategories;
        public List<Iaps> iaps;
    }

    public class ItemCategory
    {
        public string id;
        public string defaultItemId;
        public List<string> stats;
        public List<string> subCategories;
        public List<List<Item>> tier;
        public int numberOfTiers;
        // [subCategory, tier]: true while that tier is locked for that subCategory.
        public bool[,] categoryTierLocks;
        public ObscuredString equippedItemId;

        /// <summary>
        /// Reads the static items table, so the equipped id must belong to a loaded item.
        /// </summary>
        public Item equippedItem
        {
            get { return items[equippedItemId]; }
        }
    }

    public class Item
    {
        public enum PurchaseState { Locked = 0, Bought = 1 }

        public string id;
        public ObscuredInt level;
        /// <summary>
        /// When the JSON leaves this out, it stays 1, and Upgrade never raises the level.
        /// </summary>
        public int maxLevel = 1;
        public int tier;
        public int subCategory;
        /// <summary>
        /// Set by Load from the item's position, so Category and GetLockedTier depend on Load
        /// having run.
        /// </summary>
        public int categoryIndex;
        public PurchaseState purchaseState;
        public int jadePrice;
        public int coinPrice;
        public List<string> wieldSlots;
        public List<int> stats;
        public int length;
        public bool isSpecial;

        ItemCategory Category
        {
            get { return data.itemCategories[categoryIndex]; }
        }

        /// <summary>
        /// A stat grows with the level: the shipped value times the level.
        /// </summary>
        public int GetStat(int index)
        {
            // For example, a shipped stat of 4 at level 3 gives 12.
            return stats[index] * level;
        }

        public void Buy()
        {
            purchaseState = PurchaseState.Bought;
            ObscuredPrefs.SetInt(id + "State", (int)purchaseState);
        }

        public void Equip()
        {
            Category.equippedItemId = id;
            // The saved key is the category id followed by "Equipped", which Load reads back.
            ObscuredPrefs.SetString(Category.id + "Equipped", id);
        }

        public void Upgrade()
        {
            // At maxLevel the call neither changes nor saves anything.
            if (level < maxLevel)
            {
                level++;
                ObscuredPrefs.SetInt(id + "Level", level);
            }
        }

        /// <summary>
        /// The lowest tier still locked for this item's subCategory; the top tier once all are open.
        /// </summary>
        public int GetLockedTier()
        {
            // Reads the subCategory's row of locks: [false, true, true] gives 1. An all-false row
            // falls through to numberOfTiers - 1.
            for (int t = 0; t < Category.numberOfTiers; t++)
            {
                if (Category.categoryTierLocks[subCategory, t])
                {
                    return t;
                }
            }
            return Category.numberOfTiers - 1;
        }

        public void UnlockTier()
        {
            // Once every tier is open, this picks the top tier, so calling it again only saves
            // that tier as open once more.
            int lockedTier = GetLockedTier();
            Category.categoryTierLocks[subCategory, lockedTier] = false;
            ObscuredPrefs.SetInt(Category.id + "Lock" + subCategory + "_" + lockedTier, 0);
        }

        public string getSubCategory()
        {
            // The subCategories entry is used as a translation key.
            return Translator.TranslateText(Category.subCategories[subCategory]);
        }
    }

    /// <summary>
    /// A stone or other pack item the player holds a count of.
    /// </summary>
    public class PackItem
    {
        public string id;
        public ObscuredInt amount;

        public void Gain(int count)
        {
            // Use passes a negative count here, and no lower limit is applied to the amount.
            amount += count;
            ObscuredPrefs.SetInt(id + "Amount", amount);
        }

        public void Use(int count)
        {
            Gain(-count);
        }
    }

    public class Pack : PackItem
    {
        public int price;
        public int buffStoneAmount;
        public int buffStoneStackAmount;
        public int upgradeStoneAmount;
        public int upgradeStoneStackAmount;
        public float highJadeChance;
        public int lowMinJade;
        public int highMaxJade;
        public float itemDropChance;
        public int capeLength;
        public bool specialSkin;

        /// <summary>
        /// Takes one pack from the player's stock; false when there is none.
        /// </summary>
        public bool Open()
        {
            // With none held, nothing is taken or saved.
            if (amount <= 0)
            {
                return false;
            }
            Use(1);
            return true;
        }
    }

    public class AchievementCategory
    {
        public string id;
        public List<Achievement> achievements;
    }

    public class Achievement
    {
        public string id;
        public int amount;
        public bool completed;

        /// <summary>
        /// The first completion is saved and shown by AchievementManager; later ones do nothing.
        /// </summary>
        public void Complete()
        {
            if (completed)
            {
                return;
            }
            completed = true;
            ObscuredPrefs.SetInt(id + "Completed", 1);
            // Saves before showing, and looks up the texts under the id followed by "Name" and
            // "Description".
            AchievementManager.instance.ShowAchievement(Translator.TranslateText(id + "Name"), Translator.TranslateText(id + "Description"));
        }
    }

    public class Iaps
    {
        /// <summary>
        /// Load uses this as the key in iapsById, where a repeated id keeps only the last entry.
        /// </summary>
        public string id;
        public bool isActive;
        public int jadeAmount;
        public int discountAmount;
    }
}
