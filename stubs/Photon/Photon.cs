// Stand-in for the Photon PUN client and the Photon server, in memory in this process: rooms,
// the lobby list, players, the master client, RPCs and PUN's callbacks, which go by name to every
// active behaviour, as PUN sends them. PhotonServer holds the server's state and the host's part:
// what other clients do (make a room, join or leave the current one).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace ExitGames.Client.Photon
{
    /// <summary>Photon's hashtable: a missing key reads null.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get => TryGetValue(key, out object v) ? v : null;
            set => base[key] = value;
        }
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }

    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnCreatedRoom() { }
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
    }
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting, InitializingApplication }

public class TypedLobby { }

public class PhotonPlayer
{
    public PhotonPlayer(int id, string nickName) { ID = id; NickName = nickName; }
    public int ID { get; }
    public string NickName { get; set; }
    /// <summary>The player's properties, which every client in the room sees.</summary>
    public Hashtable CustomProperties { get; } = new Hashtable();
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        // A null value is kept here as a key holding null, whereas PUN removes that property;
        // nothing is sent to other clients either.
        foreach (var kv in propertiesToSet) CustomProperties[kv.Key] = kv.Value;
    }
    public override string ToString() => "#" + ID + " '" + NickName + "'";
}

public struct PhotonMessageInfo
{
    public PhotonMessageInfo(PhotonPlayer sender, double timestamp, PhotonView view)
    {
        this.sender = sender;
        this.timestamp = timestamp;
        photonView = view;
    }
    public readonly PhotonPlayer sender;
    public readonly double timestamp;
    public readonly PhotonView photonView;
}

public class RoomOptions
{
    public bool IsVisible = true;
    public bool IsOpen = true;
    public byte MaxPlayers;
    public Hashtable CustomRoomProperties;
    public string[] CustomRoomPropertiesForLobby;
}

public class RoomInfo
{
    public string Name { get; internal set; }
    public Hashtable CustomProperties { get; internal set; } = new Hashtable();
    public bool IsOpen { get; set; } = true;
    public bool IsVisible { get; set; } = true;
    public byte MaxPlayers { get; internal set; }
    public int PlayerCount { get; internal set; }
    public override string ToString() => "Room: '" + Name + "' " + PlayerCount + "/" + MaxPlayers;
}

public class Room : RoomInfo
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal PhotonPlayer master;
    internal string[] lobbyKeys = new string[0];
    /// <summary>The scene its master client has loaded through PhotonNetwork.LoadLevel.</summary>
    internal string loadedLevel;
}

public class PhotonView : UnityEngine.MonoBehaviour
{
    public int viewID;
    public PhotonPlayer owner;
    public bool isMine => owner == null || owner == PhotonNetwork.player;

    /// <summary>Calls the [PunRPC] method of that name on this object, for the targets in this process.</summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        // Only a target that includes this client runs anything here, and no call ever reaches
        // another client, whereas PUN also sends All, Others and MasterClient calls across the
        // network to the room.
        bool here = target == PhotonTargets.All || target == PhotonTargets.AllBuffered || target == PhotonTargets.AllViaServer
            || target == PhotonTargets.AllBufferedViaServer || (target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient);
        if (here) Receive(methodName, PhotonNetwork.player, parameters);
    }

    /// <summary>An RPC arriving from the given sender.</summary>
    public void Receive(string methodName, PhotonPlayer sender, params object[] parameters)
    {
        var info = new PhotonMessageInfo(sender, PhotonNetwork.time, this);
        foreach (var b in gameObject.GetComponents<UnityEngine.MonoBehaviour>())
        {
            MethodInfo m = b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == methodName && x.GetCustomAttribute<PunRPC>() != null);
            if (m == null) continue;
            object[] args = m.GetParameters().Length > parameters.Length ? parameters.Append(info).ToArray() : parameters;
            m.Invoke(b, args);
        }
    }
}

