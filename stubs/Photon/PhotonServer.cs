// Stand-in for Photon PUN and its cloud server: the in-process server. It holds the rooms, the
// players of the other phones (played by a test or a trial through RemotePlayer), the values each
// view last sent, the stream values waiting for local copies, and the RPCs sent. PhotonNetwork is
// the local client on it.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public static class PhotonServer
{
    class Packet
    {
        public object[] values;
        public double time;
    }

    static readonly List<Room> rooms = new List<Room>();
    static readonly List<RemotePlayer> remotePlayers = new List<RemotePlayer>();
    static readonly Dictionary<PhotonView, object[]> lastSent = new Dictionary<PhotonView, object[]>();
    static readonly Dictionary<PhotonView, Queue<Packet>> pending = new Dictionary<PhotonView, Queue<Packet>>();
    static readonly List<RecordedRpc> rpcs = new List<RecordedRpc>();
    static bool refuseNext;
    static int nextViewId = 1;
    static int roomCounter;

    // The room the local client is in (or joining) on the server side.
    static Room localRoom;

    // Drops everything: rooms, players, sent values, recorded RPCs; the local client is
    // disconnected without callbacks.
    public static void Reset()
    {
        rooms.Clear();
        remotePlayers.Clear();
        lastSent.Clear();
        pending.Clear();
        rpcs.Clear();
        refuseNext = false;
        nextViewId = 1;
        roomCounter = 0;
        localRoom = null;
        PhotonNetwork.ResetClient();
    }

    // The next ConnectUsingSettings fails with OnFailedToConnectToPhoton.
    public static void RefuseNextConnect()
    {
        refuseNext = true;
    }

    // Another phone joins: the local client's room when it is open with space, else any open room
    // with space, else a new open room of 4.
    public static RemotePlayer JoinAsPlayer(string name)
    {
        Room target = null;
        if (localRoom != null && localRoom.open && localRoom.HasSpace)
        {
            target = localRoom;
        }
        else
        {
            target = FindOpenRoom();
        }
        if (target == null)
        {
            target = CreateRoom(null, 4);
        }
        PhotonPlayer player = target.AddPlayer(new PhotonPlayer(false, 0, name));
        RemotePlayer remote = new RemotePlayer(player, target);
        remotePlayers.Add(remote);
        Debug.Log("[PhotonServer] " + player + " joined " + target.Name);
        if (localRoom == target)
        {
            PhotonNetwork.QueueCallback(true, null, "OnPhotonPlayerConnected", player);
        }
        return remote;
    }

    public static IList<Room> Rooms
    {
        get { return rooms.AsReadOnly(); }
    }

    // The other phones' players that are still in a room.
    public static IList<RemotePlayer> RemotePlayers
    {
        get { return remotePlayers.AsReadOnly(); }
    }

    // The room the local client is in or joining; null when in none.
    public static Room LocalRoom
    {
        get { return localRoom; }
    }

    public static PhotonPlayer[] PlayersIn(Room room)
    {
        List<PhotonPlayer> list = new List<PhotonPlayer>(room.players);
        list.Sort((a, b) => a.ID.CompareTo(b.ID));
        return list.ToArray();
    }

    // The values that view last wrote in OnPhotonSerializeView; null when it never wrote.
    public static object[] LastSent(PhotonView view)
    {
        object[] values;
        if (view == null || !lastSent.TryGetValue(view, out values))
        {
            return null;
        }
        return (object[])values.Clone();
    }

    public static IList<RecordedRpc> Rpcs
    {
        get { return rpcs.AsReadOnly(); }
    }

    internal static int NextViewId()
    {
        return nextViewId++;
    }

    internal static bool TakeRefusal()
    {
        bool refuse = refuseNext;
        refuseNext = false;
        return refuse;
    }

    internal static Room FindOpenRoom()
    {
        return rooms.Find(r => r.open && r.HasSpace);
    }

    internal static Room FindRoom(string name)
    {
        return rooms.Find(r => r.Name == name);
    }

    internal static Room CreateRoom(string name, byte maxPlayers)
    {
        roomCounter++;
        if (string.IsNullOrEmpty(name))
        {
            name = "Room" + roomCounter;
        }
        Room room = new Room(name, maxPlayers);
        rooms.Add(room);
        return room;
    }

    internal static void JoinLocal(Room room)
    {
        localRoom = room;
        room.AddPlayer(PhotonNetwork.player);
    }

    internal static void LeaveLocal()
    {
        if (localRoom == null)
        {
            return;
        }
        localRoom.RemovePlayer(PhotonNetwork.player);
        PhotonNetwork.player.ID = -1;
        DropIfEmpty(localRoom);
        localRoom = null;
    }

    internal static void RemoveRemote(RemotePlayer remote, Room room)
    {
        bool wasMaster = remote.Player.IsMasterClient;
        room.RemovePlayer(remote.Player);
        remotePlayers.Remove(remote);
        DropIfEmpty(room);
        Debug.Log("[PhotonServer] " + remote.Player + " left " + room.Name);
        if (localRoom == room)
        {
            PhotonNetwork.QueueCallback(true, null, "OnPhotonPlayerDisconnected", remote.Player);
            if (wasMaster && room.MasterClient != null)
            {
                PhotonNetwork.QueueCallback(true, null, "OnMasterClientSwitched", room.MasterClient);
            }
        }
    }

    static void DropIfEmpty(Room room)
    {
        if (room.players.Count == 0)
        {
            rooms.Remove(room);
        }
    }

    internal static void NotifyPropertiesChanged(Room room, Hashtable changed)
    {
        if (localRoom == room)
        {
            PhotonNetwork.QueueCallback(true, null, "OnPhotonCustomRoomPropertiesChanged", changed);
        }
    }

    internal static int CountPlayers(bool inRoomsOnly)
    {
        int count = remotePlayers.Count;
        if (inRoomsOnly ? localRoom != null : PhotonNetwork.connected)
        {
            count++;
        }
        return count;
    }

    internal static bool IsOnline(string name)
    {
        if (PhotonNetwork.connected && PhotonNetwork.player.name == name)
        {
            return true;
        }
        return remotePlayers.Exists(p => p.Player.name == name);
    }

    internal static void RecordRpc(PhotonView view, string method, PhotonTargets target, object[] parameters)
    {
        rpcs.Add(new RecordedRpc(view.viewID, view.gameObject.name, method, target, (object[])parameters.Clone(),
            PhotonNetwork.player, PhotonNetwork.time));
    }

    internal static void StoreSent(PhotonView view, object[] values)
    {
        lastSent[view] = values;
    }

    internal static void Enqueue(PhotonView view, object[] values)
    {
        Queue<Packet> queue;
        if (!pending.TryGetValue(view, out queue))
        {
            queue = new Queue<Packet>();
            pending[view] = queue;
        }
        queue.Enqueue(new Packet { values = values, time = PhotonNetwork.time });
    }

    internal static bool TakePending(PhotonView view, out object[] values, out double sentAt)
    {
        Queue<Packet> queue;
        if (pending.TryGetValue(view, out queue) && queue.Count > 0)
        {
            Packet packet = queue.Dequeue();
            values = packet.values;
            sentAt = packet.time;
            return true;
        }
        values = null;
        sentAt = 0;
        return false;
    }

    internal static void Forget(PhotonView view)
    {
        lastSent.Remove(view);
        pending.Remove(view);
    }
}

