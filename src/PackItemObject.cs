/*
 * Shows one pack reward. GotItem stores the item id and activates only the icon at the given type
 * index, and OnClick opens the item popup titled with the translated text for that id plus "Name"
 * and described with the id plus "Description".
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class PackItemObject : MonoBehaviour
{
	public Text amount;

	public GameObject[] itemIcons;

    public bool isItem = false;

    public string itemId;

    public PopUp itemPopup;

    public Image image;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void OnClick()
	{
        // Clicks do nothing until GotItem supplies an id, or while the object is inactive in the
        // hierarchy.
        if (itemId != null && itemId != String.Empty && base.gameObject.activeInHierarchy)
        {
            itemPopup.Open();
            itemPopup.title.text = Translator.TranslateText(itemId + "Name");
            itemPopup.description.text = Translator.TranslateText(itemId + "Description");
        }
	}

	public void GotItem(int type, string itemId)
	{
        this.itemId = itemId;
        // A type outside the icon range leaves every icon hidden.
        for (int i = 0; i < itemIcons.Length; i++)
        {
            if (i == type)
            {
                itemIcons[i].SetActive(true);
            }
            else
            {
                itemIcons[i].SetActive(false);
            }
        }
	}
}
