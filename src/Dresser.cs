/*
 * Dresses a Spine skeleton from SetupManager's item data. Categories 0 to 2 go into named
 * attachment slots recorded in worn, 3 sets the "cape" attachment, 4 sets the skin, and any higher
 * category plays a looping animation on track 0. Each category's slot list gathers the wield slots
 * of every item in every tier. Show is the only method that writes a slot attachment: it hides
 * weapon or hat slots while their visibility flag is off but leaves worn untouched, so turning the
 * flag back on restores the item.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Dresses a Spine character: items in their wield slots, the cloak, the skin and a victory pose.
/// </summary>
public class Dresser : MonoBehaviour
{
    public SkeletonAnimation skeletonAnimation;

    readonly Dictionary<string, string> worn = new Dictionary<string, string>();
    bool weaponVisible = true;
    bool hatVisible = true;

    /// <summary>
    /// Dresses the equipped items of every category but the victory pose.
    /// </summary>
    public void DressAll()
    {
        for (int i = 0; i < 5; i++)
        {
            // Runs through Dress, so categories 0 to 2 first empty every slot their category can
            // use before filling the new item's slots.
            Dress(SetupManager.data.itemCategories[i].equippedItem);
        }
    }

    public void UndressAll()
    {
        UndressWeapon();
        UndressHat();
        UndressBracelet();
        ToggleCloak(false, null);
        ToggleSkin(false, null);
    }

    public void DressItem(string slot, string itemId)
    {
        // Replaces whatever item was recorded for the slot.
        worn[slot] = itemId;
        Show(slot);
    }

    public void UndressWeapon()
    {
        Undress(0);
    }

    public void UndressHat()
    {
        Undress(1);
    }

    public void UndressBracelet()
    {
        Undress(2);
    }

    public void SetWeaponVisible(bool visible)
    {
        weaponVisible = visible;
        ShowSlotsOf(0);
    }

    public void SetHatVisible(bool visible)
    {
        hatVisible = visible;
        ShowSlotsOf(1);
    }

    public void ToggleCloak(bool on, SetupManager.Item item)
    {
        skeletonAnimation.skeleton.SetAttachment("cape", on ? item.id : null);
    }

    public void ToggleSkin(bool on, SetupManager.Item item)
    {
        skeletonAnimation.skeleton.SetSkin(on ? item.id : "default");
    }

    /// <summary>
    /// outfit is a JSON array of item ids, as the game server keeps a player's equipped items.
    /// </summary>
    public void DressWithJSON(string outfit)
    {
        UndressAll();
        foreach (string itemId in JsonConvert.DeserializeObject<List<string>>(outfit))
        {
            SetupManager.Item item;
            // Ids that SetupManager.items doesn't hold are skipped without error.
            if (SetupManager.items.TryGetValue(itemId, out item))
            {
                Dress(item);
            }
        }
    }

    void Dress(SetupManager.Item item)
    {
        if (item.categoryIndex < 3)
        {
            // Emptying the whole category first clears slots the previous item used that the new
            // one doesn't.
            Undress(item.categoryIndex);
            foreach (string slot in item.wieldSlots)
            {
                DressItem(slot, item.id);
            }
        }
        else if (item.categoryIndex == 3)
        {
            ToggleCloak(true, item);
        }
        else if (item.categoryIndex == 4)
        {
            ToggleSkin(true, item);
        }
        else
        {
            skeletonAnimation.state.SetAnimation(0, item.id, true);
        }
    }

    // Empties every slot that an item of the category can use.
    void Undress(int categoryIndex)
    {
        foreach (string slot in Slots(categoryIndex))
        {
            worn.Remove(slot);
            Show(slot);
        }
    }

    void ShowSlotsOf(int categoryIndex)
    {
        foreach (string slot in Slots(categoryIndex))
        {
            Show(slot);
        }
    }

    void Show(string slot)
    {
        string itemId;
        worn.TryGetValue(slot, out itemId);
        // With weaponVisible false, a category 0 slot gets a null attachment even though worn
        // still holds its item id.
        bool hidden = (!weaponVisible && Slots(0).Contains(slot)) || (!hatVisible && Slots(1).Contains(slot));
        skeletonAnimation.skeleton.SetAttachment(slot, hidden ? null : itemId);
    }

    static List<string> Slots(int categoryIndex)
    {
        // Recomputed on every call; duplicate slot names across items count once.
        return SetupManager.data.itemCategories[categoryIndex].tier.SelectMany(t => t).SelectMany(i => i.wieldSlots).Distinct().ToList();
    }
}
