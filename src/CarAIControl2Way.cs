/*
 * Drives a two-way AI traffic car at full throttle without steering once the race has started. It
 * drops to zero throttle while its controller reports isCollide. Update keeps the car inside the
 * road section between the start and end pivots: it shifts the car 100 units forward or 130 units
 * back and restores the rotation captured in Awake.
 */
using UnityEngine;

[RequireComponent(typeof(TransformCarControllerAI2Way))]
public class CarAIControl2Way : MonoBehaviour
{
    private TransformCarControllerAI2Way car;
    public Transform EnvStartPivot,EnvEndPivot;
    public GameObject gameEnd;
    public Quaternion rightRotation;
    private void Awake()
    {
        // get the car controller
        car = GetComponent<TransformCarControllerAI2Way>();
        rightRotation = transform.rotation;

    }

    private void Start()
    {
        
    }
    private void Update()
    {

        if (PlayerCarsManager.ins.isRaceStarted)
        {

            // Example: with the start pivot at z 50, a car at z 48 moves to z 148, which is still
            // short of an end pivot that sits at least 180 units ahead.
            if (transform.position.z < EnvStartPivot.position.z)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + 100);
                transform.rotation = rightRotation;
            }
            if (transform.position.z > EnvEndPivot.position.z)
            {
               transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - 130);
                transform.rotation = rightRotation;
            }
        }
    }
    private void FixedUpdate()
    {
        if(PlayerCarsManager.ins.isRaceStarted)
        {
            // While the controller reports a collision, the car gets zero throttle rather than its
            // usual full throttle.
            if(car.isCollide)
            {
                car.Move(0, 0);
            }
            else
            {
                car.Move(0f, 1);
            }
        }
        
    }
}
