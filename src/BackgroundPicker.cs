/*
 * Shows the background chosen by SetupManager.backgroundId: on the camera it turns on only that
 * entry of bgObjects, and elsewhere it sets the image sprite. Refresh reapplies the sprite after
 * the id changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundPicker : MonoBehaviour {

	public bool isCamera;
    public GameObject[] bgObjects;
    public Sprite[] bgSprites;

    public Image image;
	
	// Use this for initialization
	public void Start () 
	{
		if(isCamera)
		{
			for(int i=0;i<bgObjects.Length;i++)
			{
				bgObjects[i].SetActive(false);
			}
			bgObjects[SetupManager.backgroundId].SetActive(true);
		}
		else
		{
			image.sprite = bgSprites[SetupManager.backgroundId];
		}
	}
	
	public void Refresh()
	{
		image.sprite = bgSprites[SetupManager.backgroundId];
	}
}
