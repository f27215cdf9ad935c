/*
 * Drives an AI traffic car straight ahead at full throttle, with no steering, once the race has
 * started. It also keeps the car inside the moving road section bounded by two pivot transforms. A
 * car behind the start pivot jumps 100 units forward, and one past the end pivot jumps 130 units
 * back. Both jumps restore the heading captured in Awake, so a car that was knocked sideways
 * re-enters straight.
 */
using UnityEngine;

[RequireComponent(typeof(TransformCarControllerAI))]
public class CarAIControl : MonoBehaviour
{
    private TransformCarControllerAI car;
    public Transform EnvStartPivot,EnvEndPivot;
    public GameObject gameEnd;
    public Quaternion rightRotation;
    private void Awake()
    {
        // get the car controller
        car = GetComponent<TransformCarControllerAI>();
        // The starting heading is stored so the wrap-around jumps in Update can reset the car's
        // rotation to it.
        rightRotation = transform.rotation;

    }

    private void Start()
    {
        
    }
    private void Update()
    {
       if(PlayerCarsManager.ins.isRaceStarted){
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
        if (PlayerCarsManager.ins.isRaceStarted)
        {
            car.Move( 0f, 1);
        }

    }
}
