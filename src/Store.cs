using UnityEngine;

/// <summary>
/// Settings of the "DoNotEdit" object: leaderboard ids, the ad unit and the store addresses.
/// ButtonsNotifier copies them into PlayerPrefs at launch. Placeholders until the game is
/// published.
/// </summary>
public class Store : MonoBehaviour
{
    // leaderboards, one per game mode
    public string IOSLeaderboard1 = "LEADERBOARD_ID_1";
    public string IOSLeaderboard2 = "LEADERBOARD_ID_2";
    public string IOSLeaderboard3 = "LEADERBOARD_ID_3";
    public string AndroidLeaderboard1 = "LEADERBOARD_ID_1";
    public string AndroidLeaderboard2 = "LEADERBOARD_ID_2";
    public string AndroidLeaderboard3 = "LEADERBOARD_ID_3";

    // interstitial ad unit
    public string GoogleAdsIOS = "<ADMOB-INTERSTITIAL-ID>";
    public string GoogleAdsAndroid = "<ADMOB-INTERSTITIAL-ID>";

    // where "rate us" leads
    public string IOSURL = "itms-apps://apps.apple.com/app/id<APP-ID>";
    public string AndroidURL = "market://details?id=<APP-ID>";
}
