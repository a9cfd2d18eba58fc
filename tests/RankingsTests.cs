/*
 * Checks the rankings screen against a local HTTP server on a free port, named to the game through
 * environment variables. Each test plays survival games, opens rankings through the sign-in
 * spinner, and waits on the panel's loading object. It then reads rows, titles, rewards and
 * popups. The server starts in a field initializer, and C# runs those before the GameTest
 * constructor, so the game starts with the URL already set.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The rankings against the game's server stand-in on a free port, started before the game.</summary>
public class RankingsTests : GameTest, IDisposable
{
    static string url;
    readonly IDisposable server = Serve();

    static IDisposable Serve()
    {
        // Port 0 asks the OS for a free port. The listener is stopped so the HTTP server can bind
        // the same port.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", url = "http://localhost:" + port + "/");
        Environment.SetEnvironmentVariable("PLAY_GAMES_ID", "p1");
        return HttpServer.Start(port);
    }

    /// <summary>
    /// This clears only the player id. The URL is set again by the next instance's initializer.
    /// </summary>
    public void Dispose()
    {
        server.Dispose();
        Environment.SetEnvironmentVariable("PLAY_GAMES_ID", null);
    }

    static LeaderboardsPanel P => Find<LeaderboardsPanel>();

    /// <summary>
    /// A hidden row reads as "", so the tests can check where the list ends.
    /// </summary>
    static string Row(int i) => P.leaderboardItems[i].gameObject.activeSelf ? P.leaderboardItems[i].nameText.text + " " + P.leaderboardItems[i].score.text : "";

    // Runs frames until the server's answer shows, at most 5 s.
    static void Until(Func<bool> done)
    {
        // This works like the duel helper's wait, but it fails the test if the answer never shows
        // within 500 frames.
        for (int i = 0; i < 500 && !done(); i++) { Engine.Frame(); Thread.Sleep(10); }
        Assert.True(done());
    }

    // The sign-in spinner shows its text until Play Games answers, then the rankings load.
    static void Rankings()
    {
        Do("ItemsPanel.RankingsClicked true");
        Engine.Run(0.5f);
        Assert.True(Find<SocialLoadingText>().gameObject.activeInHierarchy);
        Assert.Equal("Signing in to Google Play Games", Find<SocialLoadingText>().text.text);
        // The rankings live in scene 6. The wait lasts until the fade ends, the rows exist and
        // loading is hidden.
        Until(() => Engine.loadedScene == 6 && !SceneLoader.instance.fading && P.leaderboardItems != null && !P.loadingObject.activeSelf);
    }

    static void Toggle(string m)
    {
        Do("LeaderboardsPanel." + m);
        Until(() => !P.loadingObject.activeSelf);
    }

    // A survival game by a player not signed in, then the items screen.
    static void Play(int kills)
    {
        // Enemy kills are posted and then the player dies. The 3 s run lets the game end before
        // going back to the items scene.
        Load(2);
        for (int i = 0; i < kills; i++) Do("post OnEnemyKilled 1 10");
        Do("post OnPlayerKilled 0");
        Engine.Run(3);
        Load(1);
    }

    [Fact]
    public void TwoPlayersRankInOrderWithTogglesRewardsAndPopup()
    {
        Play(2);
        Rankings();
        // A second player is a new id on a fresh save. The engine restarts while the same server
        // keeps p1's score.
        Environment.SetEnvironmentVariable("PLAY_GAMES_ID", "p2");
        Engine.Reset(Path.GetTempFileName());
        SceneManager.LoadScene(0);
        Engine.Run(1);
        Play(5);
        Rankings();
        Assert.Equal("Daily Normal", P.titleText.text);
        // p2's 5 kills beat p1's 2, and the third row is hidden.
        Assert.Equal(new[] { "p2 1st", "p1 2nd", "" }, new[] { Row(0), Row(1), Row(2) });
        Engine.Run(0.1f);
        Assert.Equal(0, P.leaderboardItems[0].transform.localScale.z);
        Do("LeaderboardsPanel.ShowRewardsList");
        // Second of two players is the top 50 percent.
        Assert.EndsWith("%50", P.dailyRewards.yourPercantageText.text);
        Do("LeaderboardItem[1].OnClickedFromLB");
        var pop = Find<LeaderboardPlayerPopup>();
        Assert.True(pop.isOpen);
        Assert.Equal("p1", pop.lbItem.nameText.text);
        Assert.Equal("cape1", pop.dresser.skeletonAnimation.skeleton.attachments["cape"]);
        Toggle("ToggleType2");
        Assert.Equal("Overall Normal", P.titleText.text);
        Assert.False(P.rewardButton.activeSelf);
        Toggle("ToggleType");
        Assert.Equal("Overall Duel", P.titleText.text);
        Toggle("ToggleType2");
        Assert.Equal("Weekly Duel", P.titleText.text);
        Assert.StartsWith("Resets weekly", P.textTimeLeft.text);
        Assert.Equal(new[] { "p1 1st", "p2 2nd" }, new[] { Row(0), Row(1) });
    }

    [Fact]
    public void SignInSendsTheLocalBestAndTheMenuTakesStartupData()
    {
        Play(3);
        int best = SetupManager.tempHighScore;
        Assert.True(best > 0);
        Rankings();
        // Signing in sends and clears the local best. The daily best only comes back from the
        // server after returning to the menu.
        Assert.Equal(0, (int)SetupManager.tempHighScore);
        Assert.Equal(0, (int)SetupManager.dailyHighScore);
        Do("LeaderboardsPanel.BackButtonPresssed");
        Until(() => SetupManager.dailyHighScore == best);
        Assert.Equal(1, Engine.loadedScene);
    }

    [Fact]
    public void FailedSignInHidesTheSpinnerAndStays()
    {
        Environment.SetEnvironmentVariable("PLAY_GAMES_ID", null);
        Load(1);
        Do("ItemsPanel.RankingsClicked true");
        Engine.Run(2);
        // A failed sign-in stays on the items scene, with the spinner hidden and no social id.
        Assert.Equal(2, Engine.loadedScene);
        Assert.False(Find<ItemsPanel>().loadingObject.activeSelf);
        Assert.Null(SetupManager.socialId);
    }

    [Fact]
    public async Task BelowTheTopRowsCountFromThePlayersRanking()
    {
        var http = new HttpClient();
        // There are 101 other players with 9999 each, so p1 with one kill is 102nd. Row 0 showing
        // 4th means row i holds rank i + 4, and row 98 holds rank 102.
        for (int i = 0; i < 101; i++)
            (await http.PostAsync(url + "score", new StringContent("{\"id\":\"o" + i + "\",\"score\":9999}"))).EnsureSuccessStatusCode();
        Play(1);
        Rankings();
        Assert.EndsWith(" 4th", Row(0));
        Assert.Equal("p1 102nd", Row(98));
    }
}
