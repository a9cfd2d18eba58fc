/*
 * Closing saves the typed name, or the translated nameless default when the field is empty, to
 * SetupManager and to ObscuredPrefs under "name", then opens the duel popup.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class NameSetPopup : PopUp
{
	public Text nameText;

	public PopUp duelPopup;

	private void Start()
	{
    }

	public override void Close()
	{
		string playerName = Translator.TranslateText("namelessWarrior");
        if (this.nameText.text != string.Empty)
        {
            playerName = this.nameText.text;
        }
		SetupManager.playerName = playerName;
        ObscuredPrefs.SetString("name", playerName);
		base.Close();
		this.duelPopup.Open();
	}
}