public static class PhotonNetwork
{
    public static bool automaticallySyncScene;
    public static ConnectionState connectionState { get; internal set; } = ConnectionState.Disconnected;
    public static bool connected => connectionState == ConnectionState.Connected;
    public static bool insideLobby { get; internal set; }
    public static Room room { get; internal set; }
    public static bool inRoom => room != null;
    public static PhotonPlayer player { get; internal set; } = new PhotonPlayer(1, "Pilot");
    public static PhotonPlayer[] playerList => room != null ? room.players.ToArray() : new[] { player };
    public static PhotonPlayer[] otherPlayers => playerList.Where(p => p != player).ToArray();
    public static bool isMasterClient => room != null && room.master == player;
    /// <summary>The server's clock, which here is the stand-in engine's.</summary>
    public static double time => Time.time;

    public static bool ConnectUsingSettings(string gameVersion)
    {
        // The game version is ignored, and the connection, the lobby join and all their callbacks
        // happen inside this call, whereas PUN connects asynchronously and raises those callbacks
        // on later frames.
        connectionState = ConnectionState.Connected;
        PhotonServer.Dispatch("OnConnectedToMaster");
        JoinLobby();
        return true;
    }

    static void JoinLobby()
    {
        insideLobby = true;
        PhotonServer.Dispatch("OnJoinedLobby");
        PhotonServer.Dispatch("OnReceivedRoomListUpdate");
    }

    /// <summary>The open, visible rooms, with only their lobby properties.</summary>
    public static RoomInfo[] GetRoomList() => !insideLobby ? new RoomInfo[0] : PhotonServer.rooms
        .Where(r => r.IsOpen && r.IsVisible)
        .Select(r =>
        {
            var props = new Hashtable();
            foreach (string key in r.lobbyKeys.Where(k => r.CustomProperties.ContainsKey(k))) props[key] = r.CustomProperties[key];
            return new RoomInfo { Name = r.Name, CustomProperties = props, MaxPlayers = r.MaxPlayers, PlayerCount = r.players.Count };
        }).ToArray();

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!connected || inRoom) return false;
        if (PhotonServer.rooms.Any(r => r.Name == roomName))
        {
            PhotonServer.Dispatch("OnPhotonCreateRoomFailed", new object[] { new object[] { (short)32766, "A game with the specified id already exist." } });
            return true;
        }
        room = PhotonServer.NewRoom(roomName, roomOptions, player);
        insideLobby = false;
        PhotonServer.Dispatch("OnCreatedRoom");
        PhotonServer.Dispatch("OnJoinedRoom");
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (!connected || inRoom) return false;
        Room r = PhotonServer.rooms.FirstOrDefault(x => x.Name == roomName);
        object[] failure = r == null ? new object[] { (short)32758, "Game does not exist" }
            : !r.IsOpen ? new object[] { (short)32764, "Game closed" }
            : r.players.Count >= r.MaxPlayers && r.MaxPlayers > 0 ? new object[] { (short)32765, "Game full" } : null;
        if (failure != null)
        {
            PhotonServer.Dispatch("OnPhotonJoinRoomFailed", new object[] { failure });
            return true;
        }
        r.players.Add(player);
        r.PlayerCount = r.players.Count;
        room = r;
        insideLobby = false;
        PhotonServer.Dispatch("OnJoinedRoom");
        if (automaticallySyncScene && r.loadedLevel != null && !isMasterClient)
            UnityEngine.SceneManagement.SceneManager.LoadScene(r.loadedLevel);
        return true;
    }

    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) =>
        PhotonServer.rooms.Any(r => r.Name == roomName) ? JoinRoom(roomName) : CreateRoom(roomName, roomOptions, typedLobby);

    /// <summary>Loads the scene here, and, with automaticallySyncScene, for those who join the room.</summary>
    public static void LoadLevel(string levelName)
    {
        if (isMasterClient && automaticallySyncScene) room.loadedLevel = levelName;
        UnityEngine.SceneManagement.SceneManager.LoadScene(levelName);
    }

    public static bool LeaveRoom(bool becomeInactive = true)
    {
        if (!inRoom) return false;
        // The player leaves at once and the callbacks run before this returns, whereas in PUN
        // leaving is asynchronous and OnLeftRoom arrives later.
        PhotonServer.RemovePlayer(room, player);
        room = null;
        PhotonServer.Dispatch("OnLeftRoom");
        PhotonServer.Dispatch("OnConnectedToMaster");
        JoinLobby();
        return true;
    }

    public static void Disconnect()
    {
        if (inRoom) PhotonServer.RemovePlayer(room, player);
        room = null;
        insideLobby = false;
        connectionState = ConnectionState.Disconnected;
        PhotonServer.Dispatch("OnDisconnectedFromPhoton");
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        // The object is made only in this process, whereas PUN also has it instantiated on the
        // room's other clients.
        GameObject go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(prefabName), position, rotation);
        PhotonView view = go.GetComponent<PhotonView>();
        if (view != null)
        {
            view.owner = player;
            view.viewID = ++PhotonServer.lastViewID;
        }
        return go;
    }
}

