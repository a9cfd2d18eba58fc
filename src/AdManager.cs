/*
 * Counts game overs and shows the normal video ad on every fifth one. It also plays rewarded
 * videos, and a finished rewarded video grants SetupManager.doubledSoulAmount souls once.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour {

	public static AdManager instance;
	
	static int gameOverCount;
	
    void Awake()
	{
		// On the first run the count starts at 2, so the first normal ad comes after three game
		// overs instead of five.
		if(PlayerPrefs.GetInt("FirstAdShown",0) == 0)
		{
			PlayerPrefs.SetInt("FirstAdShown", 1);
			gameOverCount = 2;
		}
		
		if(instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		} 
		else
		{
			Destroy(gameObject);
		}
	}
	
	public void Gameover()
	{
		gameOverCount ++;
		// gameOverCount is static, so the count carries over between games.
		if(gameOverCount >= 5)
		{
			gameOverCount = 0;
			ShowNormalVideo();
		}
	}
	
	public bool IsAdAvailable()
	{
		return Advertisement.IsReady();
	}
	
	public void ShowRewardedVideo() 
	{
		ShowOptions options = new ShowOptions();
        options.resultCallback = HandleRewardedShowResult;
        
        Advertisement.Show(options);
	}
	
	public void ShowNormalVideo() 
	{
		Advertisement.Show("normal");
        
	}
	
	private void HandleRewardedShowResult (ShowResult result) 
	{
		if(result == ShowResult.Finished)
		{	
			if(SetupManager.doubledSoulAmount > 0)
			{	
				EconomyManager.GetInstance().GainSoul(SetupManager.doubledSoulAmount);
				EconomyManager.GetInstance().SaveSouls();
				GotRewardPopup.instance.SetReward(true, 102,SetupManager.doubledSoulAmount);
				GotRewardPopup.instance.Open();
				
				if(SurvivalManager.instance != null)
				{
					SurvivalManager.instance.soulsGained += SetupManager.doubledSoulAmount;
				}
				
				SetupManager.doubledSoulAmount = 0;
				
				// After a rewarded video pays out, the count drops back to at most 2, which pushes
				// back the next normal ad.
				if(gameOverCount > 2)
				{
					gameOverCount = 2;
				}
			}
		}
		
		// The amount is cleared whatever the result, so a later rewarded video can't pay it out
		// again.
		SetupManager.doubledSoulAmount = 0;
	} 
}
