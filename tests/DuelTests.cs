/*
 * Plays the duel flow against a Lidgren match server started once on a fixed local port, with a
 * bare NetClient acting as the second searcher. Each test opens or closes the name and multiplayer
 * popups through host commands, then runs frames with Until so real network time can pass. Private
 * matchmaker state is read through reflection. Photon callbacks are driven by calling them by name
 * through SendMessage. Ratings, names and team flags are checked in SetupManager, ObscuredPrefs
 * and the Photon player's custom properties.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using CodeStage.AntiCheat.ObscuredTypes;
using ExitGames.Client.Photon;
using Lidgren.Network;
using UnityEngine;
using Xunit;

public class DuelTests : GameTest
{
    // One match server for the whole run on the game's fixed port; while another run holds the
    // port, its server serves.
    static readonly Lazy<MatchServer> server = new Lazy<MatchServer>(() =>
    {
        // The sleep sits in the loop's step, so it only runs after a start fails. Fifty tries at
        // 200 ms wait about 10 s for another run to free the port. After that the value is null
        // and that run's server keeps answering.
        for (int i = 0; i < 50; i++, Thread.Sleep(200))
            try { return MatchServer.Start(1946); } catch (SocketException) { }
        return null;
    });

    /// <summary>
    /// Forces the Lazy so the server exists before the game's constructor-driven startup connects
    /// anywhere.
    /// </summary>
    public DuelTests() { _ = server.Value; }

    // Runs frames until done, letting real time pass for the network.
    static bool Until(Func<bool> done)
    {
        // This waits at most 500 frames with 10 ms sleeps, about 5 s of wall time. The final
        // done() also counts a condition met on the last frame.
        for (int i = 0; i < 500 && !done(); i++) { Engine.Frame(); Thread.Sleep(10); }
        return done();
    }

    static string Info => Find<MultiplayerInfoPopup>().infoText.text;

    [Fact]
    public void NameSetPopupCloseSavesTheNameAndOpensTheDuelPopup()
    {
        Do("NameSetPopup.Open");
        Do("type NameSetPopup.nameText Bob");
        Do("NameSetPopup.Close");
        Assert.Equal("Bob", SetupManager.playerName);
        Assert.Equal("Bob", ObscuredPrefs.GetString("name"));
        Assert.True(Find<MultiplayerInfoPopup>().isOpen);
        // Typing with no text empties the field, so closing must fall back to the translated
        // default name.
        Do("type NameSetPopup.nameText");
        Do("NameSetPopup.Close");
        Assert.Equal(Translator.TranslateText("namelessWarrior"), ObscuredPrefs.GetString("name"));
    }

    [Fact]
    public void ThePopupShowsConnectingThenLookingForAnOpponent()
    {
        Do("MultiplayerInfoPopup.Open");
        // One frame is enough for the popup to show the connecting text before any server reply.
        Engine.Frame();
        Assert.StartsWith(Translator.TranslateText("connecting"), Info);
        Assert.True(Until(() => Info.StartsWith(Translator.TranslateText("lookingForOpponent"))));
    }

    [Fact]
    public void TwoSearchersArePairedIntoOneRoomAndEachLoadsTheDuel()
    {
        // Lidgren only accepts connections whose app identifier matches the server's
        // configuration, so this string must stay equal to the game's.
        var peer = new NetClient(new NetPeerConfiguration("SF2-Matchmaking"));
        peer.Start();
        var connection = peer.Connect("localhost", 1946);
        Do("MultiplayerInfoPopup.Open");
        Assert.True(Until(() => peer.ConnectionsCount > 0));
        var search = peer.CreateMessage();
        // The search request's field order and types must match what the server reads.
        search.Write((byte)192);
        search.Write(25.0);
        search.Write(5.0);
        search.Write(0);
        peer.SendMessage(search, connection, NetDeliveryMethod.ReliableOrdered);
        NetIncomingMessage room = null;
        // Status and other non-Data messages are skipped, and room keeps its last value until a
        // Data message arrives. Until then the lambda stays false.
        Assert.True(Until(() => (room = peer.ReadMessage() is var m && m?.MessageType == NetIncomingMessageType.Data ? m : room) != null));
        Assert.Equal(75, room.ReadByte());
        Assert.NotEmpty(room.ReadString());
        // The reply holds a byte tag, the room name, then the peer's team flag. The game's player
        // must get the other team.
        bool peerIsTeam1 = room.ReadBoolean();
        Assert.True(Until(() => Engine.loadedScene == 4 && DuelManager.GetInstance() != null));
        Assert.Equal(!peerIsTeam1, PhotonNetwork.player.customProperties["isTeam1"]);
        peer.Shutdown("bye");

        // Back in the menu, still in the room's Photon connection, a new search goes through the lobby.
        Load(0);
        Do("MultiplayerInfoPopup.Open");
        Assert.True(Until(() => Info.StartsWith(Translator.TranslateText("lookingForOpponent"))));
        Do("MultiplayerInfoPopup.Close");
        Engine.Frame();
    }

    /// <summary>
    /// Reflection reads the matchmaker's private Lidgren client. This shows that closing the popup
    /// drops the one connection within a single frame.
    /// </summary>
    [Fact]
    public void ALoneSearcherWhoClosesThePopupIsDisconnected()
    {
        Do("MultiplayerInfoPopup.Open");
        var client = typeof(MatchmakingManager).GetField("client", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.True(Until(() => ((NetPeer)client.GetValue(MatchmakingManager.instance)).ConnectionsCount == 1));
        Do("MultiplayerInfoPopup.Close");
        Engine.Frame();
        Assert.Equal(0, ((NetPeer)client.GetValue(MatchmakingManager.instance)).ConnectionsCount);
        Assert.False(Find<MultiplayerInfoPopup>().isOpen);
    }

    [Fact]
    public void TheSignInAnswerSetsTheRatingFromMuAndSigma()
    {
        MatchmakingManager.instance.SendMessage("OnCustomAuthenticationResponse",
            new Dictionary<string, object> { { "name", "Bob" }, { "mu", "30" }, { "sigma", "2" } });
        Assert.Equal(1960, (int)SetupManager.rating);
        Assert.Equal(1960, ObscuredPrefs.GetInt("rating"));
        Assert.Equal(1960, PhotonNetwork.player.customProperties["rating"]);

        // Under de-DE a period is a group separator, so culture-dependent parsing would read
        // "30.5" as 305. Getting 1920 shows mu and sigma are read independent of the current
        // culture.
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            MatchmakingManager.instance.SendMessage("OnCustomAuthenticationResponse",
                new Dictionary<string, object> { { "name", "Bob" }, { "mu", "30.5" }, { "sigma", "2.5" } });
            Assert.Equal(1920, (int)SetupManager.rating);
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    /// <summary>
    /// The room stores scores per team, and the handler maps them by the local isTeam1 flag. With
    /// team1Score 3 and team2Score 5, a team-1 player gets 3 and the other 5; otherwise they swap.
    /// </summary>
    [Theory]
    [InlineData(true, 3, 5)]
    [InlineData(false, 5, 3)]
    public void RoomScoresMapToTheLocalPlayer(bool isTeam1, int mine, int theirs)
    {
        var players = MatchmakingManager.instance.players;
        players[0] = new DuelPlayer("me", 1000, 25, 5, PhotonNetwork.player);
        players[1] = new DuelPlayer("them", 1000, 25, 5, null);
        PhotonNetwork.player.SetCustomProperties(new Hashtable { { "isTeam1", isTeam1 } });
        MatchmakingManager.instance.SendMessage("OnPhotonCustomRoomPropertiesChanged", new Hashtable { { "team1Score", 3 }, { "team2Score", 5 } });
        Assert.Equal(mine, players[0].score);
        Assert.Equal(theirs, players[1].score);
    }
}
