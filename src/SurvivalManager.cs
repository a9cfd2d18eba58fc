/*
 * Runs a survival game. Start sets up the HUD, shows the buff bar for any stones the player owns,
 * and registers through ObserverCenter for enemy-killed and player-killed messages. Each kill adds
 * souls and score, scaled by the equipped weapon's stat, any stones used and the wave count. The
 * player's death leads to GameOver, which saves souls and records mastery, score and high score,
 * then shows the game-over popup two seconds later. Input and NPCs stay stopped until CloseBuffBar
 * fires and InputOn resumes them.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class SurvivalManager : MonoBehaviour
{

	/// <summary>
	/// The on-screen soul count, which catches up to soulsGained frame by frame in Update.
	/// </summary>
	public int soulsGainedVisual;
	/// <summary>
	/// ObscuredInt keeps these values obscured in memory; the code converts them with (int) to read
	/// them.
	/// </summary>
	public ObscuredInt soulsGained;
	public ObscuredInt score;
	public ObscuredInt enemyKilled;
	
	public UnityEngine.UI.Text soulsGainedText;
	public UnityEngine.UI.Text scoreText;
	
	public PopUp gameOverPopUp;
	public PopUp hudPopUp;
	public SettingsMenu settingsPop;
	public PopUp soulStonePop;
	public PopUp progressStonePop;
	public PopUp scoreStonePop;
	
	public bool scoreStoneUsed;
	public bool soulStoneUsed;
	
	public static SurvivalManager instance;
	
	void Awake()
	{
		// Entering survival removes any DuelManager left over from an earlier scene.
		if (DuelManager.instance != null)
		{
			Destroy(DuelManager.instance.gameObject);
		}
		
		instance = this;
	}

	public PopUp buffBar;
	public GameObject[] buffs;
	public GameObject loadingObject;

	void Start () {
		


		new AndroidJavaClass("com.yyxx.infa.u2jgame").CallStatic("logi","SurvivalManager Start dfh567567");
		Debug.Log("yyxx  UnityLog SurvivalManager Start fdg11111111111df ");

		// Walks the whole child hierarchy and only logs each object's name; it changes nothing.
		DeepFindChild(transform);
		
		NpcManager.instance.isSurvival = true;
		
		// The buff bar stays for 3.5 seconds if the player owns pack item 4, 1 or 0, and for 1
		// second otherwise. The same three indices drive buffs 0, 1 and 2 below and stones 0, 1
		// and 2 in StoneUsed.
		if(SetupManager.data.packItems[4].amount > 0 || SetupManager.data.packItems[1].amount > 0 ||SetupManager.data.packItems[0].amount > 0)
		{
			Invoke("CloseBuffBar",3.5f);
		}
		else
		{
			Invoke("CloseBuffBar",1f);
		}
		
		
		
		// Input stays off until InputOn runs after the buff bar closes.
		InputManager.instance.gameObject.SetActive(false);
		soulStoneUsed = scoreStoneUsed = false;
		hudPopUp.Open();
		
		soulsGainedText.text = "0";
		scoreText.text = "0";
		
		// The handlers are linked by their method names as strings, so renaming
		// OnEnemyKilledReceived or OnPlayerKilledReceived breaks the link.
		ObserverCenter.GetInstance().AddObserver("OnEnemyKilled", "OnEnemyKilledReceived", this.gameObject);
		ObserverCenter.GetInstance().AddObserver("OnPlayerKilled", "OnPlayerKilledReceived", this.gameObject);
		
		if(SetupManager.data.packItems[4].amount > 0 || SetupManager.data.packItems[1].amount > 0 ||SetupManager.data.packItems[0].amount > 0)
		{
			buffBar.Open();
			
			if(SetupManager.data.packItems[4].amount > 0)
			{
				buffs[0].SetActive(true);
			}
			else
			{
				buffs[0].SetActive(false);
			}
			if(SetupManager.data.packItems[1].amount > 0)
			{
				buffs[1].SetActive(true);
			}
			else
			{
				buffs[1].SetActive(false);
			}
			if(SetupManager.data.packItems[0].amount > 0)
			{
				buffs[2].SetActive(true);
			}
			else
			{
				buffs[2].SetActive(false);
			}
			
		}
	}
	
	void CloseBuffBar()
	{
		
		// Input and NPCs resume 0.05 seconds after the bar closes.
		Invoke("InputOn",0.05f);
		
		// Both ability cooldowns restart now, so neither ability is ready at the start and the
		// CooldownTimer bars begin empty.
		CharacterController.player.slowTimeProcTime = CharacterController.player.slowTimeCooldown + Time.time;
		CharacterController.player.lightningProcTime = CharacterController.player.lightningCooldown + Time.time;
		// StoneUsed may already have closed the bar before this Invoke fires.
		if(buffBar.isOpen)
		{
			buffBar.Close();
		}
	}
	
	void InputOn()
	{
		NpcManager.instance.Continue();
		InputManager.instance.gameObject.SetActive(true);
	}
	
	void Update()
	{
		if(Input.GetMouseButtonDown(0)) 
		{
			// A tap beyond width/1.3 and height/1.3, the top-right corner, opens settings;
			// GameOver disables settingsPop to stop this.
			if(Input.mousePosition.x > Screen.width/1.3 && Input.mousePosition.y > Screen.height/1.3 && settingsPop.enabled)
			{
				settingsPop.Open();
			}
		}
		// Both texts refresh only while the shown souls lag behind the real count. Ceil moves the
		// count up by at least 1 each frame: going from 10 toward 20 with t = 0.05, the lerp gives
		// 10.5, which becomes 11.
		if(soulsGainedVisual != (int)soulsGained)
		{
			soulsGainedVisual = (int)Mathf.Ceil(Mathf.Lerp(soulsGainedVisual, (int)soulsGained , Time.deltaTime * 3));
			soulsGainedText.text = ToolManager.instance.SetNumberFormat(soulsGainedVisual);
			scoreText.text = ToolManager.instance.SetNumberFormat((int)score);
		}
	}
	
	public void StoneUsed(int no)
	{
		// 0 is the progress stone and 1 the score stone; any other number is the soul stone. Each
		// one uses up one of its pack item.
		if(no == 0)
		{
			SetupManager.data.packItems[4].Use(1);
			NpcManager.instance.UseProgressStone();
			ShowProgressStone();
		}
		else if(no == 1)
		{
			SetupManager.data.packItems[1].Use(1);
			scoreStoneUsed = true;
			ShowScoreStone();
		}
		else
		{
			SetupManager.data.packItems[0].Use(1);
			soulStoneUsed = true;
			ShowSoulStone();
		}
		
		buffBar.Close();
	}
	
	void OnEnemyKilledReceived(EnemyKillInfo enemyKillInfo)
	{
		// The equipped weapon's stat 1 multiplies the soul value of the enemy.
		int gainedSoul = SetupManager.items[(string)SetupManager.data.itemCategories[0].equippedItemId].GetStat(1);
		
		gainedSoul = enemyKillInfo.soul * gainedSoul;
		
		if(soulStoneUsed)
		{
			gainedSoul *= 2;
		}
		
		// The wave bonus is numberOfWaves/200, capped at 0.5. For example, a kill worth 3 souls
		// with stat 2 and a soul stone gives 12; at 40 waves that becomes 12 × 1.2 = 14.4, stored
		// as 14.
		float waveSoulMultiplier = NpcManager.instance.numberOfWaves / 200f;
		if(waveSoulMultiplier > 0.5f)
		{
			waveSoulMultiplier = 0.5f;
		}
		waveSoulMultiplier += 1f;
		gainedSoul = (int)(gainedSoul * waveSoulMultiplier);
		
		// soulsGained adds what EconomyManager.GainSoul returns, not gainedSoul directly.
		soulsGained += EconomyManager.GetInstance().GainSoul(gainedSoul);
		
		if(scoreStoneUsed)
		{
			// The score stone raises the score multiplier from 8 to 10.
			score += (int)(enemyKillInfo.score * 10f);
		}
		else
		{
			score += (int)(enemyKillInfo.score * 8f);
		}
		
		++enemyKilled;
	}
	
	public void CheckScoreAchievements()
	{
		// Runs from the last achievement backward and completes only the highest-indexed one whose
		// amount is below the score.
		for (int i = SetupManager.data.achievementCategories[0].achievements.Count-1; i >= 0; i--) 
        {
			
			if(SetupManager.data.achievementCategories[0].achievements[i].amount < score)
			{
				SetupManager.data.achievementCategories[0].achievements[i].Complete();
				break;
			}
		}
	}
	
	public void OnPlayerKilledReceived(int playerId)
	{
		GameOver();
	}
	
	public void GameOver()
	{
		new AndroidJavaClass("com.yyxx.infa.u2jgame").CallStatic("logi","SurvivalManager GameOver df7821278");
		// Disabling settingsPop stops the top-right tap from opening settings after death.
		settingsPop.enabled = false;
		
		NpcManager.instance.speed = 0;
		EconomyManager.GetInstance().SaveSouls();
		// The game-over screen appears 2 seconds later; everything below runs right away.
		Invoke("GameOverScreen", 2f);
		
		SetupManager.UpdateMastery(NpcManager.instance.numberOfWaves);
		SetupManager.lastScore = score;
		// A rewarded video on the game-over screen doubles the souls of this game.
		SetupManager.doubledSoulAmount = soulsGained;
		
		// With a socialId set, the score goes to the server and to the daily high score; otherwise
		// only the temporary high score is updated.
		if(SetupManager.socialId != null )
		{
			HttpManager.instance.SendNewScore((int)score);
			if(score > SetupManager.dailyHighScore)
			{
				SetupManager.dailyHighScore = score;
			}
		}
		else
		{
			if(score > SetupManager.tempHighScore)
			{
				SetupManager.tempHighScore = score;
			}
		}
	}
	
	public void GameOverScreen()
	{
		new AndroidJavaClass("com.yyxx.infa.u2jgame").CallStatic("logi","SurvivalManager GameOverScreen df456456");
		// This counts the game over toward AdManager's normal ad.
		AdManager.instance.Gameover();
		CheckScoreAchievements();
		
		hudPopUp.Close();
		gameOverPopUp.Open();
	}
	
	public void ItemsClicked()
	{
		new AndroidJavaClass("com.yyxx.infa.u2jgame").CallStatic("logi","SurvivalManager ItemsClicked df54756745");
		new AndroidJavaClass("com.yyxx.infa.u2jgame").CallStatic("showPosAds",new object[]{"gameplayover","SurvivalManager ItemsClicked gameplayover dfst343"});
		// Each scene button hides TNCPManager before loading its scene index.
		TNCPManager.Hide();
		SceneLoader.instance.LoadScene(1);
	}
	public void PacksClicked()
	{
		new AndroidJavaClass("com.yyxx.infa.u2jgame").CallStatic("logi","SurvivalManager PacksClicked sdfsadf");
		TNCPManager.Hide();
		SceneLoader.instance.LoadScene(4);
	}
	
	public void BackToMainMenu()
	{
		new AndroidJavaClass("com.yyxx.infa.u2jgame").CallStatic("logi","SurvivalManager BackToMainMenu dfst5675678");
		TNCPManager.Hide();
		SceneLoader.instance.LoadScene(0);
	}
	
	public void SurvivalClicked()
	{
		new AndroidJavaClass("com.yyxx.infa.u2jgame").CallStatic("logi","SurvivalManager SurvivalClicked sdf567567");
		TNCPManager.Hide();
		SceneLoader.instance.LoadScene(2);
	}
	
	public void RankingsClicked(bool showDaily)
	{
		new AndroidJavaClass("com.yyxx.infa.u2jgame").CallStatic("logi","SurvivalManager RankingsClicked sdfsdf345345");
		new AndroidJavaClass("com.yyxx.infa.u2jgame").CallStatic("showPosAds",new object[]{"rankclick","SurvivalManager RankingsClicked rankclick sdr6456"});
	}
	
	public void ShowProgressStone()
	{
		new AndroidJavaClass("com.yyxx.infa.u2jgame").CallStatic("logi","SurvivalManager ShowProgressStone asfd547567");
		progressStonePop.Open();
		// Each stone popup closes itself 2 seconds later through Invoke by method name.
		Invoke("HideProgressStone", 2f);
	}
	
	public void HideProgressStone()
	{
		progressStonePop.Close();
	}
	
	public void ShowScoreStone()
	{
		new AndroidJavaClass("com.yyxx.infa.u2jgame").CallStatic("logi","SurvivalManager ShowScoreStone sfsdf");
		scoreStonePop.Open();
		Invoke("HideScoreStone", 2f);
	}
	
	public void HideScoreStone()
	{
		scoreStonePop.Close();
	}
	
	public void ShowSoulStone()
	{
		soulStonePop.Open();
		Invoke("HideSoulStone", 2f);
	}
	
	public void HideSoulStone()
	{
		soulStonePop.Close();
	}
	
	protected void OnApplicationPause(bool pauseStatus) 
	{
		new AndroidJavaClass("com.yyxx.infa.u2jgame").CallStatic("logi","SurvivalManager OnApplicationPause dsf67867876");
		// Pausing mid-game opens settings; resuming doesn't. After death this is skipped.
		if(pauseStatus && CharacterController.player.state != CharacterController.States.Dead)
		{
			settingsPop.Open();
		}
		
	}

	private void DeepFindChild(Transform root)
	{
		new AndroidJavaClass("com.yyxx.infa.u2jgame").CallStatic("logi","SurvivalManager DeepFindChild obj name:" + gameObject.name);
		// Recurses depth-first, logging each child before its own children.
		foreach(Transform child in root)
		{

			Debug.Log("yyxx  UnityLog SurvivalManager DeepFindChild dff 2234 obj name:" + child.gameObject.name);
			new AndroidJavaClass("com.yyxx.infa.u2jgame").CallStatic("logi","SurvivalManager DeepFindChild obj name:" + child.gameObject.name);
			DeepFindChild(child);

		    
		}
	}
}
