using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tab that switches the items panel to category id.
/// </summary>
public class CategoryButton : MonoBehaviour {
	
	public ItemsPanel itemsPanel;
	public int id;

	public Image icon;
	public Image bg;
	
	public Sprite normalBg;
	public Sprite activatedBg;
	
	public Sprite normalIcon;
	public Sprite activatedIcon;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	public void ButtonPressed()
	{
		itemsPanel.ChangeCategory(id);
	}
}
