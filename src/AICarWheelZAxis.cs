using UnityEngine;


public class AICarWheelZAxis : MonoBehaviour
{

    void Update()
    {
        // Stops spinning while the game is paused (timeScale 0).
        if (Time.timeScale > 0)
        {
            transform.Rotate(0, 0, -45.0f);
        }
    }
}
