/*
 * Copies SetupManager.mastery and rating into two texts each frame, and rewrites a text only when
 * its truncated integer value has changed.
 */
using UnityEngine;
using UnityEngine.UI;

public class Badge : MonoBehaviour {
	
	public Image badgeImage;
	public Image bannerImage;
	
	public Text multiplierText;
	public Text ratingText;
	
	public float rating;
	
	public float oldMastery;
	public float oldRating;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		rating = (int)SetupManager.rating;
		
		// The comparison uses the truncated value, so a change smaller than a whole number doesn't
		// rewrite the text.
		if(oldMastery != (int)SetupManager.mastery)
		{
			multiplierText.text = SetupManager.mastery.ToString();
			oldMastery = (int)SetupManager.mastery;
		}
		
		if(oldRating != rating)
		{
			ratingText.text = ((int)rating).ToString();
			oldRating = rating;
		}
	}
}
