using UnityEngine;

// this script enables/disables a renderer depending on whether the car is braking

public class BrakeLight : MonoBehaviour
{
    public TransformCarController car;

    void Update()
    {
        // Set every frame, so any other change to the renderer's enabled state is overwritten.
        GetComponent<Renderer>().enabled = car.isBraking;

    }
}
