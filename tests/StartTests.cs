/*
 * Covers start-up and scene navigation: the game opens on scene 1, each screen's buttons load the
 * expected scene behind a fade, going back and forth keeps a single copy of each persistent
 * manager, and small menu behaviours run on their timers. Scene changes are awaited with
 * Engine.Run, since loads only finish as simulated time passes.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartsToTheMainMenuWithOneOfEachPersistentManager()
    {
        Assert.Equal(1, Engine.loadedScene);
        Assert.NotNull(SetupManager.data);
        Do("MainMenuPanel.ItemsClicked");
        // 1.5 seconds equals the 0.2 plus 1.3 the route test waits for each scene change.
        Engine.Run(1.5f);
        Assert.Equal(2, Engine.loadedScene);
        Do("ItemsPanel.Back");
        Engine.Run(1.5f);
        Assert.Equal(1, Engine.loadedScene);
        // One instance of each manager after returning to scene 1 shows that coming back does not
        // add a second copy.
        Assert.Single(Object.FindObjectsOfType<AudioManager>());
        Assert.Single(Object.FindObjectsOfType<SceneLoader>());
        Assert.Single(Object.FindObjectsOfType<ShopManager>());
        Assert.Single(Object.FindObjectsOfType<SetupManager>());
        Assert.Single(Engine.Roots, r => r.name == "RewardCanvas");
    }

    [Fact]
    public void EveryScreensButtonsChangeScenesWithTheFadeAndSurvivalChangesTheBackground()
    {
        (string tap, int scene)[] route =
        {
            ("MainMenuPanel.PacksClicked", 5), ("PacksPanel.BackButtonPressed", 1),
            ("MainMenuPanel.ItemsClicked", 2), ("ItemsPanel.PacksClicked", 5), ("PacksPanel.BackButtonPressed", 1),
            ("MainMenuPanel.ItemsClicked", 2), ("ItemsPanel.SurvivalClicked", 3), ("SurvivalManager.ItemsClicked", 2),
            ("ItemsPanel.SurvivalClicked", 3), ("SurvivalManager.PacksClicked", 5), ("PacksPanel.BackButtonPressed", 1),
            ("MainMenuPanel.SurvivalClicked", 3), ("SurvivalManager.SurvivalClicked", 3), ("SurvivalManager.BackToMainMenu", 1),
        };
        foreach (var (tap, scene) in route)
        {
            Do(tap);
            Engine.Run(0.2f);
            // Alpha above zero 0.2 seconds after the tap shows the fade is running before the
            // scene switches.
            Assert.True(SceneLoader.instance.cg.alpha > 0);
            Engine.Run(1.3f);
            Assert.Equal(scene, Engine.loadedScene);
        }
        // Four entries in the route go to survival, so the background index moves four times
        // modulo three and lands on 1, matching Background1.
        Assert.Equal(4 % 3, SetupManager.backgroundId);
        Assert.Equal("Background1", SceneLoader.instance.bgPicker.image.sprite.name);
        Assert.True(Object.FindObjectsOfType<BackgroundPicker>()[1].bgObjects[1].activeSelf);
    }

    [Fact]
    public void TheSmallBehavioursEaseShowAndClose()
    {
        EconomyManager.GetInstance().GainJade(12345);
        SetupManager.mastery = 12;
        // Three seconds lets the jade counter and badge reach their targets before their texts are
        // read.
        Engine.Run(3);
        Assert.Equal("12,345", Program.Find("JadesText").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("12", Find<Badge>().multiplierText.text);

        var loading = Find<MainMenuPanel>().loadingObject;
        loading.SetActive(true);
        // The loading object hides itself between 9.9 and 10.1 seconds after being shown.
        Engine.Run(9.9f);
        Assert.True(loading.activeSelf);
        Engine.Run(0.2f);
        Assert.False(loading.activeSelf);

        Do("StartingSequence.Go");
        // The menu panel is still closed 0.6 seconds after Go and open by 0.7.
        Engine.Run(0.6f);
        Assert.False(Find<MenuPanel>().isOpen);
        Engine.Run(0.1f);
        Assert.Equal("Open", Find<MenuPanel>().animator.state);
        Do("MenuPanel.Close");
        // Go sent between two Close calls must not leave the panel open once its animation
        // settles.
        Do("StartingSequence.Go");
        Do("MenuPanel.Close");
        Engine.Run(1);
        Assert.False(Find<MenuPanel>().isOpen);
        Assert.Equal("Close", Find<MenuPanel>().animator.state);

        // Both clicks are expected to log native ad calls, tagged shopgem and rankclick.
        string output = Log(() => { Do("MainMenuPanel.StoreClickled"); Do("MainMenuPanel.RankingsClicked true"); });
        Assert.Contains("[native showPosAds] shopgem", output);
        Assert.Contains("[native showPosAds] rankclick", output);
    }
}
