using UnityEngine;

/// <summary>
/// Holds spawn and route transforms; Start and Update are empty, so nothing spawns yet.
/// </summary>
public class AICarsSpawner : MonoBehaviour
{
    public string poolName;

    private string activeCar;

    public Transform CarsSpawnPoint;
    public GameObject LastSpawnedCar;
    public Transform startPoint;
    public Transform endPoint;

    public bool spawnMore = true;

    // Use this for initialization
    void Start()
    {
    }
    // Update is called once per frame
    void Update()
    {
    }
}
