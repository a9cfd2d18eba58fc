// Stand-in for Photon PUN 1 (the duel server): in-process, plain.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ExitGames.Client.Photon;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object> { }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour { }

    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnJoinedRoom() { }
    }
}

public enum CustomAuthenticationType { Custom = 0, None = 255 }

public class AuthenticationValues
{
    public CustomAuthenticationType AuthType = CustomAuthenticationType.None;
    internal readonly Dictionary<string, string> Parameters = new Dictionary<string, string>();
    public void AddAuthParameter(string key, string value) { Parameters[key] = value; }
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public class RoomOptions
{
    public bool isVisible = true;
    public int maxPlayers;
    public int EmptyRoomTtl;
}

public class PhotonPlayer
{
    public string name = "";
    public Hashtable customProperties = new Hashtable();

    /// <summary>
    /// expectedValues and webForward are ignored, and nothing is sent to other players.
    /// </summary>
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        foreach (var kv in propertiesToSet.ToList()) customProperties[kv.Key] = kv.Value;
    }
}

public static class PhotonNetwork
{
    public static AuthenticationValues AuthValues;
    public static bool isMessageQueueRunning = true;
    public static PhotonPlayer player = new PhotonPlayer();
    public static bool connected { get; private set; }
    public static bool insideLobby { get; private set; }
    public static bool isMasterClient { get; private set; }

    // Ratings the "server" keeps per user id: new players start at mu 25, sigma 25/3.
    static readonly Dictionary<string, double[]> ratings = new Dictionary<string, double[]>();
    static readonly Queue<KeyValuePair<string, object>> callbacks = new Queue<KeyValuePair<string, object>>();
    static Handler handler;

    // Holds callbacks until the main loop delivers them, as PUN's own message queue does.
    sealed class Handler : UnityEngine.MonoBehaviour
    {
        void Update()
        {
            while (isMessageQueueRunning && callbacks.Count > 0)
            {
                var cb = callbacks.Dequeue();
                foreach (var go in UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>().Select(b => b.gameObject).Distinct().ToList())
                    if (go != null) go.SendMessage(cb.Key, cb.Value);
            }
        }
    }

    static void Queue(string method, object arg = null)
    {
        if (handler == null)
        {
            var go = new UnityEngine.GameObject("PhotonMono");
            UnityEngine.Object.DontDestroyOnLoad(go);
            handler = go.AddComponent<Handler>();
        }
        callbacks.Enqueue(new KeyValuePair<string, object>(method, arg));
    }

    /// <summary>
    /// Contacts no server: it marks the client connected and returns true, where PUN connects
    /// asynchronously using its server settings.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        connected = true;
        if (AuthValues != null && AuthValues.AuthType == CustomAuthenticationType.Custom)
        {
            AuthValues.Parameters.TryGetValue("user", out var user);
            AuthValues.Parameters.TryGetValue("username", out var userName);
            if (!ratings.TryGetValue(user ?? "", out var r)) ratings[user ?? ""] = r = new[] { 25.0, 25.0 / 3 };
            Queue("OnCustomAuthenticationResponse", new Dictionary<string, object> {
                { "name", userName ?? "" },
                { "mu", r[0].ToString(CultureInfo.InvariantCulture) },
                { "sigma", r[1].ToString(CultureInfo.InvariantCulture) } });
        }
        Queue("OnConnectedToMaster");
        return true;
    }

    public static bool JoinLobby(TypedLobby typedLobby)
    {
        if (!connected) return false;
        insideLobby = true;
        Queue("OnJoinedLobby");
        return true;
    }

    // In-process: the local player creates or joins its own copy of the room, so it is the master client.
    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!connected) return false;
        insideLobby = false;
        isMasterClient = true;
        Queue("OnJoinedRoom");
        return true;
    }

    /// <summary>
    /// Queued callbacks are dropped and no disconnect callback follows, unlike PUN, which reports
    /// OnDisconnectedFromPhoton.
    /// </summary>
    public static void Disconnect()
    {
        connected = insideLobby = isMasterClient = false;
        callbacks.Clear();
    }

    /// <summary>
    /// Builds an empty object that only gets a component named like the prefab, ignoring position,
    /// rotation, group and data; PUN loads the prefab from Resources.
    /// </summary>
    public static UnityEngine.GameObject InstantiateSceneObject(string prefabName, UnityEngine.Vector3 position, UnityEngine.Quaternion rotation, int group, object[] data)
    {
        string name = prefabName.Substring(prefabName.LastIndexOf('/') + 1);
        var go = new UnityEngine.GameObject(name);
        var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null && typeof(UnityEngine.Component).IsAssignableFrom(t));
        if (type != null) go.AddComponent(type);
        return go;
    }
}
