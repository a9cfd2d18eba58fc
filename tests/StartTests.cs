using System.Linq;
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
        Engine.Run(1.5f);
        Assert.Equal(2, Engine.loadedScene);
        Do("ItemsPanel.Back");
        Engine.Run(1.5f);
        Assert.Equal(1, Engine.loadedScene);
        Assert.Single(Object.FindObjectsOfType<AudioManager>());
        Assert.Single(Object.FindObjectsOfType<SceneLoader>());
        Assert.Single(Object.FindObjectsOfType<ShopManager>());
        Assert.Single(Object.FindObjectsOfType<SetupManager>());
        Assert.Single(Engine.Roots, r => r.name == "RewardCanvas");
    }
}
