/*
 * Keeps one persistent matchmaking object that pairs the player through a Lidgren connection to a
 * match server, then meets the opponent in a Photon room. SearchForGames walks the chain: Photon
 * connect with custom auth, the default lobby, then the Lidgren connection. Once connected, Update
 * sends a rating request, and a reply tagged 75 carries the room name and team. OnRoomMessage then
 * joins that room, and OnJoinedRoom pauses Photon messages and loads scene 3. currentStatus
 * records the stage and is polled by MultiplayerInfoPopup.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ExitGames.Client.Photon;
using Lidgren.Network;
using Photon;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SocialPlatforms;

public class MatchmakingManager : PunBehaviour
{
	/// <summary>
	/// Singleton; Awake destroys any later copy.
	/// </summary>
	public static MatchmakingManager instance = null;

	/// <summary>
	/// Slot 0 is filled with the local player on authentication; room score changes are written by
	/// team, with the own team in slot 0 and the other in slot 1.
	/// </summary>
	public DuelPlayer[] players = new DuelPlayer[2];

	/// <summary>
	/// Lidgren peer; Connect shuts it down and replaces it on every attempt, and server is the
	/// connection Connect opens, null until then.
	/// </summary>
	private NetPeer client = null;

	private NetConnection server = null;

	/// <summary>
	/// Unscaled time at which status last became SearchingGame.
	/// </summary>
	public float searchStartTime = 0;

	public bool shouldBeSearching = false;

	/// <summary>
	/// Match server port, paired with SetupManager.duelIp in Connect.
	/// </summary>
	private const int port = 1946;

	private float mu;

	private float sigma;

	public MatchmakingManager.status currentStatus = MatchmakingManager.status.Idle;

	private NetIncomingMessage message;

	/// <summary>
	/// Retry level sent with each search request; SearchForGames resets it to 0, and a disconnect
	/// with the reason "priority" raises it.
	/// </summary>
	private int priority = 0;

	protected void Awake()
	{
		if (MatchmakingManager.instance != null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else
		{
			MatchmakingManager.instance = this;
			// Lidgren only accepts a handshake when this app identifier equals the server's.
			NetPeerConfiguration netPeerConfiguration = new NetPeerConfiguration("SF2-Matchmaking");
            netPeerConfiguration.ConnectionTimeout = 5f;
			netPeerConfiguration.PingInterval = 1f;
			this.client = new NetClient(netPeerConfiguration);
			this.client.Start();
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
			this.currentStatus = MatchmakingManager.status.Idle;
		}
	}

	private void Update()
	{
        // Checked every frame, so clearing shouldBeSearching cuts the match server connection on
        // the next frame.
        if (this.client != null && this.client.ConnectionsCount > 0 && MatchmakingManager.instance.shouldBeSearching == false)
		{
			this.server.Disconnect("bye");
		}
		// At most one message is read per frame; any others queued wait for later frames.
		if ((this.message = this.client.ReadMessage()) != null)
		{
			switch (this.message.MessageType)
			{
			case NetIncomingMessageType.Data:
			{
				// Only data messages whose first byte is 75 are handled, and their payload must be
				// read in order: room name, then team flag.
				int tag = this.message.ReadByte();
				if (tag != 75)
				{
					break;
				}
				string roomName = this.message.ReadString();
				bool isTeam1 = this.message.ReadBoolean();
				this.OnRoomMessage(roomName, isTeam1);
				break;
			}
			case NetIncomingMessageType.StatusChanged:
				switch (this.message.SenderConnection.Status)
				{
				case NetConnectionStatus.Connected:
					// Reaching Connected switches to SearchingGame and sends the request at once
					// with the fixed values 25 and 5 and the current priority.
					this.ChangeStatus(MatchmakingManager.status.SearchingGame);
					this.SendConnectionMessage(25.0, 5.0, this.priority);
					break;
				case NetConnectionStatus.Disconnected:
					// A Lidgren status message holds the new status byte first, then the reason
					// string given by the side that disconnected.
					this.message.ReadByte();
					// A "priority" reason retries with a fresh Connect at the next priority. Any
					// other reason goes Idle, which makes an open MultiplayerInfoPopup close
					// itself.
					if (this.message.ReadString() == "priority")
					{
						this.priority++;
						this.Connect();
					}
					else
					{
						this.ChangeStatus(MatchmakingManager.status.Idle);
					}
					break;
				}
				break;
			}
			this.client.Recycle(this.message);
		}
	}

	/// <summary>
	/// Layout is byte 192, two doubles, then an int, sent reliable and ordered; nothing is sent
	/// while no connection is open.
	/// </summary>
	private void SendConnectionMessage(double mu, double sigma, int priority)
	{
		if (this.client.ConnectionsCount > 0)
		{
			NetOutgoingMessage netOutgoingMessage = this.client.CreateMessage();
			netOutgoingMessage.Write((byte)192);
			netOutgoingMessage.Write(mu);
			netOutgoingMessage.Write(sigma);
			netOutgoingMessage.Write(priority);
			this.client.SendMessage(netOutgoingMessage, this.server, NetDeliveryMethod.ReliableOrdered);
		}
	}

	/// <summary>
	/// Leaves Photon as well as the match server; OnDestroy, OnDisable and OnApplicationPause all
	/// call it.
	/// </summary>
	public void Disconnect()
	{
		PhotonNetwork.Disconnect();
        if (this.server != null && this.client.ConnectionsCount > 0)
		{
			this.server.Disconnect("bye");
		}
	}

	/// <summary>
	/// Builds a new peer instead of reusing the old one, so nothing from a previous attempt
	/// survives. The Connected status for the returned connection later triggers the search request
	/// in Update.
	/// </summary>
	private void Connect()
	{
		if (this.server != null)
		{
			this.server.Disconnect("bye");
		}
		this.client.Shutdown("bye");
		this.client = null;
		this.server = null;
		NetPeerConfiguration netPeerConfiguration = new NetPeerConfiguration("SF2-Matchmaking");
        netPeerConfiguration.ConnectionTimeout = 5f;
		netPeerConfiguration.PingInterval = 1f;
		this.client = new NetClient(netPeerConfiguration);
		this.client.Start();
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		this.server = this.client.Connect(SetupManager.duelIp, port);
	}

	/// <summary>
	/// Pairing is done, so the match server connection is dropped first. The player is then tagged
	/// with a team and as not ready and joins the named room, which is hidden, holds two players
	/// and is removed as soon as it is empty (EmptyRoomTtl 0).
	/// </summary>
	private void OnRoomMessage(string roomName, bool isTeam1)
	{
        if (this.server != null && this.client.ConnectionsCount > 0)
		{
			this.server.Disconnect("bye");
		}
		Analytics.CustomEvent("MatchedWithOpponent");
		RoomOptions roomOptions = new RoomOptions
		{
			isVisible = false,
			maxPlayers = 2
		};
		roomOptions.EmptyRoomTtl = 0;
		Hashtable hashtable = new Hashtable();
		hashtable.Add("isTeam1", isTeam1);
		hashtable.Add("isReady", false);
		PhotonNetwork.player.SetCustomProperties(hashtable, null, false);
		this.ChangeStatus(MatchmakingManager.status.StartingGame);
		PhotonNetwork.JoinOrCreateRoom(roomName, roomOptions, TypedLobby.Default);
	}

	/// <summary>
	/// Every master connection goes straight to the default lobby; OnJoinedLobby continues the
	/// search only when SearchForGames started the connection.
	/// </summary>
	public override void OnConnectedToMaster()
	{
		PhotonNetwork.JoinLobby(TypedLobby.Default);
	}

	public override void OnJoinedLobby()
	{
        if (this.currentStatus == MatchmakingManager.status.ConnectingPhotonLobby)
		{
			this.SearchForGames();
		}
	}

	/// <summary>
	/// Re-publishes the player's properties inside the room, then pauses the message queue so room
	/// events wait until OnLevelWasLoaded resumes it.
	/// </summary>
	public override void OnJoinedRoom()
	{
		PhotonNetwork.player.SetCustomProperties(PhotonNetwork.player.customProperties, null, true);
		PhotonNetwork.isMessageQueueRunning = false;
		SceneLoader.instance.LoadScene(3);
	}

	/// <summary>
	/// Each call advances from wherever the connection stands. Inside a lobby it connects to the
	/// match server with priority 0. Connected but outside a lobby, it joins the lobby. Otherwise
	/// it sets up custom auth with the local social user's id and name and connects. The last two
	/// paths lead back here through OnJoinedLobby.
	/// </summary>
	public void SearchForGames()
	{
		if (PhotonNetwork.insideLobby)
		{
			if (this.client.ConnectionsCount == 0)
			{
				this.ChangeStatus(MatchmakingManager.status.ConnectingMatchmakingServer);
				this.priority = 0;
				this.Connect();
			}
			else
			{
				// Drops a stale match server connection and connects anew: Connect rebuilds the
				// peer, so the retry doesn't wait for the asynchronous disconnect to finish.
				this.server.Disconnect("bye");
				this.ChangeStatus(MatchmakingManager.status.ConnectingMatchmakingServer);
				this.priority = 0;
				this.Connect();
			}
		}
		else if (PhotonNetwork.connected)
		{
			this.ChangeStatus(MatchmakingManager.status.ConnectingPhotonLobby);
			PhotonNetwork.JoinLobby(TypedLobby.Default);
		}
		else
		{
			this.ChangeStatus(MatchmakingManager.status.ConnectingPhotonLobby);
			PhotonNetwork.AuthValues = new AuthenticationValues();
			PhotonNetwork.AuthValues.AuthType = CustomAuthenticationType.Custom;
			PhotonNetwork.AuthValues.AddAuthParameter("user", Social.localUser.id);
			PhotonNetwork.AuthValues.AddAuthParameter("username", Social.localUser.userName);
			PhotonNetwork.ConnectUsingSettings("1.0");
		}
	}

	/// <summary>
	/// searchStartTime is set only when entering SearchingGame from another state, so repeated
	/// SearchingGame calls keep the first start time.
	/// </summary>
	public void ChangeStatus(MatchmakingManager.status newStatus)
	{
        if (newStatus != MatchmakingManager.status.SearchingGame) {
        } else if (currentStatus != newStatus) {
            searchStartTime = Time.unscaledTime;
        }

        currentStatus = newStatus;
	}

	/// <summary>
	/// The rating is mu minus three sigma, scaled by 40 around 1000: mu 25 and sigma 5 give 1000 +
	/// (25 - 15) * 40 = 1400. The server's name, mu, sigma and the equipped items are then set as
	/// the player's Photon custom properties.
	/// </summary>
	protected void OnCustomAuthenticationResponse(Dictionary<string, object> data)
	{
		PhotonNetwork.player.name = data["name"].ToString();
		SetupManager.rating = (int)(1000f + (float.Parse((string)data["mu"], CultureInfo.InvariantCulture) - float.Parse((string)data["sigma"], CultureInfo.InvariantCulture) * 3f) * 40f);
		SetupManager.SaveRating();
		this.players[0] = new DuelPlayer(PhotonNetwork.player.name, (int)SetupManager.rating, float.Parse((string)data["mu"], CultureInfo.InvariantCulture), float.Parse((string)data["sigma"], CultureInfo.InvariantCulture), null);
		Hashtable hashtable = new Hashtable();
		hashtable.Add("mu", float.Parse((string)data["mu"], CultureInfo.InvariantCulture));
		hashtable.Add("sigma", float.Parse((string)data["sigma"], CultureInfo.InvariantCulture));
		hashtable.Add("rating", (int)SetupManager.rating);
		hashtable.Add("mastery", (int)SetupManager.mastery);
		hashtable.Add("multiplier", 0f);
		hashtable.Add("weaponLevel", (int)SetupManager.data.itemCategories[0].equippedItem.level);
		// Categories 0 to 2 store the item id keyed by the item's first wield slot, skipped when
		// it has none; categories 3, 4 and 5 store the equipped id under cape, skin and
		// victoryPose.
		for (int i = 0; i < 6; i++)
		{
			SetupManager.Item equippedItem = SetupManager.data.itemCategories[i].equippedItem;
			if (i < 3)
			{
				if (equippedItem.wieldSlots.Count > 0)
				{
					hashtable.Add(equippedItem.wieldSlots[0], equippedItem.id);
				}
			}
			else if (i == 3)
			{
				hashtable.Add("cape", (string)SetupManager.data.itemCategories[i].equippedItemId);
			}
			else if (i == 4)
			{
				hashtable.Add("skin", (string)SetupManager.data.itemCategories[i].equippedItemId);
			}
			else if (i == 5)
			{
				hashtable.Add("victoryPose", (string)SetupManager.data.itemCategories[i].equippedItemId);
			}
		}
		PhotonNetwork.player.SetCustomProperties(hashtable, null, false);
	}

	protected void OnPhotonJoinRoomFailed(object[] codeAndMsg)
	{
	}

	protected void OnCreatedRoom()
	{
	}

	protected void OnCustomAuthenticationFailed(string message)
	{
	}

	/// <summary>
	/// On level 4 it resumes the queue paused in OnJoinedRoom and resets the time scale. Only the
	/// master client creates the shared DuelManager, and only if none exists, so two players don't
	/// spawn two.
	/// </summary>
	public void OnLevelWasLoaded(int level)
    {
        if (level == 4) {
            Analytics.CustomEvent("DuelStarted");
            PhotonNetwork.isMessageQueueRunning = true;
            Time.timeScale = 1f;
            if (PhotonNetwork.isMasterClient && DuelManager.GetInstance() == null)
            {
                PhotonNetwork.InstantiateSceneObject("Photon/DuelManager", Vector3.zero, Quaternion.Euler(Vector3.zero), 0, null);
            }
        }
	}

	protected void OnDestroy()
	{
        Disconnect();
    }

	protected void OnDisable()
	{
        Disconnect();
    }

	protected void OnApplicationPause()
	{
        Disconnect();
    }

	/// <summary>
	/// Team scores are room-wide, so they are mapped by the local team: a team 1 player puts
	/// team1Score in slot 0, a team 2 player puts team2Score there.
	/// </summary>
	protected  void OnPhotonCustomRoomPropertiesChanged(Hashtable propertiesThatChanged)
	{
		bool isTeam1 = (bool)PhotonNetwork.player.customProperties["isTeam1"];
		if (isTeam1)
		{
			if (propertiesThatChanged.ContainsKey("team1Score"))
			{
				this.players[0].score =(int) propertiesThatChanged["team1Score"];
			}
			if (propertiesThatChanged.ContainsKey("team2Score"))
			{
				this.players[1].score = (int)propertiesThatChanged["team2Score"];
			}
		}
		else
		{
			if (propertiesThatChanged.ContainsKey("team1Score"))
			{
				this.players[1].score = (int)propertiesThatChanged["team1Score"];
			}
			if (propertiesThatChanged.ContainsKey("team2Score"))
			{
				this.players[0].score = (int)propertiesThatChanged["team2Score"];
			}
		}
	}

    public enum status
	{
		Idle,
		ConnectingPhotonLobby,
		ConnectingMatchmakingServer,
		SearchingGame,
		StartingGame,
		InGame,
		AfterOver
	}
}
