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
        get { return TransformCarControllerAI.LaneOf(transform.position.x); }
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
