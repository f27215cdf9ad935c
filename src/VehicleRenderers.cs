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
        string car = PlayerPrefs.GetString("SelectedCar", "01");
        int index;
        if (!int.TryParse(PlayerPrefs.GetString("SelectedColor", "0"), out index))
        {
            index = 0;
        }

        Sprite[] paints = Resources.LoadAll<Sprite>(car);
        if (paints == null || paints.Length == 0)
        {
            return;
        }
        // a paint index from another car with more paints falls back to the first
        if (index < 0 || index >= paints.Length)
        {
            index = 0;
        }
        paint = paints[index];
    }
}
