using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One stat of the shown item; a tap opens its description.
/// </summary>
public class ItemStat : MonoBehaviour
{
    public string id;
    public Image icon;
    public Text value;
    public StatDescriptionPopup descriptionPopup;

    public void OnClick()
    {
        descriptionPopup.Open(id);
    }
}