/// <summary>The in-memory Photon server, and the host's part: what other clients do.</summary>
public static class PhotonServer
{
    internal static readonly List<Room> rooms = new List<Room>();
    internal static int lastViewID;
    static int lastPlayerID = 1;

    /// <summary>Sends a PUN callback by name to every active behaviour, as PUN does.</summary>
    internal static void Dispatch(string callback, params object[] args)
    {
        foreach (var b in UnityEngine.Engine.Behaviours())
            if (b.isActiveAndEnabled) UnityEngine.Engine.Call(b, callback, args);
    }

    internal static Room NewRoom(string roomName, RoomOptions options, PhotonPlayer master)
    {
        var r = new Room
        {
            Name = roomName,
            IsOpen = options.IsOpen,
            IsVisible = options.IsVisible,
            MaxPlayers = options.MaxPlayers,
            lobbyKeys = options.CustomRoomPropertiesForLobby ?? new string[0],
            master = master
        };
        if (options.CustomRoomProperties != null)
            foreach (var kv in options.CustomRoomProperties) r.CustomProperties[kv.Key] = kv.Value;
        r.players.Add(master);
        r.PlayerCount = 1;
        rooms.Add(r);
        return r;
    }

    internal static void RemovePlayer(Room r, PhotonPlayer p)
    {
        r.players.Remove(p);
        r.PlayerCount = r.players.Count;
        if (r.players.Count == 0) rooms.Remove(r);
        else if (r.master == p) r.master = r.players.OrderBy(x => x.ID).First();
    }

    /// <summary>Another client makes a room, with the properties its client gives its own player; a client in the lobby sees the list change.</summary>
    public static Room CreateRoomOfOtherClient(string roomName, RoomOptions options, string masterName, string loadedLevel = null, Hashtable masterProperties = null)
    {
        Room r = NewRoom(roomName, options, new PhotonPlayer(++lastPlayerID, masterName));
        if (masterProperties != null) r.master.SetCustomProperties(masterProperties);
        r.loadedLevel = loadedLevel;
        if (PhotonNetwork.insideLobby) Dispatch("OnReceivedRoomListUpdate");
        return r;
    }

    /// <summary>Another client joins the room this client is in.</summary>
    public static PhotonPlayer JoinOtherPlayer(string nickName)
    {
        var p = new PhotonPlayer(++lastPlayerID, nickName);
        PhotonNetwork.room.players.Add(p);
        PhotonNetwork.room.PlayerCount = PhotonNetwork.room.players.Count;
        Dispatch("OnPhotonPlayerConnected", p);
        return p;
    }

    /// <summary>Another client leaves the room this client is in.</summary>
    public static void LeaveOtherPlayer(PhotonPlayer p)
    {
        RemovePlayer(PhotonNetwork.room, p);
        Dispatch("OnPhotonPlayerDisconnected", p);
    }

    /// <summary>A fresh server, and this client disconnected.</summary>
    public static void Reset()
    {
        rooms.Clear();
        PhotonNetwork.room = null;
        PhotonNetwork.insideLobby = false;
        PhotonNetwork.connectionState = ConnectionState.Disconnected;
        PhotonNetwork.automaticallySyncScene = false;
    }
}
