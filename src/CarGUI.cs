/*
 * Shows the car's speed, distance and health in a GUIText each frame, multiplying velo by 209 for
 * the kmh figure and dividing distanceCovered by 100 for km.
 */
using System.Linq;

using UnityEngine;

[RequireComponent(typeof(GUIText))]
public class CarGUI : MonoBehaviour
{
    public TransformCarController car; // the car controller we want to display data from
    const float Multiplier = 209f;

    string display = "Speed: {0:0} kmh \nDistance: {1:0.0} km \nHealth: {2:0} / 100";


    void Update()
    {
        object[] args = new object[3] { car.velo* Multiplier, car.distanceCovered / 100f, car.health };
        GetComponent<GUIText>().text = string.Format(display, args);
    }
}
