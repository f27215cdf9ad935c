using UnityEngine;


public class AICarWheelZAxis : MonoBehaviour
{

    void Update()
    {
        // Spins every frame even when paused, since timeScale is not checked here.
        transform.Rotate(0, 0, -45.0f);
    }
}
