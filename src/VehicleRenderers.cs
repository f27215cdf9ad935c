using UnityEngine;

/// <summary>
/// Paints the player's car with the paint chosen in the menu: SelectedColor indexes the sprites
/// in the selected car's folder (e.g. "01").
/// </summary>
public class VehicleRenderers : MonoBehaviour
{
    public Sprite paint;

    private void Start()
    {
        Sprite[] paints = Resources.LoadAll<Sprite>(PlayerPrefs.GetString("SelectedCar", "01"));
        paint = paints[int.Parse(PlayerPrefs.GetString("SelectedColor", "0"))];
    }
}
