/*
 * Spins this object about its X axis every frame unless paused.
 */
using UnityEngine;


public class AICarWheel : MonoBehaviour
{

    void Update()
    {
        if (Time.timeScale > 0)
        {
            // The step is per frame, so speed follows frame rate.
            transform.Rotate(-45.0f, 0, 0);
        }
    }
}
