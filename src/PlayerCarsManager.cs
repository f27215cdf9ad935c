using UnityEngine;

/// <summary>
/// The race scene's road and the player's car: creates the selected car in its start lane, shows
/// the environment the menu chose, and online keeps the road ahead of the last player.
/// </summary>
public class PlayerCarsManager : MonoBehaviour
{
    public static PlayerCarsManager ins;

    public bool isRaceStarted;

    // pivots the player's car drags along; traffic wraps against them
    public Transform envStartPivot, carsSpawnPoint, envEndPivot;
    public GameObject gameEnd, GameUI;

    public GameObject myCar;

    // environments named "01".."04"; each holds its road segments as children
    public GameObject[] environments;
    public float segmentLength = 100;

    private GameObject activeEnvironment;

    private void Awake()
    {
        ins = this;
    }

    private void Start()
    {
        // show the environment that Shared.env names, hide the rest
        for (int i = 0; i < environments.Length; i++)
        {
            bool shown = environments[i].name == Shared.Instance.env;
            environments[i].SetActive(shown);
            if (shown)
            {
                activeEnvironment = environments[i];
            }
        }
    }

    private void Update()
    {
        if (!GameManager.instance.isMultiPlayerMode || !isRaceStarted)
        {
            return;
        }

        // A segment the last player has left behind moves ahead of the others, and the new
        // stretch of road is announced (the master client spawns traffic on it).
        Transform road = activeEnvironment.transform;
        int count = road.childCount;
        float lastZ = GameManager.Lastplayerzpos.z;
        for (int i = 0; i < count; i++)
        {
            Transform segment = road.GetChild(i);
            while (segment.position.z + segmentLength < lastZ)
            {
                Vector3 pos = segment.position;
                pos.z += segmentLength * count;
                segment.position = pos;
                GameManager.instance.OnEnvironMentReset(pos.z);
            }
        }
    }

    /// <summary>
    /// Creates the selected car: online through Photon, in the lane the room gave (also against
    /// the offline rival), else from Resources in lane 3, the right side of a two-way road.
    /// </summary>
    public TransformCarController createMyCar()
    {
        string carName = "Car" + PlayerPrefs.GetString("SelectedCar", "01");
        bool online = GameManager.instance.isMultiPlayerMode && !GameManager.instance.isFakeMultiPlayerGame;

        int lane = GameManager.instance.isMultiPlayerMode ? Mathf.Clamp(GameManager.instance.playerStartLane, 1, 4) : 3;
        // lane centres are -3, -1, 1, 3
        Vector3 pos = new Vector3(-5 + lane * 2, 0, 0);

        if (online)
        {
            myCar = PhotonNetwork.Instantiate(carName, pos, Quaternion.identity, 0);
        }
        else
        {
            myCar = (GameObject)Instantiate(Resources.Load<GameObject>(carName), pos, Quaternion.identity);
        }
        return myCar.GetComponent<TransformCarController>();
    }
}
