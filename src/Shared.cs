using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game-wide settings and the saved garage: coins, car prices, paints, stats, power-ups and the
/// purchase flags. One instance lives across scenes; everything saved goes through PlayerPrefs.
/// </summary>
public class Shared
{
    private static Shared instance;

    public static Shared Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Shared();
            }
            return instance;
        }
    }

    // 1..5 as the menu's game-mode buttons set it
    public int mode = 1;
    // the environment ("01".."04") the race scene shows
    public string env = "01";
    // 1 tilt, 2 analog
    public int Steeringmode = 1;
    public bool isCarCam;

    private const int CarCount = 7;

    // Lists are kept as one string each, values joined with ','.
    private const string CarLockedKey = "CarLocked";
    private const string CarColorKey = "CarColor";
    private const string CarVelocityKey = "CarVelocity";
    private const string CarHandlingKey = "CarHandling";
    private const string CarBrakingKey = "CarBraking";
    private const string PowerUpsKey = "CarPowerUps";
    private const string RemoveAdsKey = "RemoveAdsDone";
    private const string UnlockKey = "UnlockDone";
    private const string MultiplierKey = "MultiplierDone";

    // Car prices; "0" means owned. Car 1 comes free.
    private static readonly string[] DefaultCarLocked = { "0", "3000", "6000", "9000", "12000", "15000", "20000" };
    // Paint prices of one car; the first paint is free.
    private static readonly string[] DefaultCarColor = { "0", "500", "1000", "1500" };
    // MaxSpeed per physics step (x 209 = km/h), MaxSteer (lateral units a second), brakeValue
    // (velo lost per braking step); they follow the menu's stat bars.
    private static readonly string[] DefaultCarVelocity = { "0.45", "0.55", "0.55", "0.6", "0.6", "0.65", "0.65" };
    private static readonly string[] DefaultCarHandling = { "4", "4", "3.5", "3.5", "4.5", "4", "4.5" };
    private static readonly string[] DefaultCarBraking = { "0.004", "0.004", "0.005", "0.0055", "0.005", "0.0055", "0.0055" };
    private static readonly string[] PowerUpNames = { "powerup1", "powerup2", "powerup3" };
    private static readonly string[] DefaultPowerUpPrices = { "1000", "2000", "3000" };

    public string[] carLocked;
    public string[] carColor;
    public string[] carVelocity;
    public string[] carHandling;
    public string[] carBraking;

    private Shared()
    {
        carLocked = (string[])DefaultCarLocked.Clone();
        carColor = (string[])DefaultCarColor.Clone();
        carVelocity = (string[])DefaultCarVelocity.Clone();
        carHandling = (string[])DefaultCarHandling.Clone();
        carBraking = (string[])DefaultCarBraking.Clone();
    }

    // the coin balance
    public int currency
    {
        get { return PlayerPrefs.GetInt("coins1", 5000); }
    }

    public void LoadData()
    {
        carLocked = LoadList(CarLockedKey, DefaultCarLocked);
    }

    public void StoreData()
    {
        StoreList(CarLockedKey, carLocked);
    }

    public void loadCarColor(string carNumber)
    {
        carColor = LoadList(CarColorKey + carNumber, DefaultCarColor);
    }

    public void storeCarColor(string carNumber)
    {
        StoreList(CarColorKey + carNumber, carColor);
    }

    public void LoadCarVelocity()
    {
        carVelocity = LoadList(CarVelocityKey, DefaultCarVelocity);
    }

    public void StoreCarVelocity()
    {
        StoreList(CarVelocityKey, carVelocity);
    }

    public void LoadCarHandling()
    {
        carHandling = LoadList(CarHandlingKey, DefaultCarHandling);
    }

    public void StoreCarHandling()
    {
        StoreList(CarHandlingKey, carHandling);
    }

    public void LoadCarBraking()
    {
        carBraking = LoadList(CarBrakingKey, DefaultCarBraking);
    }

    public void StoreCarBraking()
    {
        StoreList(CarBrakingKey, carBraking);
    }

    /// <summary>
    /// Fills carsStructure with the saved power-up tiers, or with every tier unbought on first
    /// run, and returns it. Saved as "powerup1=a,b,c;powerup2=...|next car...".
    /// </summary>
    public List<Dictionary<string, List<string>>> loadPowerUps(List<Dictionary<string, List<string>>> carsStructure)
    {
        if (carsStructure == null)
        {
            carsStructure = new List<Dictionary<string, List<string>>>();
        }
        carsStructure.Clear();

        List<Dictionary<string, List<string>>> saved = ParsePowerUps(PlayerPrefs.GetString(PowerUpsKey, ""));
        if (saved != null)
        {
            carsStructure.AddRange(saved);
            return carsStructure;
        }

        for (int i = 0; i < CarCount; i++)
        {
            Dictionary<string, List<string>> car = new Dictionary<string, List<string>>();
            for (int j = 0; j < PowerUpNames.Length; j++)
            {
                car[PowerUpNames[j]] = new List<string>(DefaultPowerUpPrices);
            }
            carsStructure.Add(car);
        }
        return carsStructure;
    }

    public void storePowerUps(List<Dictionary<string, List<string>>> carsStructure)
    {
        List<string> cars = new List<string>();
        foreach (Dictionary<string, List<string>> car in carsStructure)
        {
            List<string> entries = new List<string>();
            foreach (KeyValuePair<string, List<string>> entry in car)
            {
                entries.Add(entry.Key + "=" + string.Join(",", entry.Value.ToArray()));
            }
            cars.Add(string.Join(";", entries.ToArray()));
        }
        PlayerPrefs.SetString(PowerUpsKey, string.Join("|", cars.ToArray()));
        PlayerPrefs.Save();
    }

    // Purchase flags: only a paid store would set these, and none is in the game.
    public int isRemoveAdsDone()
    {
        return PlayerPrefs.GetInt(RemoveAdsKey, 0);
    }

    public void removeAdsDone(int value)
    {
        PlayerPrefs.SetInt(RemoveAdsKey, value);
        PlayerPrefs.Save();
    }

    public int isUnlockDone()
    {
        return PlayerPrefs.GetInt(UnlockKey, 0);
    }

    public void unlockDone(int value)
    {
        PlayerPrefs.SetInt(UnlockKey, value);
        PlayerPrefs.Save();
    }

    public bool isMultiplier()
    {
        return PlayerPrefs.GetInt(MultiplierKey, 0) == 1;
    }

    public void setMultiplier(bool value)
    {
        PlayerPrefs.SetInt(MultiplierKey, value ? 1 : 0);
        PlayerPrefs.Save();
    }

    // Every car owned.
    public void unlockAll()
    {
        for (int i = 0; i < carLocked.Length; i++)
        {
            carLocked[i] = "0";
        }
        StoreData();
    }

    // A saved list with the wrong number of values falls back to the defaults.
    private static string[] LoadList(string key, string[] defaults)
    {
        if (PlayerPrefs.HasKey(key))
        {
            string[] values = PlayerPrefs.GetString(key, "").Split(',');
            if (values.Length == defaults.Length)
            {
                return values;
            }
        }
        return (string[])defaults.Clone();
    }

    private static void StoreList(string key, string[] values)
    {
        PlayerPrefs.SetString(key, string.Join(",", values));
        PlayerPrefs.Save();
    }

    // Returns null when nothing usable is saved.
    private static List<Dictionary<string, List<string>>> ParsePowerUps(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }
        string[] cars = text.Split('|');
        if (cars.Length != CarCount)
        {
            return null;
        }

        List<Dictionary<string, List<string>>> result = new List<Dictionary<string, List<string>>>();
        foreach (string carText in cars)
        {
            Dictionary<string, List<string>> car = new Dictionary<string, List<string>>();
            foreach (string entry in carText.Split(';'))
            {
                int eq = entry.IndexOf('=');
                if (eq <= 0)
                {
                    continue;
                }
                car[entry.Substring(0, eq)] = new List<string>(entry.Substring(eq + 1).Split(','));
            }
            for (int j = 0; j < PowerUpNames.Length; j++)
            {
                if (!car.ContainsKey(PowerUpNames[j]) || car[PowerUpNames[j]].Count != DefaultPowerUpPrices.Length)
                {
                    return null;
                }
            }
            result.Add(car);
        }
        return result;
    }
}
