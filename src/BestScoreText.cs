/*
 * Shows a best score that eases toward its target each frame: the daily high score when
 * SetupManager.socialId is set, otherwise the temporary one.
 */
using UnityEngine;
using UnityEngine.UI;

public class BestScoreText : MonoBehaviour {
	
	private float score;
	public Text soulText;

	// Use this for initialization
	void Start () 
	{
		soulText = this.GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(SetupManager.socialId != null )
		{
			// The target is one above the score because the lerp only approaches its target;
			// truncated, it can then reach the score itself.
			score = Mathf.Lerp(score, SetupManager.dailyHighScore + 1,Time.deltaTime * 4);
		}
		else
		{
			score = Mathf.Lerp(score, SetupManager.tempHighScore + 1,Time.deltaTime * 4);
		}
		
		soulText.text = ToolManager.instance.SetNumberFormat((int)score);
	}
}
