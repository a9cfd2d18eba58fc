/*
 * Each frame while the player is alive, fills a cooldown bar for the equipped weapon's lightning
 * ability (type 0) or slow-time ability (type 1).
 */
using UnityEngine;
using UnityEngine.UI;

public class CooldownTimer : MonoBehaviour {
	
	public int type;
	
	public Image fill;
	public Image fillSlow;

	void Update () 
	{
		
		if(CharacterController.player.state != CharacterController.States.Dead)
		{
			if(type == 0)
			{
				if(SetupManager.items[(string)SetupManager.data.itemCategories[0].equippedItemId].GetStat(2) > 0)
				{
					// The fill rises to 1 as the proc time gets close: with a cooldown of 10 and
					// the proc 4 seconds away, it shows 1 - 0.4 = 0.6.
					fill.fillAmount = 1 - ((CharacterController.player.lightningProcTime - Time.time) / CharacterController.player.lightningCooldown);
				}
				else
				{
					fill.fillAmount = 0;
				}
			}
			else
			if(type == 1)
			{
				if(SetupManager.items[(string)SetupManager.data.itemCategories[0].equippedItemId].GetStat(3) > 0)
				{
					fill.fillAmount = 1 - ((CharacterController.player.slowTimeProcTime - Time.time) / CharacterController.player.slowTimeCooldown);
					
					// A procced time of 0 means no slow is running; otherwise fillSlow grows over
					// 7 seconds from the proc.
					if(CharacterController.player.slowTimeProccedTime == 0)
					{
						fillSlow.fillAmount = 0;
					}
					else
					{
						fillSlow.fillAmount = (Time.time - CharacterController.player.slowTimeProccedTime) / 7f;
					}
				}
				else
				{
					// Without the slow stat, the timer hides itself and stops updating.
					gameObject.SetActive(false);
				}
			}
		}
	}
}
