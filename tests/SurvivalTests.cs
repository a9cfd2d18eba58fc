/*
 * Plays the survival scene: stones owned as pack items open a buff bar and change how kills score,
 * death records score, mastery, best and an achievement, cooldown bars follow the equipped weapon,
 * a rewarded video doubles the last game's souls once, and forced ads follow the count of game
 * overs. Play enters the scene from the main menu and waits for the load.
 */
using UnityEngine;
using Xunit;

public class SurvivalTests : GameTest
{
    static void Play()
    {
        Do("MainMenuPanel.SurvivalClicked");
        Engine.Run(1);
    }

    static SurvivalManager Manager => SurvivalManager.instance;

    [Fact]
    public void StonesOwnedOpenTheBuffBarAndAUsedStoneCountsOnce()
    {
        // Owning pack items 0 and 4 shows the first buff but not the second and keeps input off
        // until a stone is chosen.
        SetupManager.data.packItems[0].Gain(2);
        SetupManager.data.packItems[4].Gain(1);
        Play();
        Assert.True(Manager.buffBar.isOpen);
        Assert.True(Manager.buffs[0].activeSelf);
        Assert.False(Manager.buffs[1].activeSelf);
        Assert.False(InputManager.instance.gameObject.activeSelf);
        Do("SurvivalManager.StoneUsed 2");
        Do("SurvivalManager.StoneUsed 0");
        // Item 0 drops from 2 to 1 and item 4 from 1 to 0, so each stone use consumes one owned
        // stone.
        Assert.Equal(1, (int)SetupManager.data.packItems[0].amount);
        Assert.Equal(0, (int)SetupManager.data.packItems[4].amount);
        Assert.Equal(10, NpcManager.instance.numberOfWaves);
        Assert.True(Manager.soulStonePop.isOpen);
        // The soul stone popup holds input off, and four seconds later input is back and the popup
        // closed.
        Engine.Run(4);
        Assert.True(InputManager.instance.gameObject.activeSelf);
        Assert.False(Manager.soulStonePop.isOpen);

        // Soul 3 x weapon stat 1 x soul stone 2 x wave bonus 1.05.
        Do("post OnEnemyKilled 3 10");
        // 3 x 1 x 2 x 1.05 is 6.3, stored and read as 6.
        Assert.Equal(6, (int)Manager.soulsGained);
        Assert.Equal(80, (int)Manager.score);
        Engine.Run(2);
        Assert.Equal("6", Manager.soulsGainedText.text);
        Do("pause");
        Assert.True(Manager.settingsPop.isOpen);
        Do("SettingsMenu.Close");
        // Closing settings and resuming brings time scale back to 1.
        Do("resume");
        Assert.False(Manager.settingsPop.isOpen);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TheScoreStoneGivesTenPointsAKillAndTheWavesRaiseTheSouls()
    {
        SetupManager.data.packItems[1].Gain(1);
        Play();
        Do("SurvivalManager.StoneUsed 1");
        NpcManager.instance.numberOfWaves = 150;
        Do("post OnEnemyKilled 4 10");
        Assert.Equal(100, (int)Manager.score);
        // At 150 waves a 4-soul kill yields 6 souls, the same as 3 souls with the soul stone at 10
        // waves.
        Assert.Equal(6, (int)Manager.soulsGained);
    }

    [Fact]
    public void DeathEndsTheGameWithScoreMasteryBestAndAchievement()
    {
        Play();
        Engine.Run(4);
        NpcManager.instance.numberOfWaves = 7;
        // Three kills at 2 souls each give the 6 souls stored on death, and the 1200 score reaches
        // the 1,000 achievement.
        for (int i = 0; i < 3; i++) Do("post OnEnemyKilled 2 50");
        Do("post OnPlayerKilled 0");
        Assert.Equal(CharacterController.States.Dead, CharacterController.player.state);
        Assert.Equal(1200, (int)SetupManager.lastScore);
        Assert.Equal(1200, (int)SetupManager.tempHighScore);
        Assert.Equal(7, (int)SetupManager.mastery);
        Assert.Equal(6, ObscuredSouls());
        Assert.False(Manager.gameOverPopUp.isOpen);
        // The game over popup is closed right after death and open 2.1 seconds later.
        Engine.Run(2.1f);
        Assert.True(Manager.gameOverPopUp.isOpen);
        Assert.Equal("Score 1,000", AchievementManager.instance.popup.title.text);
        Engine.Run(3.5f);
        Assert.False(AchievementManager.instance.popup.isOpen);
        // A press at this point must not open settings while the game over is shown.
        Do("press 1900 1000");
        Assert.False(Manager.settingsPop.isOpen);
        Do("SurvivalManager.BackToMainMenu");
        Engine.Run(1.5f);
        Assert.Equal(1, Engine.loadedScene);
    }

    [Fact]
    public void TheCooldownBarsFollowTheWeaponsLightningAndSlowTimeStats()
    {
        Play();
        Engine.Run(1);
        // The default weapon leaves the first bar empty and the second hidden; with claws4
        // equipped, five seconds of play fills both partly.
        Assert.Equal(0, Find<CooldownTimer>().fill.fillAmount);
        Assert.False(Find<CooldownTimer>(1).gameObject.activeSelf);
        Do("SurvivalManager.ItemsClicked");
        Engine.Run(1.5f);
        SetupManager.items["claws4"].Equip();
        Do("ItemsPanel.SurvivalClicked");
        Engine.Run(1.5f + 5);
        Assert.InRange(Find<CooldownTimer>().fill.fillAmount, 0.45f, 0.55f);
        Assert.InRange(Find<CooldownTimer>(1).fill.fillAmount, 0.2f, 0.3f);
    }

    /// <summary>
    /// Souls are read back through ObscuredPrefs, where the game stores them.
    /// </summary>
    static int ObscuredSouls() => CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("souls");

    [Fact]
    public void ARewardedVideoDoublesTheSoulsOfTheGameJustEndedOnce()
    {
        Play();
        Do("post OnEnemyKilled 5 1");
        Do("post OnPlayerKilled 0");
        Engine.Run(2.5f);
        Do("AdManager.ShowRewardedVideo");
        // The second call must not double again, so the 5 souls of the game become 10 only once.
        Do("AdManager.ShowRewardedVideo");
        Assert.Equal(10, (int)EconomyManager.GetInstance().souls);
        Assert.Equal(10, (int)Manager.soulsGained);
        Assert.Equal("+5 souls", GotRewardPopup.instance.description.text);
        Assert.Equal(10, ObscuredSouls());
    }

    [Fact]
    public void AForcedAdFollowsTheThirdGameOverOfTheFirstLaunchThenEveryFifth()
    {
        // Each loop counts as one game over of the first launch; only the 3rd and the 8th, five
        // later, show a forced video.
        for (int game = 1; game <= 8; game++)
            Assert.Equal(game == 3 || game == 8, Log(AdManager.instance.Gameover).Contains("video shown: normal"));
    }
}
