using UnityEngine;

/// <summary>
/// Oncoming traffic (tagged CarsOp): drives along its own forward, which faces the player.
/// CarAIControl2Way stops it while isCollide is set.
/// </summary>
public class TransformCarControllerAI2Way : MonoBehaviour
{
    // distance per physics step
    public float speed = 0.15f;
    public bool isCollide;

    // 1..4 from x, the bands InGameNotifier uses; 0 between lanes
    public int lane
    {
        get
        {
            float x = transform.position.x;
            if (x > -3.7723f && x < -2.2696f)
            {
                return 1;
            }
            if (x > -2.0485f && x < -0.165f)
            {
                return 2;
            }
            if (x > 0.165f && x < 2.0485f)
            {
                return 3;
            }
            if (x > 2.2696f && x < 3.7723f)
            {
                return 4;
            }
            return 0;
        }
    }

    public void Move(float steer, float accel)
    {
        transform.position = transform.position + transform.forward * (speed * accel);
    }

    private void OnCollisionEnter(Collision col)
    {
        isCollide = true;
    }

    private void OnCollisionExit(Collision col)
    {
        isCollide = false;
    }
}
