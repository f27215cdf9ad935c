///a basic photon client: 
/// - connects to Photon
/// - creates a room when joining a random room fails
///
/// make sure to set the game version (in the Connect method) to let users only find rooms with the same version.

using System;
using System.Linq;
using System.Collections.Generic;

using ExitGames.Client.Photon;

using UnityEngine;

public class ConnectPhoton : MonoBehaviour
{
    #region Public Class Constructors

    public virtual void Start()
    {

        // With automatic lobby joining on, a successful connect leads to OnJoinedLobby.
        PhotonNetwork.autoJoinLobby = true;

    }

    public virtual void Update()
    {

       

    }




    #endregion

    #region Public Variables

    public bool AutoConnect = true;

    public byte Version = 1;
    private bool ConnectInUpdate = true;

    #endregion

    public static ConnectPhoton instance;
    public static string MultiPlayer_PLayer_Name=string.Empty;
    public bool needToCallBackOnConnect;

    /// <summary>
    /// Only the first instance is stored in instance, but DontDestroyOnLoad runs for every copy.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
       
        DontDestroyOnLoad(gameObject);
    }


    /// <summary>
    /// Does nothing while already connected.
    /// </summary>
    public void Connect()
    {
        if (!PhotonNetwork.connected)
        {
            ConnectInUpdate = false;
            PhotonNetwork.ConnectUsingSettings(Version.ToString()); // version of the game/demo. used to separate older clients from newer ones (e.g. if incompatible)
            // A one-second background timeout is applied after the connect request is made.
            PhotonNetwork.BackgroundTimeout = 1f;
            Debug.Log("Photon connet called");
        }
    }

    /// <summary>
    /// PUN callback reporting a successful connection to GameManager; OnFailedToConnectToPhoton
    /// reports the failure case.
    /// </summary>
    public void OnConnectedToPhoton()
    {
        print("OnConnectedToPhoton  ");
        print("on connected to server call connect photon gs");
        GameManager.instance.onConnectToPhoton(true);
    }

    public virtual void OnJoinedLobby()
    {
        Debug.Log("OnJoinedLobby(). This client is connected and does get a room-list, which gets stored as PhotonNetwork.GetRoomList(). This script now calls: PhotonNetwork.JoinRandomRoom();" + needToCallBackOnConnect);
    }

    /// <summary>
    /// When random matchmaking finds no room, a new one is requested under a random name formed
    /// from a float between 0 and 1000000, capped at GameManager.MaxNoOfPlayer players.
    /// </summary>
    public virtual void OnPhotonRandomJoinFailed()
    {
        RoomOptions option = new RoomOptions();
        option.MaxPlayers = GameManager.MaxNoOfPlayer;
        PhotonNetwork.JoinOrCreateRoom(UnityEngine.Random.Range(0f, 1000000f).ToString(), option, TypedLobby.Default); // ok, no room available -> we need to create one. maybe also use the same lobby type here? e.g. when using more lobbies
    }

    /// <summary>
    /// Every change to the room's custom properties rebuilds the multiplayer scoreboard.
    /// </summary>
    void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
    {

        Debug.Log("cust prop changed " + propertiesThatChanged.Count);        
        declareResult();
    }

    void declareResult()
    {
        // Skipped in offline fake multiplayer games and while no result has been posted.
        if (!GameManager.instance.isFakeMultiPlayerGame && PhotonNetwork.room.CustomProperties.Count >= 1)
        {
            Hashtable hp = PhotonNetwork.room.CustomProperties;


            List<System.Collections.DictionaryEntry> myList = GameManager.instance.sortHashTable(hp);
            int I = 0;

            // While fewer results than the expected player count (default 2) have arrived, the
            // next empty slot shows a waiting message.
            if (PlayerPrefs.GetInt("Players",2) > PhotonNetwork.room.CustomProperties.Count)
            {
                InGameNotifier.ins.MP_ScoreBoard.transform.FindChild("Player_" + (myList.Count + 1) +
                                            "_Name").GetComponent<UILabel>().text = "Wait for this player to finish";
            }

            string oldString = string.Empty;
            foreach (System.Collections.DictionaryEntry entry in myList)
            {
                
                // A key equal to the previous one is skipped without advancing I, so it takes no
                // slot.
                if(oldString==entry.Key.ToString())
                {
                    
                }
                else
                {
                    oldString = entry.Key.ToString();

                Debug.Log(entry.Key + ":" + entry.Value);
                InGameNotifier.ins.MP_ScoreBoard.transform.FindChild("Player_" + (I + 1) +
                                       "_Name").GetComponent<UILabel>().text = entry.Key + "";
                // Each value must be a boxed double or the cast throws. The time is truncated to
                // two decimals: 12.3456 becomes 1234, then 12.34.
                float num = (int)(((double)entry.Value) * 100) / 100f;
                InGameNotifier.ins.MP_ScoreBoard.transform.FindChild("Player_" + (I + 1) +
                                            "_Time").GetComponent<UILabel>().text = "" + num + " Sec";

                // The local user earns 500 coins for first, 200 for second and 50 for third. Each
                // reward is guarded by its own coinss flag, so repeated property updates do not
                // pay it again.
                if(I==0 && PlayerPrefs.GetString("Username","")==entry.Key.ToString()&& PlayerPrefs.GetInt("coinss1",0)==0)
                {
                    PlayerPrefs.SetInt("coinss1",1);
                    PlayerPrefs.SetInt("coins1", PlayerPrefs.GetInt("coins1", 5000) + 500);
                }
                if (I == 1 && PlayerPrefs.GetString("Username", "") == entry.Key.ToString() && PlayerPrefs.GetInt("coinss2", 0) == 0)
                    {
                        PlayerPrefs.SetInt("coinss2", 1);
                        PlayerPrefs.SetInt("coins1", PlayerPrefs.GetInt("coins1", 5000) + 200);
                    }

                if (I == 2 && PlayerPrefs.GetString("Username", "") == entry.Key.ToString() && PlayerPrefs.GetInt("coinss3", 0) == 0)
                    {
                        PlayerPrefs.SetInt("coinss3", 1);
                        PlayerPrefs.SetInt("coins1", PlayerPrefs.GetInt("coins1", 5000) + 50);
                    }

                I++;
            }

            }
            // Once every expected player has a result, the expected count returns to 2 and the
            // property table is cleared.
            if (PlayerPrefs.GetInt("Players", 2) == PhotonNetwork.room.CustomProperties.Count)
            {
                PlayerPrefs.SetInt("Players",2);
                PhotonNetwork.room.CustomProperties.Clear();
            }
        }
    }
    /// <summary>
    /// Reports the failure to GameManager and drops any pending connect callback.
    /// </summary>
    public virtual void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        GameManager.instance.onConnectToPhoton(false);
        needToCallBackOnConnect = false;

        Debug.LogError("OnFailedToConnectToPhoton Cause: " + cause);
    }

    public void OnJoinedRoom()
    {
        Debug.Log("OnJoinedRoom() called by PUN. Now this client is in a room. From here on, your game would be running. For reference, all callbacks are listed in enum: PhotonNetworkingMessage");
        Debug.Log("Room joined " + PhotonNetwork.room.Name + " " + PhotonNetwork.countOfPlayers + " " + PhotonNetwork.countOfPlayersInRooms + " " + PhotonNetwork.room.PlayerCount);

        // The player's network name is set before GameManager is told about the joined room.
        PhotonNetwork.player.name = MultiPlayer_PLayer_Name;
        GameManager.instance.OnJoinRoom();
    }
    public void OnLeftRoom()
    {
        Debug.Log("fdasfdasfdsfadsfadsfadsfdasf::PlayerData OnLeftRoom room " + MultiPlayer_PLayer_Name);
        // Leaving a room also disconnects from Photon entirely.
        PhotonNetwork.Disconnect();
    }

    public static void JoinOrCreateRoom(string name,RoomOptions option)
    {
        PhotonNetwork.JoinOrCreateRoom(name, option, null);
    }

    /// <summary>
    /// Matches by player ID against the other players currently known in the room.
    /// </summary>
    public bool isPlayerOnline(PhotonPlayer otherPlayer)
    {
        foreach(PhotonPlayer item in PhotonNetwork.otherPlayers)
        {
            if (item.ID == otherPlayer.ID)
                return true;
        }

        return false;
    }
    public void OnPhotonPlayerDisconnected(PhotonPlayer otherplayer)
    {
        if ((otherplayer != PhotonNetwork.player) && (PhotonNetwork.room.playerCount == 1))
        {

        }
    }

    Action friendsListUpdateCallback;
    /// <summary>
    /// Only one callback is kept, so a second request before the first reply replaces the earlier
    /// callback; a null callback means nothing runs.
    /// </summary>
    public void UpdateFriendsList(string[] friendslist, Action callback = null)
    {
        friendsListUpdateCallback = callback;
        PhotonNetwork.FindFriends(friendslist);
    }

    void OnUpdatedFriendList()
    {
        if (friendsListUpdateCallback != null)
            friendsListUpdateCallback();
    }

    public void OnDisconnectedFromPhoton()
    {
        Debug.Log("OnDisconnectedFromPhoton");
    }
}
