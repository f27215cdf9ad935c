/*
 * Runs the race session: it connects through Photon, loads the race scene, and waits in a room for
 * opponents. It then starts a networked race, or falls back to a local AI opponent when no one
 * else joins. Control runs through ConnectToPhoton, onConnectToPhoton, a load coroutine,
 * OnJoinRoom and checkToStartMultiplayer, then either StartGameOverNetwork over RPC or
 * StartGameWithAi. During a multiplayer race, Update ranks the player cars by z position every
 * frame. As the environment resets, the master client spawns traffic cars over the network. Other
 * scripts reach this class through the static instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {
	public static GameManager instance;

	public const int MaxNoOfPlayer = 4;

	public bool isMultiPlayerMode;
	/// <summary>
	/// True when the race is against a local AI car instead of remote players; the AI fallback
	/// paths set it and a networked race start clears it.
	/// </summary>
	public bool isFakeMultiPlayerGame;

	public int playerStartLane;

	/// <summary>
	/// Update writes only the z component, taken from the leading car as traced there; being
	/// static, it is read without an instance.
	/// </summary>
	public static Vector3 Lastplayerzpos;
	public static Vector3 car1pos;
	public static Vector3 car2pos;
	public static Vector3 car3pos;

	public double raceStartTime;
	public double raceFinishTime;

	/// <summary>
	/// lastCarNo counts every traffic car spawned by createAiCarsOnEnvTrack and picks the next
	/// prefab; aiLane is the random lane drawn for each spawned pair.
	/// </summary>
	int aiLane, lastCarNo;

	/// <summary>
	/// Player cars being ranked; Update shrinks it to the Player-tagged objects still present.
	/// </summary>
	public TransformCarController[] allCars;
	RoomOptions options;
	bool iam;
	float tiim;
	bool isNetworkRaceStarted;
	public MultiPlayer_AiController AiCarMultiPLayer;
	public int rr;
	/// <summary>
	/// Name shown on the local AI car, built in Start from rr; for example, rr 4821 gives
	/// guest4821.
	/// </summary>
	public string Multiplayer_Ai_Name;
	public void Awake()
	{
		instance = this;
	}

	void Start()
	{
		rr = Random.Range(1,99999);
		Multiplayer_Ai_Name = "guest"+rr;
	}

	public void OnEnvironMentReset(float val)
	{
		print("Environment rest to " + val);

		// Traffic is spawned only in a real networked race, only by the master client, and only
		// before the game ends.
		if (instance.isMultiPlayerMode && !InGameNotifier.ins.isGameEnd) {  
			if(!instance.isFakeMultiPlayerGame)
			{
				if (PhotonNetwork.isMasterClient) 
				{
					
					createAiCarsOnEnvTrack (val);
				} 
			}
		}
	}
		
	/// <summary>
	/// Spawns two networked traffic cars ahead of startVal. Consecutive lastCarNo values mod 7 pick
	/// prefabs AICar00 to AICar06 in rotation, and each prefab gets its own y offset; 0 and 6 keep
	/// -0.144. Example: lastCarNo 6 gives a = 6 and b = 0 and leaves lastCarNo at 8.
	/// </summary>
	public void createAiCarsOnEnvTrack(float startVal)
	{
		float minX;
		minX = -5;
		int a, b;
		a = lastCarNo % 7;
		lastCarNo++;
		b = lastCarNo % 7;
		lastCarNo++;

		float posy1 = -0.144f;
		float posy2 = -0.144f;
		if (a == 2) {
			posy1 = -0.064f;
		} else if (a == 5) {
			posy1 = -0.08f;
		}
		if (b == 2) {
			posy2 = -0.064f;
		} else if (b == 5) {
			posy2 = -0.08f;
		}
		if (a == 1) 
		{
			posy1 = -0.05f;
		}
		else if (a == 4) 
		{
			posy1 = -0.036f;
		}
		if (b == 1) 
		{
			posy2 = -0.05f;
		}
		else if (b == 4) 
		{
			posy2 = -0.036f;
		}

		if (a == 3) {
			posy1 = -0.11f;
		}
		if (b == 3) {
			posy2 = -0.11f;
		}

		// Integer Range(1,3) yields 1 or 2, so the first car lands at x -3 or -1 and the second,
		// two lanes over, at x 1 or 3. The second also spawns further ahead, 25 to 40 units past
		// startVal instead of 8 to 18.
		aiLane = Random.Range (1,3);

		 PhotonNetwork.Instantiate ("TrafficCar/AICar0" + a, 
			new Vector3 
			(
				minX + aiLane * 2, 
				posy1, 
				startVal + Random.Range (8f, 18f)
			),
			Quaternion.identity, 0);

		PhotonNetwork.Instantiate ("TrafficCar/AICar0" + b, 
			new Vector3 
			(
				minX + (aiLane+2) * 2, 
				posy2, 
				startVal + Random.Range (25f, 40f)
			),
			Quaternion.identity, 0);

		print ("created cars on track " + a + " " + b);
	}

	void Update()
	{
		if (isMultiPlayerMode) {
			if (PlayerCarsManager.ins != null && PlayerCarsManager.ins.isRaceStarted) {

				// When a player object has gone, allCars is rebuilt from the remaining tagged
				// objects so that the indexing below stays in range.
				if (allCars.Length > GameObject.FindGameObjectsWithTag ("Player").Length) {
					GameObject[] players = GameObject.FindGameObjectsWithTag ("Player");
					instance.allCars = new TransformCarController[players.Length];
					for (int i = 0; i < instance.allCars.Length; i++) {
						instance.allCars [i] = players [i].GetComponent<TransformCarController> ();
					}
				}
				// With two cars the leader shows 1. Lastplayerzpos sits 5 behind the leader when
				// the gap exceeds 100, otherwise 105 behind. Example: leader at 500 and the other
				// at 350 gives 495; with the other at 450 it gives 395.
				if (allCars.Length == 2) {//2 player
					car1pos.z = allCars [0].transform.position.z;
					car2pos.z = allCars [1].transform.position.z;
					if (allCars [0].transform.position.z > allCars [1].transform.position.z) {//player 1 leading
						allCars [0].setPlayerPositionOnCar ("1");
						allCars [1].setPlayerPositionOnCar ("2");
						float playersZPosDiff = Mathf.Abs(allCars [0].transform.position.z - allCars [1].transform.position.z);
						if (playersZPosDiff > 100) {
							Lastplayerzpos.z = allCars [0].transform.position.z -5;
						} else {
							Lastplayerzpos.z = allCars [0].transform.position.z -105;
						}
					} else {
						allCars [0].setPlayerPositionOnCar ("2");
						allCars [1].setPlayerPositionOnCar ("1");
						float playersZPosDiff = Mathf.Abs (allCars [1].transform.position.z - allCars [0].transform.position.z);
						if (playersZPosDiff > 100) {
							Lastplayerzpos.z = allCars [1].transform.position.z -5;
						} else {
							Lastplayerzpos.z = allCars [1].transform.position.z -105;
						}
					}
				} else if (allCars.Length > 2) {//only 3 player game
					car1pos.z = allCars [0].transform.position.z;
					car2pos.z = allCars [1].transform.position.z;
					car3pos.z = allCars [2].transform.position.z;

					// Here Lastplayerzpos is the leader's own z, taken from the first three cars
					// only.
					Lastplayerzpos.z = Mathf.Max (allCars [0].transform.position.z, allCars [1].transform.position.z, allCars [2].transform.position.z);

					// Rank is 1 plus the number of cars strictly ahead, so tied cars share a rank:
					// z values 10, 20 and 20 give positions 3, 1 and 1.
					for (int i = 0; i < allCars.Length; i++) {
						int pos = 1;
						for (int j = 0; j < allCars.Length; j++) {
							if (allCars [i].transform.position.z < allCars [j].transform.position.z) {
								pos++;
							}
						}
						allCars [i].setPlayerPositionOnCar ("" + pos);
					}
				}
			}
		}
	}

	/// <summary>
	/// Goes straight to onConnectToPhoton(true) when already connected; otherwise connecting is
	/// left to ConnectPhoton.
	/// </summary>
	public void ConnectToPhoton()
	{
		if (PhotonNetwork.connected) {
			onConnectToPhoton (true);
		} else {
			ConnectPhoton.instance.Connect ();
		}
	}

	IEnumerator loadLevel()
	{
		yield return Application.LoadLevelAsync (1);

		print ("loaded level " + PhotonNetwork.insideLobby + " " + PhotonNetwork.connected);

		if (PhotonNetwork.connected && PhotonNetwork.insideLobby) {
			PhotonNetwork.JoinRandomRoom ();
		} 
		else 
		{
			yield return new WaitUntil (() => PhotonNetwork.insideLobby);
			PhotonNetwork.JoinRandomRoom ();
		}

	}

	IEnumerator loadLevelAI()
	{
		yield return Application.LoadLevelAsync (1);
		// Offline fallback: once the scene has loaded, it leaves Photon and starts the AI race 3
		// seconds later. Invoke finds StartGameWithAi by its name string, so renaming that method
		// breaks this call.
		PhotonNetwork.Disconnect ();
		isFakeMultiPlayerGame = true;
		Invoke ("StartGameWithAi", 3f);
	}

	public void onConnectToPhoton(bool status)
	{
		print ("On connected to photon" + status); 

		if (!status) {
			
			StartCoroutine (loadLevelAI ());
		}

		if (status) {
			StartCoroutine (loadLevel ());
		}
	}

	void OnGUI()
	{
	}

	public void OnJoinRoom()
	{
		// The start lane is the player count plus one, wrapping to 1 in a full room: 2 players
		// gives lane 3, and 4 players gives lane 1.
		if (PhotonNetwork.room.playerCount == MaxNoOfPlayer) {
			playerStartLane = 1;
		} else {
			playerStartLane = PhotonNetwork.room.playerCount + 1;
		}
		print ("OnJoinRoom car " + PhotonNetwork.room.playerCount + " " + playerStartLane);
		if (PhotonNetwork.room.PlayerCount <= 1) {
			print ("I am alone, Waiting for opponent"); 

		}
		StartCoroutine (checkToStartMultiplayer ());

	}

	IEnumerator checkToStartMultiplayer()
	{
		isNetworkRaceStarted = false;
		// Gives others 10 seconds to join, then closes the room so that nobody joins mid-race.
		yield return new WaitForSeconds (10);

		PhotonNetwork.room.open = false;
		if (PhotonNetwork.room.playerCount > 1) {
			// With opponents present, the start RPC goes to every client, this one included, after
			// 5 more seconds.
			isFakeMultiPlayerGame = false;
			//start game
			StartCoroutine (CallMethodWithDelay (5.0f, () => CallRpcMethod ("StartGameOverNetwork", null)));

		} else {
			//disconnect
			PhotonNetwork.Disconnect ();
			isFakeMultiPlayerGame = true;
			Invoke ("StartGameWithAi", 3f);
		}
	}

	/// <summary>
	/// RPC that begins the networked race on each client. Only the master client spawns the fixed
	/// opening traffic, as room-owned scene objects, so each car exists once for everyone.
	/// </summary>
	[PunRPC]
	public void StartGameOverNetwork() {
		
		// The isNetworkRaceStarted guard keeps a repeated start RPC from respawning the opening
		// traffic.
		if (!isNetworkRaceStarted) {
			InGameNotifier.ins.startNetworkRaceInGame ();
			if (PhotonNetwork.player.IsMasterClient) {
				PhotonNetwork.InstantiateSceneObject ("TrafficCar/AICar00", new Vector3 (-3f, -0.14f, 56f), Quaternion.identity, 0, null);
				PhotonNetwork.InstantiateSceneObject ("TrafficCar/AICar01", new Vector3 (-1f, -0.05f, 92f), Quaternion.identity, 0, null);
				PhotonNetwork.InstantiateSceneObject ("TrafficCar/AICar02", new Vector3 (1f, -0.036f, 136f), Quaternion.identity, 0, null);
				PhotonNetwork.InstantiateSceneObject ("TrafficCar/AICar03", new Vector3 (3f, -0.011f, 84f), Quaternion.identity, 0, null);
				PhotonNetwork.InstantiateSceneObject ("TrafficCar/AICar04", new Vector3 (-3f, -0.036f, 109f), Quaternion.identity, 0, null);
				PhotonNetwork.InstantiateSceneObject ("TrafficCar/AICar05", new Vector3 (3f, -0.08f, 130f), Quaternion.identity, 0, null);
				PhotonNetwork.InstantiateSceneObject ("TrafficCar/AICar00", new Vector3 (-3f, -0.14f, 166f), Quaternion.identity, 0, null);
				PhotonNetwork.InstantiateSceneObject ("TrafficCar/AICar01", new Vector3 (-1f, -0.05f, 212f), Quaternion.identity, 0, null);
				PhotonNetwork.InstantiateSceneObject ("TrafficCar/AICar02", new Vector3 (1f, -0.036f, 236f), Quaternion.identity, 0, null);
				PhotonNetwork.InstantiateSceneObject ("TrafficCar/AICar03", new Vector3 (1f, -0.011f, 194f), Quaternion.identity, 0, null);
				PhotonNetwork.InstantiateSceneObject ("TrafficCar/AICar04", new Vector3 (-3f, -0.036f, 309f), Quaternion.identity, 0, null);
				PhotonNetwork.InstantiateSceneObject ("TrafficCar/AICar05", new Vector3 (3f, -0.08f, 230f), Quaternion.identity, 0, null);
				PhotonNetwork.InstantiateSceneObject ("TrafficCar/AICar00", new Vector3 (-1f, -0.14f, 360f), Quaternion.identity, 0, null);
				PhotonNetwork.InstantiateSceneObject ("TrafficCar/AICar01", new Vector3 (-1f, -0.05f, 292f), Quaternion.identity, 0, null);
				PhotonNetwork.InstantiateSceneObject ("TrafficCar/AICar02", new Vector3 (1f, -0.036f, 336f), Quaternion.identity, 0, null);
				PhotonNetwork.InstantiateSceneObject ("TrafficCar/AICar03", new Vector3 (3f, -0.011f, 374f), Quaternion.identity, 0, null);
				PhotonNetwork.InstantiateSceneObject ("TrafficCar/AICar04", new Vector3 (-3f, -0.036f, 409f), Quaternion.identity, 0, null);
				PhotonNetwork.InstantiateSceneObject ("TrafficCar/AICar05", new Vector3 (3f, -0.08f, 430f), Quaternion.identity, 0, null);
				PhotonNetwork.InstantiateSceneObject ("TrafficCar/AICar00", new Vector3 (-3f, -0.14f, 456f), Quaternion.identity, 0, null);
				PhotonNetwork.InstantiateSceneObject ("TrafficCar/AICar01", new Vector3 (-1f, -0.05f, 592f), Quaternion.identity, 0, null);
				PhotonNetwork.InstantiateSceneObject ("TrafficCar/AICar02", new Vector3 (1f, -0.036f, 536f), Quaternion.identity, 0, null);
				PhotonNetwork.InstantiateSceneObject ("TrafficCar/AICar03", new Vector3 (3f, -0.011f, 674f), Quaternion.identity, 0, null);
				PhotonNetwork.InstantiateSceneObject ("TrafficCar/AICar04", new Vector3 (-3f, -0.036f, 609f), Quaternion.identity, 0, null);
				PhotonNetwork.InstantiateSceneObject ("TrafficCar/AICar05", new Vector3 (3f, -0.08f, 730f), Quaternion.identity, 0, null);
				PhotonNetwork.InstantiateSceneObject ("TrafficCar/AICar06", new Vector3 (-1f, -0.14f, 154f), Quaternion.identity, 0, null);
			}
		}
		isNetworkRaceStarted = true;

	}

	/// <summary>
	/// Starts the offline race against one local AI car. val from Range(1,7) is 1 to 6 and picks
	/// prefab Car0{val}_Ai from Resources; the AI car gets the guest name and shows position 1.
	/// </summary>
	public void StartGameWithAi()
	{
		InGameNotifier.ins.startNetworkRaceInGame ();
		print ("start fake player game");
		int val = Random.Range(1, 7);
		print ("RANDOM INT IS: " + val);

		GameObject ai = Instantiate(Resources.Load<GameObject>(("Car0" + (val))+"_Ai"), new Vector3(1f,0.6f,7f), Quaternion.identity );
		AiCarMultiPLayer = ai.GetComponent<MultiPlayer_AiController> ();
		TransformCarController tcc = ai.GetComponent<TransformCarController>();
		tcc.setPlayerNameOnCar (Multiplayer_Ai_Name);
		tcc.setPlayerPositionOnCar ("1");

		// The AI's velo shifts by 0.01 for each step its car number differs from the player's
		// selected car, which defaults to 01. Player 03 against AI 5 gives 0.02, player 05 against
		// AI 2 gives -0.03, and equal numbers leave velo unchanged.
		string myCar = PlayerPrefs.GetString("SelectedCar", "01");
		if (myCar.Equals("01"))
		{
			if (val == 1) {
					
			}
			if (val == 2) {
					
				tcc.velo = 0.01f;
			}
			if (val == 3)
			{
				tcc.velo = 0.02f;
			}
			if (val == 4) {
				tcc.velo = 0.03f;
			}
			if (val == 5) {
				tcc.velo = 0.04f;
			}
			if (val == 6) {
				tcc.velo = 0.05f;
			}
			if (val == 7) {
				tcc.velo = 0.06f;
			}
		}
		if (myCar.Equals("02"))
		{
			if (val == 1) {
				tcc.velo = -0.01f;
			}
			if (val == 2) {

			}
			if (val == 3) {

				tcc.velo = 0.01f;
			}
			if (val == 4)
			{
				tcc.velo = 0.02f;
			}
			if (val == 5) {
				tcc.velo = 0.03f;
			}
			if (val == 6) {
				tcc.velo = 0.04f;
			}
			if (val == 7) {
				tcc.velo = 0.05f;
			}
		}
		if (myCar.Equals("03"))
		{
			if (val == 1) {
				tcc.velo = -0.02f;
			}
			if (val == 2) {
				tcc.velo = -0.01f;
			}
			if (val == 3) {
					
			}
			if (val == 4)
			{
				tcc.velo = 0.01f;
			}
			if (val == 5) {
				tcc.velo = 0.02f;
			}
			if (val == 6) {
				tcc.velo = 0.03f;
			}
			if (val == 7) {
				tcc.velo = 0.04f;
			}
		}
		if (myCar.Equals("04"))
		{
			if (val == 1) {
				tcc.velo = -0.03f;
			}
			if (val == 2) {
				tcc.velo = -0.02f;
			}
			if (val == 3) {
				tcc.velo = -0.01f;
			}
			if (val == 4) {

			}
			if (val == 5)
			{
				tcc.velo = 0.01f;
			}
			if (val == 6) {
				tcc.velo = 0.02f;
			}
			if (val == 7) {
				tcc.velo = 0.03f;
			}
		}
		if (myCar.Equals("05"))
		{
			if (val == 1) {
				tcc.velo = -0.04f;
			}
			if (val == 2) {
				tcc.velo = -0.03f;
			}
			if (val == 3) {
				tcc.velo = -0.02f;
			}
			if (val == 4) {
				tcc.velo = -0.01f;
			}
			if (val == 5) {

			}
			if (val == 6)
			{
				tcc.velo = 0.01f;
			}
			if (val == 7) {
				tcc.velo = 0.02f;
			}
		}
		if (myCar.Equals("06"))
		{
			if (val == 1) {
				tcc.velo = -0.05f;
			}
			if (val == 2) {
				tcc.velo = -0.04f;
			}
			if (val == 3) {
				tcc.velo = -0.03f;
			}
			if (val == 4) {
				tcc.velo = -0.02f;
			}
			if (val == 5) {
				tcc.velo = -0.01f;
			}
			if (val == 6) {

			}
			if (val == 7) {
				tcc.velo = 0.01f;
			}
		}
		if (myCar.Equals("07"))
		{
			if (val == 1)
			{
				tcc.velo = -0.06f;
			}
			if (val == 2) {
				tcc.velo = -0.05f;
			}
			if (val == 3) {
				tcc.velo = -0.04f;
			}
			if (val == 4) {
				tcc.velo = -0.03f;
			}
			if (val == 5) {
				tcc.velo = -0.02f;
			}
			if (val == 6) {
				tcc.velo = -0.01f;
			}
			if (val == 7) {

			}
		}
	}

	/// <summary>
	/// Records this player's race time in the room custom properties, keyed by name. If the name is
	/// already a key, a 1 is first appended to the static name, and that change persists for later
	/// calls. SetCustomProperties then shares the table with the room.
	/// </summary>
	public void setPlayerPositions(double raceTime)//used to check tie case
	{
		ExitGames.Client.Photon.Hashtable h = PhotonNetwork.room.CustomProperties;

		if (!h.ContainsKey (ConnectPhoton.MultiPlayer_PLayer_Name)) {
			h.Add (ConnectPhoton.MultiPlayer_PLayer_Name, raceTime);
		} else {
			ConnectPhoton.MultiPlayer_PLayer_Name += "1";
			h.Add (ConnectPhoton.MultiPlayer_PLayer_Name, raceTime);
		}
		print ("Adding PLayer position on photon");
		PhotonNetwork.room.SetCustomProperties (h);
	}

	/// <summary>
	/// Runs the named RPC on every client, this one included; this GameObject needs a PhotonView.
	/// </summary>
	public void CallRpcMethod(string metodName,object[] parameters) 
	{
		gameObject.GetPhotonView().RPC(metodName, PhotonTargets.All, parameters);
	}

	/// <summary>
	/// Because it is static, callers must start it with StartCoroutine on some MonoBehaviour; the
	/// callback runs once after delay seconds.
	/// </summary>
	public static IEnumerator CallMethodWithDelay(float delay, System.Action callback) 
	{
		yield return new WaitForSeconds(delay);
		callback();
	}

	/// <summary>
	/// Returns the entries in ascending order of value, so the smallest race time comes first: {A:
	/// 12.5, B: 10.1} gives B, then A. Every key must be a string or the foreach cast throws, and a
	/// value that is not IComparable compares as equal.
	/// </summary>
	public List<System.Collections.DictionaryEntry>  sortHashTable(ExitGames.Client.Photon.Hashtable hash)
	{
		List<System.Collections.DictionaryEntry> myList = new List<System.Collections.DictionaryEntry>(hash.Count);

		// copy all values
		foreach (string key in hash.Keys )
			myList.Add(new System.Collections.DictionaryEntry(key, hash[key]));

		myList.Sort((x, y) =>
			(x.Value as System.IComparable)?.CompareTo(y.Value) ?? 0);

		foreach(System.Collections.DictionaryEntry item in myList)
		{
			Debug.Log(item.Key.ToString() + ":" + item.Value.ToString());
		}

		return myList;

	}
}
