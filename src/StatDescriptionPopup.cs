/*
 * Popup that shows a stat's translated name and description, looked up with statId plus "Name" and
 * "Description". For shock, slowTime and block it hides the character's hat and weapon and loops a
 * matching animation on track 0; other ids leave the character unchanged. Close always shows the
 * hat and weapon again and switches to GeneralIdle before the base close.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class StatDescriptionPopup : PopUp
{
    private string statId;

    public Dresser dresser;
    public SkeletonAnimation anim;

    public void Open(string statId)
    {
        #region customAnimations
        if (statId == "shock")
        {
            dresser.SetHatVisible(false);
            dresser.SetWeaponVisible(false);
            // Clearing every track first makes sure only the looped stat animation plays.
            anim.state.ClearTracks();
            anim.state.SetAnimation(0, "LightningGod", true);
        }
        else if (statId == "slowTime")
        {
            dresser.SetHatVisible(false);
            dresser.SetWeaponVisible(false);
            anim.state.ClearTracks();
            anim.state.SetAnimation(0, "StopTime", true);
        }
        else if (statId == "block")
        {
            dresser.SetHatVisible(false);
            dresser.SetWeaponVisible(false);
            anim.state.ClearTracks();
            anim.state.SetAnimation(0, "Block", true);
        }
        #endregion

        this.statId = statId;

        base.Open();

        title.text = Translator.TranslateText(statId + "Name");
        description.text = Translator.TranslateText(statId + "Description");
    }

    public override void Close()
    {
        dresser.SetHatVisible(true);
        dresser.SetWeaponVisible(true);
        anim.state.SetAnimation(0, "GeneralIdle", true);
        base.Close();
    }
}
