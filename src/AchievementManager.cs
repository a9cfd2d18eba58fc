/*
 * Keeps one persistent achievement popup: ShowAchievement fills its title and description, opens
 * it and sets closeTime to duration seconds ahead.
 */
using UnityEngine;

public class AchievementManager : MonoBehaviour {
	
	public static AchievementManager instance;
	
	public PopUp popup;
	
	public double closeTime;
	public double duration;
	
	
	void Awake()
	{
		if(instance == null)
		{
			instance = this;
			// The parent object is kept across scenes, so the popup under it survives scene loads
			// too.
			DontDestroyOnLoad(transform.parent.gameObject);
		}
		else
		{
			Destroy(transform.parent.gameObject);
		}
	}
	
	void Update()
	{
		// The popup closes itself once Time.time has passed closeTime.
		if(popup.isOpen)
		{
			if(closeTime < Time.time)
			{
				popup.Close();
			}
		}
	}
	
	public void ShowAchievement(string titleString, string descriptionString)
	{
		popup.title.text = titleString;
		popup.description.text = descriptionString;
		
		popup.Open();
		closeTime = Time.time + duration;
	}
}
