using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does, on fresh saved state: scene 0, then the main menu.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Engine.Reset(Path.GetTempFileName());
        Random.InitState(1);
        // The store is static in ShopManager: a fresh one for this test's ShopManager.
        typeof(ShopManager).GetField("storeController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Run(1);
    }

    /// <summary>One line of host input: a tap, wait, press, post, type or show; a tap must land.</summary>
    protected static string Do(string line)
    {
        string answer = Program.Command(line);
        Assert.False(answer.StartsWith("no ") || answer.StartsWith("exception: ") || answer == "blocked by the loading screen", line + ": " + answer);
        return answer;
    }

    /// <summary>What the game prints while the action runs; the console is put back after.</summary>
    protected static string Log(System.Action action)
    {
        var console = System.Console.Out;
        var log = new StringWriter();
        System.Console.SetOut(log);
        try { action(); }
        finally { System.Console.SetOut(console); }
        return log.ToString();
    }

    protected static T Find<T>(int index = 0) where T : Component => (T)Program.Find(typeof(T).Name + "[" + index + "]");

    /// <summary>Loads scene index + 1 through SceneLoader, as the screens' buttons do, and lets it settle.</summary>
    protected static void Load(int index)
    {
        SceneLoader.instance.LoadScene(index);
        Engine.Run(1.5f);
    }
}
