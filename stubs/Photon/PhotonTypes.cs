// Stand-in for Photon PUN and its cloud server: the small PUN types the game uses (rooms, players,
// options, enums, the RPC attribute, the serialization stream and message info, friend info).
using System;
using System.Collections.Generic;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Rooms, players and streams here are plain in-process objects with no network behind them: a room
/// numbers its players' actor IDs from 1 upward, its master client is whichever player holds the
/// lowest actor number, and a serialization stream is a list that writing appends to and reading
/// walks through in order.
/// </summary>
public enum DisconnectCause
{
    DisconnectByServerUserLimit,
    ExceptionOnConnect,
    DisconnectByServerTimeout,
    DisconnectByServerLogic,
    Exception,
    InvalidAuthentication,
    MaxCcuReached,
    InvalidRegion,
    SecurityExceptionOnConnect,
    DisconnectByClientTimeout,
    InternalReceiveException,
    AuthenticationTicketExpired
}

public enum PhotonTargets
{
    All,
    Others,
    MasterClient,
    AllBuffered,
    OthersBuffered,
    AllViaServer,
    AllBufferedViaServer
}

// Marks the methods that PhotonView.RPC may call.
[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public class RoomOptions
{
    public byte MaxPlayers;
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();

    public string Name = "";
}

public class FriendInfo
{
    public string Name { get; internal set; }
    public bool IsOnline { get; internal set; }

    public override string ToString()
    {
        return Name + (IsOnline ? " (online)" : " (offline)");
    }
}

public class PhotonPlayer
{
    readonly bool local;

    internal Room room;

    internal PhotonPlayer(bool isLocal, int id, string name)
    {
        local = isLocal;
        ID = id;
        this.name = name;
    }

    public string name { get; set; }

    // The actor number in the room; -1 while out of a room.
    public int ID { get; internal set; }

    public bool isLocal
    {
        get { return local; }
    }

    // The master client is the room's player with the lowest actor number.
    public bool IsMasterClient
    {
        get { return room != null && room.MasterClient == this; }
    }

    public override string ToString()
    {
        return "#" + ID.ToString("00") + " '" + name + "'";
    }
}

// A room on the in-process server; PhotonNetwork.room is the server's own object.
public class Room
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal int nextActorId = 1;
    readonly Hashtable customProperties = new Hashtable();

    internal Room(string name, byte maxPlayers)
    {
        Name = name;
        MaxPlayers = maxPlayers;
        open = true;
    }

    public string Name { get; private set; }

    public int playerCount
    {
        get { return players.Count; }
    }

    public int PlayerCount
    {
        get { return players.Count; }
    }

    public byte MaxPlayers { get; set; }

    public bool open { get; set; }

    public Hashtable CustomProperties
    {
        get { return customProperties; }
    }

    // Merges props into the room's table; every client in the room hears of it.
    public void SetCustomProperties(Hashtable props)
    {
        if (props == null)
        {
            return;
        }
        Hashtable changed = Merge(props);
        PhotonServer.NotifyPropertiesChanged(this, changed);
    }

    internal bool HasSpace
    {
        get { return players.Count < MaxPlayers; }
    }

    internal PhotonPlayer MasterClient
    {
        get
        {
            PhotonPlayer master = null;
            foreach (PhotonPlayer p in players)
            {
                if (master == null || p.ID < master.ID)
                {
                    master = p;
                }
            }
            return master;
        }
    }

    // Copies props in (a null value removes the key) and returns a snapshot of what was set.
    internal Hashtable Merge(Hashtable props)
    {
        Hashtable changed = new Hashtable();
        foreach (KeyValuePair<object, object> entry in new List<KeyValuePair<object, object>>(props))
        {
            if (entry.Value == null)
            {
                customProperties.Remove(entry.Key);
            }
            else
            {
                customProperties[entry.Key] = entry.Value;
            }
            changed[entry.Key] = entry.Value;
        }
        return changed;
    }

    internal PhotonPlayer AddPlayer(PhotonPlayer player)
    {
        player.ID = nextActorId++;
        player.room = this;
        players.Add(player);
        return player;
    }

    internal void RemovePlayer(PhotonPlayer player)
    {
        players.Remove(player);
        player.room = null;
    }

    public override string ToString()
    {
        return "Room '" + Name + "' " + players.Count + "/" + MaxPlayers + (open ? " open" : " closed");
    }
}

public struct PhotonMessageInfo
{
    readonly double time;
    readonly PhotonPlayer from;
    readonly PhotonView view;

    public PhotonMessageInfo(PhotonPlayer player, double timestamp, PhotonView view)
    {
        from = player;
        time = timestamp;
        this.view = view;
    }

    public double timestamp
    {
        get { return time; }
    }

    public PhotonPlayer sender
    {
        get { return from; }
    }

    public PhotonView photonView
    {
        get { return view; }
    }
}

// One OnPhotonSerializeView pass: writing appends values, reading takes the next one.
public class PhotonStream
{
    readonly bool write;
    readonly List<object> data;
    int readIndex;

    internal PhotonStream(bool write, object[] incoming)
    {
        this.write = write;
        data = incoming == null ? new List<object>() : new List<object>(incoming);
    }

    public bool isWriting
    {
        get { return write; }
    }

    public bool isReading
    {
        get { return !write; }
    }

    public int Count
    {
        get { return data.Count; }
    }

    public void SendNext(object obj)
    {
        if (!write)
        {
            Debug.LogError("PhotonStream: SendNext on a reading stream");
            return;
        }
        data.Add(obj);
    }

    public object ReceiveNext()
    {
        if (write)
        {
            Debug.LogError("PhotonStream: ReceiveNext on a writing stream");
            return null;
        }
        if (readIndex >= data.Count)
        {
            Debug.LogError("PhotonStream: read past the " + data.Count + " values sent");
            return null;
        }
        return data[readIndex++];
    }

    public void Serialize(ref Vector3 value)
    {
        Pass(ref value);
    }

    public void Serialize(ref Quaternion value)
    {
        Pass(ref value);
    }

    public void Serialize(ref float value)
    {
        Pass(ref value);
    }

    public void Serialize(ref int value)
    {
        Pass(ref value);
    }

    // Writing appends the value; reading replaces it with the next one sent.
    void Pass<T>(ref T value)
    {
        if (write)
        {
            data.Add(value);
            return;
        }
        object next = ReceiveNext();
        if (next != null)
        {
            value = next is T ? (T)next : (T)Convert.ChangeType(next, typeof(T));
        }
    }

    internal object[] ToArray()
    {
        return data.ToArray();
    }
}