// Another phone in a room, played by a test or a trial.
public class RemotePlayer
{
    readonly List<GameObject> cars = new List<GameObject>();

    internal RemotePlayer(PhotonPlayer player, Room room)
    {
        Player = player;
        Room = room;
    }

    public PhotonPlayer Player { get; private set; }

    // The room it is in; null once it left.
    public Room Room { get; private set; }

    // Spawns this player's car in the local scene as a view it owns (not mine here).
    public GameObject InstantiateCar(string prefabName, Vector3 position, Quaternion rotation)
    {
        if (Room == null)
        {
            Debug.LogError("[PhotonServer] " + Player + " is in no room");
            return null;
        }
        GameObject car = PhotonNetwork.Spawn(prefabName, position, rotation, Player, false);
        if (car != null)
        {
            cars.Add(car);
        }
        return car;
    }

    // The values the local copy's OnPhotonSerializeView reads at the next pass, in the order its
    // scripts read them.
    public void SendStream(GameObject car, params object[] values)
    {
        PhotonView view = car != null ? car.GetComponent<PhotonView>() : null;
        if (view == null)
        {
            Debug.LogError("[PhotonServer] SendStream: no PhotonView on that car");
            return;
        }
        PhotonServer.Enqueue(view, values == null ? new object[0] : (object[])values.Clone());
    }

    // As Room.SetCustomProperties from this phone.
    public void SetRoomProperties(Hashtable props)
    {
        if (Room == null || props == null)
        {
            return;
        }
        Hashtable changed = Room.Merge(props);
        PhotonServer.NotifyPropertiesChanged(Room, changed);
    }

    // Leaves the room; as in PUN, the objects it instantiated go with it.
    public void Leave()
    {
        if (Room == null)
        {
            return;
        }
        Room left = Room;
        Room = null;
        PhotonServer.RemoveRemote(this, left);
        foreach (GameObject car in cars)
        {
            if (car != null)
            {
                PhotonView view = car.GetComponent<PhotonView>();
                if (view != null)
                {
                    PhotonServer.Forget(view);
                }
                Object.Destroy(car);
            }
        }
        cars.Clear();
    }

    public override string ToString()
    {
        return "RemotePlayer " + Player + (Room != null ? " in " + Room.Name : " (left)");
    }
}

// An RPC as the server received it.
public class RecordedRpc
{
    internal RecordedRpc(int viewId, string objectName, string method, PhotonTargets target, object[] parameters,
        PhotonPlayer sender, double time)
    {
        ViewId = viewId;
        ObjectName = objectName;
        Method = method;
        Target = target;
        Parameters = parameters;
        Sender = sender;
        Time = time;
    }

    public int ViewId { get; private set; }
    public string ObjectName { get; private set; }
    public string Method { get; private set; }
    public PhotonTargets Target { get; private set; }
    public object[] Parameters { get; private set; }
    public PhotonPlayer Sender { get; private set; }
    public double Time { get; private set; }

    public override string ToString()
    {
        return Method + " to " + Target + " on view " + ViewId + " (" + ObjectName + ")";
    }
}
