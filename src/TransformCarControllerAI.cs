using UnityEngine;

/// <summary>
/// Traffic driving the player's way. CarAIControl moves it every physics step; the horn asks it
/// to pull into a free neighbouring lane.
/// </summary>
public class TransformCarControllerAI : MonoBehaviour
{
    // distance per physics step, below the player's MinSpeed so traffic is overtaken
    public float speed = 0.15f;

    // lateral units per second while changing lanes
    private const float LaneChangeRate = 4f;
    // the free-lane check looks from 4 behind to 4 ahead
    private const float CheckBehind = 4f;
    private const float CheckLength = 8f;

    private bool isChangingLane;
    private float targetX;

    // 1..4 from x, the bands InGameNotifier uses; 0 between lanes
    public int lane
    {
        get { return LaneOf(transform.position.x); }
    }

    public void Move(float steer, float accel)
    {
        transform.position = transform.position + transform.forward * (speed * accel);

        if (isChangingLane)
        {
            Vector3 pos = transform.position;
            float step = LaneChangeRate * Time.fixedDeltaTime;
            if (Mathf.Abs(targetX - pos.x) <= step)
            {
                pos.x = targetX;
                isChangingLane = false;
            }
            else
            {
                pos.x += (targetX > pos.x) ? step : -step;
            }
            transform.position = pos;
        }
    }

    // The horn: edge lanes move inwards, middle lanes pick a side at random and try the other
    // when it is taken. With no free lane the car stays.
    public void DecideLaneChanging()
    {
        if (isChangingLane)
        {
            return;
        }
        int current = lane;
        if (current == 0)
        {
            return;
        }

        int first, second;
        if (current == 1)
        {
            first = 2;
            second = 0;
        }
        else if (current == 4)
        {
            first = 3;
            second = 0;
        }
        else
        {
            int side = Random.Range(0, 2) == 0 ? -1 : 1;
            first = current + side;
            second = current - side;
        }

        if (IsLaneFree(first))
        {
            StartLaneChange(first);
        }
        else if (second != 0 && IsLaneFree(second))
        {
            StartLaneChange(second);
        }
    }

    private bool IsLaneFree(int targetLane)
    {
        Vector3 origin = new Vector3(LaneCentre(targetLane), transform.position.y, transform.position.z - CheckBehind);
        return !Physics.Raycast(origin, Vector3.forward, CheckLength);
    }

    private void StartLaneChange(int targetLane)
    {
        targetX = LaneCentre(targetLane);
        isChangingLane = true;
    }

    private static float LaneCentre(int l)
    {
        return -5f + l * 2f;
    }

    internal static int LaneOf(float x)
    {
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
