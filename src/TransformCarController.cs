using UnityEngine;

/// <summary>
/// Drives a player car (and the offline rival) by moving its transform: velo is the distance
/// covered per physics step, steering slides the car across the four lanes.
/// </summary>
public class TransformCarController : MonoBehaviour
{
    // distance per physics step; the HUD shows velo x 209 as km/h
    public float velo;
    public float MinSpeed = 0f;
    public float MaxSpeed = 0.5f;
    // lateral units per second at full steer
    public float MaxSteer = 3f;
    // velo lost per braking step
    public float brakeValue = 0.005f;

    public float health = 100;
    public bool isDestroyed;
    public bool isBraking;
    public float distanceCovered;
    public int gear = 1;
    public bool MultiplayerFinish;
    public bool isTimerActive;

    public GameObject leftFrontSpark, rightFrontSpark, centerFrontSpark;
    public GameObject horncollider;

    // text shown over the car
    public UILabel playerPositionLabel, playerNameLabel;

    // velo gained per step at full gas
    private const float Acceleration = 0.002f;
    // the side barriers; lane centres are -3, -1, 1, 3
    private const float RoadEdge = 3.6f;

    public void Move(float steering, float accel)
    {
        CalculateSpeed(accel);
        if (!isDestroyed)
        {
            CalculateSteering(steering);
        }
        TransformCar();
    }

    public void CalculateSpeed(float accel)
    {
        isBraking = false;
        if (accel > 0)
        {
            // gas: up towards MaxSpeed, never past it
            if (velo < MaxSpeed)
            {
                velo = Mathf.Min(velo + accel * Acceleration, MaxSpeed);
            }
        }
        else if (accel < 0)
        {
            // brake: down by brakeValue, never below MinSpeed
            isBraking = true;
            if (velo > MinSpeed)
            {
                velo = Mathf.Max(velo - brakeValue, MinSpeed);
            }
        }
        // no input keeps the speed (a scraped barrier leaves the car slow until gas)

        gear = 1 + (int)(velo * 10);
    }

    public void CalculateSteering(float steer)
    {
        Vector3 pos = transform.position;
        pos.x = Mathf.Clamp(pos.x + steer * MaxSteer * Time.fixedDeltaTime, -RoadEdge, RoadEdge);
        transform.position = pos;
    }

    public void TransformCar()
    {
        Vector3 pos = transform.position;
        pos.z += velo;
        transform.position = pos;
        distanceCovered += velo;
    }

    public void setPlayerPositionOnCar(string position)
    {
        playerPositionLabel.text = position;
    }

    public void setPlayerNameOnCar(string playerName)
    {
        playerNameLabel.text = playerName;
    }
}
