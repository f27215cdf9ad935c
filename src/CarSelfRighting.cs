using UnityEngine;



public class CarSelfRighting : MonoBehaviour
{
    // if the car doesn't move for this amount of time, it needs to be righted
    [SerializeField] private float waitTime = 3;
    // a car has no control if it's moving less than this amount
    [SerializeField] private float velocityThreshold = 1;
    
    private float lastOkTime;


    void Update()
    {
        // the car is ok if it's the right way up or we're still moving fast enough to be flipped over
        if (transform.up.y > 0 || GetComponent<Rigidbody>().velocity.magnitude > velocityThreshold)
        {
            // Refreshing this restarts the wait, so righting needs waitTime seconds of being both
            // upside down and slow.
            lastOkTime = Time.time;
        }

        // if nothing okay for ages, right the car.
        if (Time.time > lastOkTime + waitTime)
        {
            RightCar();
        }

    }



    private void RightCar()
    {
        // put it back the right way up:
        transform.position += Vector3.up;
        // LookRotation keeps the heading but drops the roll, and the one-unit lift comes first.
        transform.rotation = Quaternion.LookRotation(transform.forward);
    }
}
