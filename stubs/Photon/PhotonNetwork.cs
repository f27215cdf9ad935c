// Stand-in for Photon PUN and its cloud server: PhotonNetwork, the local client of the in-process
// server (PhotonServer), and the hidden object that delivers its callbacks a frame later and runs
// OnPhotonSerializeView about ten times a second.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PhotonNetwork
{
    class PendingCallback
    {
        public int frame;
        public int session;
        public Action apply;
        public string method;
        public object[] args;
    }

    static readonly List<PendingCallback> callbacks = new List<PendingCallback>();
    static PhotonHandler handler;

    // Each connection has its own session; callbacks of a dropped connection are not delivered.
    static int session = 1;
    static bool isConnected;
    static bool connecting;
    static bool lobby;
    static bool joining;
    static Room currentRoom;
    static PhotonPlayer localPlayer = new PhotonPlayer(true, -1, "");
    static string gameVersion;

    public static bool autoJoinLobby = true;
    public static float BackgroundTimeout = 60f;
    static List<FriendInfo> friends = new List<FriendInfo>();

    public static List<FriendInfo> Friends
    {
        get { return friends; }
    }

    public static bool connected
    {
        get { return isConnected; }
    }

    public static bool insideLobby
    {
        get { return lobby; }
    }

    public static bool inRoom
    {
        get { return currentRoom != null; }
    }

    public static bool isMasterClient
    {
        get { return currentRoom != null && localPlayer.IsMasterClient; }
    }

    public static PhotonPlayer player
    {
        get { return localPlayer; }
    }

    public static Room room
    {
        get { return currentRoom; }
    }

    // The room's players by actor number; only the local player while out of a room.
    public static PhotonPlayer[] playerList
    {
        get
        {
            if (currentRoom == null)
            {
                return new PhotonPlayer[] { localPlayer };
            }
            return PhotonServer.PlayersIn(currentRoom);
        }
    }

    public static PhotonPlayer[] otherPlayers
    {
        get
        {
            if (currentRoom == null)
            {
                return new PhotonPlayer[0];
            }
            List<PhotonPlayer> others = new List<PhotonPlayer>(PhotonServer.PlayersIn(currentRoom));
            others.Remove(localPlayer);
            return others.ToArray();
        }
    }

    public static int countOfPlayers
    {
        get { return PhotonServer.CountPlayers(false); }
    }

    public static int countOfPlayersInRooms
    {
        get { return PhotonServer.CountPlayers(true); }
    }

    public static double time
    {
        // Gives local real time since startup, while PUN gives a time kept in step with the server
        // across clients.
        get { return Time.realtimeSinceStartup; }
    }

    // The server is in process.
    public static int GetPing()
    {
        // Always 0 in this stub, while PUN reports the measured round trip to its server.
        return 0;
    }

    public static bool ConnectUsingSettings(string version)
    {
        if (isConnected || connecting)
        {
            Debug.Log("ConnectUsingSettings() failed: can only connect while disconnected");
            return false;
        }
        gameVersion = version;
        session++;
        connecting = true;
        if (PhotonServer.TakeRefusal())
        {
            QueueCallback(true, () => { connecting = false; }, "OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
            return true;
        }
        QueueCallback(true, () => { connecting = false; isConnected = true; }, "OnConnectedToPhoton");
        if (autoJoinLobby)
        {
            QueueCallback(true, () => { lobby = true; }, "OnJoinedLobby");
        }
        else
        {
            QueueCallback(true, null, "OnConnectedToMaster");
        }
        return true;
    }

    public static void Disconnect()
    {
        if (!isConnected && !connecting)
        {
            return;
        }
        bool wasInRoom = currentRoom != null;
        PhotonServer.LeaveLocal();
        Drop();
        if (wasInRoom)
        {
            QueueCallback(false, null, "OnLeftRoom");
        }
        QueueCallback(false, null, "OnDisconnectedFromPhoton");
    }

    public static bool JoinRandomRoom()
    {
        if (!CanJoin("JoinRandomRoom"))
        {
            return false;
        }
        Room found = PhotonServer.FindOpenRoom();
        if (found == null)
        {
            object[] codeAndMsg = new object[] { (short)32760, "No match found" };
            QueueCallback(true, null, "OnPhotonRandomJoinFailed", new object[] { codeAndMsg });
            return true;
        }
        EnterRoom(found, false);
        return true;
    }

    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!CanJoin("JoinOrCreateRoom"))
        {
            return false;
        }
        Room existing = string.IsNullOrEmpty(roomName) ? null : PhotonServer.FindRoom(roomName);
        if (existing == null)
        {
            // A MaxPlayers of 0 becomes 4 here, while in Photon a MaxPlayers of 0 means the room
            // has no player limit.
            byte max = roomOptions != null && roomOptions.MaxPlayers > 0 ? roomOptions.MaxPlayers : (byte)4;
            EnterRoom(PhotonServer.CreateRoom(roomName, max), true);
        }
        else if (!existing.open || !existing.HasSpace)
        {
            object[] codeAndMsg = existing.open
                ? new object[] { (short)32765, "Game full" }
                : new object[] { (short)32764, "Game closed" };
            QueueCallback(true, null, "OnPhotonJoinRoomFailed", new object[] { codeAndMsg });
        }
        else
        {
            EnterRoom(existing, false);
        }
        return true;
    }

    // Answers from the server which of these names is online.
    public static bool FindFriends(string[] friendsToFind)
    {
        if (!isConnected)
        {
            Debug.LogError("FindFriends failed: not connected");
            return false;
        }
        List<FriendInfo> found = new List<FriendInfo>();
        if (friendsToFind != null)
        {
            foreach (string name in friendsToFind)
            {
                found.Add(new FriendInfo { Name = name, IsOnline = PhotonServer.IsOnline(name) });
            }
        }
        QueueCallback(true, () => { friends = found; }, "OnUpdatedFriendList");
        return true;
    }

    /// <summary>
    /// Out of a room this stub spawns the prefab locally with no owner, while PUN logs an error and
    /// returns null. The group argument is ignored.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        // Out of a room the object is the local phone's alone.
        return Spawn(prefabName, position, rotation, currentRoom != null ? localPlayer : null, false);
    }

    /// <summary>
    /// The data and group arguments are ignored here, while PUN hands data to the new view. Out of
    /// a room this stub spawns the object anyway, while PUN fails.
    /// </summary>
    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        if (currentRoom != null && !isMasterClient)
        {
            Debug.LogError("InstantiateSceneObject: only the master client may create scene objects");
            return null;
        }
        return Spawn(prefabName, position, rotation, null, currentRoom != null);
    }

    internal static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, PhotonPlayer owner, bool sceneObject)
    {
        GameObject prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null)
        {
            Debug.LogError("PhotonNetwork: no prefab \"" + prefabName + "\" in Resources");
            return null;
        }
        return UnityEngine.Object.Spawn(prefab, position, rotation, go =>
        {
            PhotonView view = go.GetComponent<PhotonView>();
            if (view == null)
            {
                view = go.AddComponent<PhotonView>();
            }
            view.SetOwner(owner, sceneObject);
            view.viewID = PhotonServer.NextViewId();
        });
    }

    static bool CanJoin(string call)
    {
        if (!isConnected || currentRoom != null || joining)
        {
            Debug.LogError(call + " failed: the client must be connected and out of a room");
            return false;
        }
        return true;
    }

    static void EnterRoom(Room target, bool created)
    {
        joining = true;
        PhotonServer.JoinLocal(target);
        Action apply = () =>
        {
            joining = false;
            lobby = false;
            currentRoom = target;
        };
        if (created)
        {
            QueueCallback(true, apply, "OnCreatedRoom");
        }
        QueueCallback(true, apply, "OnJoinedRoom");
    }

    // Queues a callback for every active script, delivered next frame. A callback tied to the
    // connection is dropped when the client disconnects before it arrives.
    internal static void QueueCallback(bool tiedToConnection, Action apply, string method, params object[] args)
    {
        EnsureHandler();
        callbacks.Add(new PendingCallback
        {
            frame = Time.frameCount,
            session = tiedToConnection ? session : 0,
            apply = apply,
            method = method,
            args = args ?? new object[0]
        });
    }

    static void EnsureHandler()
    {
        if (handler == null)
        {
            GameObject go = new GameObject("PhotonMono");
            handler = go.AddComponent<PhotonHandler>();
            UnityEngine.Object.DontDestroyOnLoad(go);
        }
    }

    internal static void DeliverCallbacks()
    {
        int frame = Time.frameCount;
        List<PendingCallback> due = callbacks.FindAll(c => c.frame != frame);
        if (due.Count == 0)
        {
            return;
        }
        callbacks.RemoveAll(c => c.frame != frame);
        foreach (PendingCallback c in due)
        {
            if (c.session != 0 && c.session != session)
            {
                continue;
            }
            if (c.apply != null)
            {
                c.apply();
            }
            Engine.Broadcast(c.method, c.args);
        }
    }

    // One pass of OnPhotonSerializeView: views that are mine write, the others read what the
    // server holds for them.
    internal static void RunSerialization()
    {
        if (!isConnected || currentRoom == null)
        {
            return;
        }
        foreach (PhotonView view in UnityEngine.Object.FindObjectsOfType<PhotonView>())
        {
            if (view == null || !view.gameObject.activeInHierarchy)
            {
                continue;
            }
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach (MonoBehaviour script in view.gameObject.GetComponents<MonoBehaviour>())
            {
                if (script != null && PhotonView.HasMethod(script.GetType(), "OnPhotonSerializeView"))
                {
                    scripts.Add(script);
                }
            }
            if (scripts.Count == 0)
            {
                continue;
            }
            if (view.isMine)
            {
                PhotonStream stream = new PhotonStream(true, null);
                PhotonMessageInfo info = new PhotonMessageInfo(localPlayer, time, view);
                SendToScripts(scripts, stream, info);
                PhotonServer.StoreSent(view, stream.ToArray());
            }
            else
            {
                object[] values;
                double sentAt;
                while (PhotonServer.TakePending(view, out values, out sentAt))
                {
                    PhotonStream stream = new PhotonStream(false, values);
                    PhotonMessageInfo info = new PhotonMessageInfo(view.owner, sentAt, view);
                    SendToScripts(scripts, stream, info);
                }
            }
        }
    }

    static void SendToScripts(List<MonoBehaviour> scripts, PhotonStream stream, PhotonMessageInfo info)
    {
        foreach (MonoBehaviour script in scripts)
        {
            if (script != null)
            {
                Engine.Send(script, "OnPhotonSerializeView", stream, info);
            }
        }
    }

    // Out of the connection: what is still queued for it is not delivered.
    static void Drop()
    {
        session++;
        isConnected = false;
        connecting = false;
        lobby = false;
        joining = false;
        currentRoom = null;
    }

    // Back to a fresh, disconnected client with nothing pending (PhotonServer.Reset).
    internal static void ResetClient()
    {
        callbacks.Clear();
        Drop();
        localPlayer = new PhotonPlayer(true, -1, "");
        gameVersion = null;
        autoJoinLobby = true;
        BackgroundTimeout = 60f;
        friends = new List<FriendInfo>();
    }
}

// PUN's hidden "PhotonMono" object: delivers the queued callbacks and drives serialization.
internal sealed class PhotonHandler : MonoBehaviour
{
    const float SerializeInterval = 0.1f;
    float lastSerialize = float.NegativeInfinity;

    void Update()
    {
        PhotonNetwork.DeliverCallbacks();

        float now = Time.realtimeSinceStartup;
        if (now < lastSerialize)
        {
            lastSerialize = float.NegativeInfinity;
        }
        if (now - lastSerialize >= SerializeInterval - 0.0001f)
        {
            lastSerialize = now;
            PhotonNetwork.RunSerialization();
        }
    }
}
