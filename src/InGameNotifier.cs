/*
 * Runs the in-race side of a lane-based car racing scene: the HUD, the start countdown, overtake
 * and top-speed tracking, game over rewards, the pause menu, ads, sharing and leaderboards. Awake
 * reads stored settings and sets the time scale. Start then either begins a solo race through
 * SetRaceInitials and the StartRace countdown, or in multiplayer waits for startNetworkRaceInGame
 * or the 30 s fallback. When the countdown ends, Begin loads the selected car's stats, starts the
 * repeating OverTakes and runTimer checks and marks the race started. From then on LateUpdate
 * drives UpdateGUI every frame until the car is destroyed or finishes. State is shared through the
 * static ins, Shared.Instance, GameManager.instance and PlayerPrefs keys such as "Collision",
 * "Controller" and "coins1".
 */
using System;
using UnityEngine;
using System.Collections;
using Facebook.Unity;
using GoogleMobileAds.Api;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System.Collections.Generic;
using ChartboostSDK;

/// <summary>
/// Expects an AudioSource on its own GameObject and a scene object named DoNotEdit that carries a
/// Store component, because Awake reads both without a null check.
/// </summary>
public class InGameNotifier : MonoBehaviour
{
    public UILabel WaitingForOthers;
    public GoogleAnalyticsV4 googleAnalytics;
    /// <summary>
    /// Set in Awake to the latest instance; Start and declareOffliMultiplayerResult reach the
    /// scoreboard panel through it.
    /// </summary>
    public static InGameNotifier ins;
    public GameObject GameUIObject;
    public UIPanel GameUI;
    public GameObject Loadsetup;
    public GameObject MultiplayerFinishLine;
    private Store storein;
    /// <summary>
    /// AICars is the one-way traffic used by modes 1, 3, 4 and 5. AICars2Way and AICars2WayOp are
    /// the two-way traffic used by mode 2. AICars2Way has the same type as AICars, so the horn
    /// search can treat both arrays alike.
    /// </summary>
    public TransformCarControllerAI[] AICars, AICars2Way;
    /// <summary>
    /// In mode 2, updateEnemyCar indexes entries 0 to 3 directly, so the array needs at least four
    /// entries in that mode.
    /// </summary>
    public TransformCarControllerAI2Way[] AICars2WayOp;
    public GameObject disablecontrol1, disablecontrol2;
    public UIPanel PauseScreen;

    public UIPanel BlockControl ;
    public GameObject[] Cameras;
    /// <summary>
    /// Index into Cameras of the active view. Race setup resets it to 1, so with three cameras the
    /// first camera click moves to index 2, and with two cameras it wraps to 0.
    /// </summary>
    private int CurrentActiveCamera;
    public float Waitingforotherstimer = 10f;

    private TransformCarController CurrentCar;
    public UILabel distance;
    public UILabel speed;
    public UILabel score;
    public UILabel health;
    /// <summary>
    /// healthPer is the health shown on screen, which UpdateGUI lowers one point per frame toward
    /// the car's real health. The four ad counters only hold copies of PlayerPrefs totals while an
    /// ad handler updates them.
    /// </summary>
    private int healthPer, ReplayOptionEnabled = 1, Difficulty = 1, AdsOpened, AdsClosed, AdsDismissed, AdsShown;
    /// <summary>
    /// Seconds left in mode 3. runTimer subtracts 0.1 every 0.1 s, so the value drops below zero
    /// after about 60 s of unscaled play.
    /// </summary>
    float timerCount = 60;
    /// <summary>
    /// Cleared by startNetworkRaceInGame. While it is still set, fallBackToOfflineRace hands the
    /// race back to GameManager.
    /// </summary>
    bool isWaitingForNetworkRace = true;

    /// <summary>
    /// These mirror the "Sound", "Music" and "Controller" preferences. SetPreferences loads them,
    /// and the pause toggles write them back.
    /// </summary>
    private ToggleButtonStates soundstate;
    private ToggleButtonStates musicstate;
    private ToggleButtonStates tiltcontrolstate;
    public UI2DSprite sound;
    public UI2DSprite music;
    public UI2DSprite control01;
    public UI2DSprite control02;
    public UILabel GameOverDistance;
    public UILabel GameOverDistanceMoney;
    public UILabel totalSpeed;
    public UILabel totalSpeedMoney;
    public UILabel overtake;
    public UILabel overtakeMoney;
    public UILabel totalMoney;
    public UILabel totalHighscore;
    public UILabel TotalLabel;
    private InterstitialAd interstitial;
    private int SavedHighscore;
    private int playerLane;
    private int overTakeCount;
    private bool isFast;
    /// <summary>
    /// timeStart marks when the car reached MaxSpeed. elapsedTime sums every finished stretch spent
    /// at top speed and feeds the top-speed coin reward.
    /// </summary>
    private float timeStart;
    private float timeEnd;
    private float elapsedTime;
    public UIPanel GameOverScreen;
    public UIPanel MultiplayerGameOverScreen;
    public UIPanel MP_RaceOver;
    public UIPanel MP_ScoreBoard;
    public VehicleRenderers carTexture;
    public ButtonsNotifier carSelected;
    public UIButton pause;
    public UIButton cameraButton;
    public UILabel topSpeedLabel;
    public UIPlayTween labelTween;
    /// <summary>
    /// Direction of the next labelTween2 play: true shows the overtake label, and showLabel2 flips
    /// the value so its next call hides the label again.
    /// </summary>
    private bool isActive;
    public UILabel overtakeLabel;
    public UIPlayTween labelTween2;
    public string selectedCtrl;
    /// <summary>
    /// Set when the control scheme is changed from the pause menu. While set, the pause Race button
    /// reloads the scene instead of resuming.
    /// </summary>
    private bool isControlSelected;
    public GameObject[] Ctrls;
    /// <summary>
    /// Guards the solo game over block in UpdateGUI so it runs only once per race. Multiplayer
    /// finish handling sets it as well.
    /// </summary>
    public bool isGameEnd;
    private bool MultiplayerFinish;
    public UIPanel popupAds;
    public GameObject replaybut;
    public GameObject replaybut2;
    public UIPanel popupWaitingOpp;
    private Dictionary<string, string[]> feedProperties;
    public AudioSource[] audio;
    private AudioSource audioS;
    public UILabel count3;
    public UILabel count2;
    public UILabel count1;
    public UILabel go;
    public UIPanel healthPanel;
    public UIPanel timer;
    public UIPanel scorePanel;
    public UILabel timerLabel;
    public UI2DSprite sp;
    public UI2DSprite brake;
    public TweenPosition tweenPos1;
    public TweenPosition tweenPos2;
    public AudioSource hornAudio;
    public UIPanel popup;

    public void onAdsPurchaseClick()
    {
        
    }
    public void onAdsPurchaseYes()
    {
      
    }
    public void onAdsPurchaseNo()
    {
        popupAds.alpha = 0;
    }
    public void onReplayClicked()
    {
        
    }
    /// <summary>
    /// Shows the Play Games leaderboard for the current mode. Modes 1 and 4 share the first board,
    /// modes 2 and 3 each have their own, and any other mode, such as 5, opens nothing. The cast
    /// assumes PlayGamesPlatform is the active social platform.
    /// </summary>
    public void onLeaderBoard()
    {

        if (Social.Active.localUser.authenticated)
        {
            if (Shared.Instance.mode == 1)
            {
                ((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI("LEADERBOARD_ID_1");
            }
            if (Shared.Instance.mode == 2)
            {
                ((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI("LEADERBOARD_ID_2");
            }
            if (Shared.Instance.mode == 3)
            {
                ((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI("LEADERBOARD_ID_3");
            }
            if (Shared.Instance.mode == 4)
            {
                ((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI("LEADERBOARD_ID_1");
            }

        }

        else
        {
            // When the user is not signed in yet, the platform is configured and activated first.
            // Sign-in then runs, and the same mode-to-board choice is made inside its callback.
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
            PlayGamesPlatform.InitializeInstance(config);
            // Turns on logging
            PlayGamesPlatform.DebugLogEnabled = true;
            // Activates Google Play Games platform, (Required to show External UI for Leaderboards)
            PlayGamesPlatform.Activate();
            Social.localUser.Authenticate(
                (bool success) => {
                    if (success)
                    {
                        if (Shared.Instance.mode == 1)
                        {
                            ((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI("LEADERBOARD_ID_1");
                        }
                        if (Shared.Instance.mode == 2)
                        {
                            ((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI("LEADERBOARD_ID_2");
                        }
                        if (Shared.Instance.mode == 3)
                        {
                            ((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI("LEADERBOARD_ID_3");
                        }
                        if (Shared.Instance.mode == 4)
                        {
                            ((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI("LEADERBOARD_ID_1");
                        }
                    }
                    else
                    {
                        Debug.Log("Login failed for some reason");
                    }
                });
        }


    }
    /// <summary>
    /// Only logs the sign-in outcome and does not change any game state.
    /// </summary>
    private void ProcessAuthentication(bool success)
    {
        if (success)
        {
            Debug.Log("Authenticated, checking achievements");
        }
        else
        {
            Debug.Log("Failed to authenticate");
        }
    }

    /// <summary>
    /// Subscribes the three rewarded video handlers while the component is enabled. OnDisable
    /// removes the same three, so the static Chartboost events do not keep calling a disabled
    /// component.
    /// </summary>
    private void OnEnable()
    {
        Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
        Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
        Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
    }

    private void OnDisable()
    {
        Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
        Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
        Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
    }
    
    private void didCacheRewardedVideo(CBLocation location)
    {
       
    }

    private void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError Error)
    {
       
    }

    /// <summary>
    /// After a rewarded video completes, another one is cached for the default location so the next
    /// game over can show it. The reward amount is not used.
    /// </summary>
    private void didCompleteRewardedVideo(CBLocation location, int reward)
    {
        Chartboost.cacheRewardedVideo(CBLocation.Default);
    }

    /// <summary>
    /// Runs before Start. It resets the stored player count, turns "Collision" on until the
    /// countdown ends, reads the replay, difficulty and control settings, and starts the music.
    /// </summary>
    void Awake()
    {
        PlayerPrefs.SetInt("Players", 0);

        // Registers this instance as ins before anything else in the scene reads it.
        ins = this;
        // Called only for its log line; the returned name is discarded here.
        GetProjectName();
        // Store is found by GameObject name, so the next line throws if no object is named
        // DoNotEdit.
        Loadsetup = GameObject.Find("DoNotEdit");
        storein = Loadsetup.GetComponent<Store>();
        PlayerPrefs.SetInt("Collision", 1);
        selectedCtrl = PlayerPrefs.GetString("Controller", "isTilt");
        // A ReplayState of 1 shows both replay buttons. Any other value hides them, including the
        // 0 returned when the key is missing.
        ReplayOptionEnabled = PlayerPrefs.GetInt("ReplayState");
        
        if (ReplayOptionEnabled == 1)
        {
            replaybut.SetActive(true);
            replaybut2.SetActive(true);
        }
        else
        {
            replaybut.SetActive(false);
            replaybut2.SetActive(false);
        }
        
        Difficulty = PlayerPrefs.GetInt("Difficulty");

        // Multiplayer keeps the current time scale and hides both disable-control objects. Solo
        // races scale time by difficulty: 1 for easy and 1.2 for both medium and hard. Any other
        // stored value, such as the missing-key 0, leaves the scale as it was.
        if (GameManager.instance.isMultiPlayerMode)
        {
            disablecontrol1.SetActive(false);
            disablecontrol2.SetActive(false);
        }
        else
        {
            if (Difficulty == 1) //Easy
            {
                Time.timeScale = 1f;
            }
            else if (Difficulty == 2) //Medium
            {
                Time.timeScale = 1.2f;
            }
            else if (Difficulty == 3) //Hard
            {
                Time.timeScale = 1.2f;
            }
        }
        
        // Must run before the volume checks below, because it fills musicstate and soundstate.
        SetPreferences();

        audio = GetComponents<AudioSource>();
        // The first AudioSource is the music. ignoreListenerVolume stops it from following
        // AudioListener.volume, so turning sound off (listener volume 0) leaves music audible, and
        // each toggle works on its own.
        audioS = audio[0];
        audioS.Play();
        audioS.ignoreListenerVolume = true;

        if (musicstate == ToggleButtonStates.Closed)
        {
            audioS.volume = 0;
        }
        if (soundstate == ToggleButtonStates.Closed)
        {
            AudioListener.volume = 0;
        }
    }

    /// <summary>
	/// Get current project name
	/// </summary>
	/// <returns>current project name</returns>
	public string GetProjectName()
    {
        string name = Application.productName;
        Debug.Log("project = " + name);
        return name;
    }

    /// <summary>
    /// Facebook login callback. When logged in, it shares a store link whose description quotes
    /// score.text, the in-race score label. It then logs the token's user id and each granted
    /// permission.
    /// </summary>
    private void AuthCallback(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            // AccessToken class will have session details
            var aToken = AccessToken.CurrentAccessToken;
            string texts = "High Score on " + GetProjectName();
            string texts2 = "I just scored " + score.text + " points in " + GetProjectName() + ". Do you have what it takes to beat me?";
            FB.ShareLink(
                new Uri("https://play.google.com/store/apps/details?id=com.calnomex.cartoon"),
                texts,
                texts2,
                new Uri("https://lh3.googleusercontent.com/TcTjtp4uihjEN2dbgk9FEd2Q5rpqw51wNGQO4SU3p_c8q8xBWVLsTJAOhHaWNGV4hQ=w300"),
                ShareCallback);
            // Print current access token's User ID
            Debug.Log(aToken.UserId);
            // Print current access token's granted permissions
            foreach (string perm in aToken.Permissions)
            {
                Debug.Log(perm);
            }
        }
        else
        {
            Debug.Log("User cancelled login");
        }
    }

    /// <summary>
    /// Posts a feed story whose description quotes totalMoney. That label holds the race total only
    /// after UpdateGUI has filled it at game over.
    /// </summary>
    public void FBShares()
    {
        Uri fbm1 = new Uri("https://lh3.googleusercontent.com/TcTjtp4uihjEN2dbgk9FEd2Q5rpqw51wNGQO4SU3p_c8q8xBWVLsTJAOhHaWNGV4hQ=w300");
        Uri viewUri = new Uri("https://play.google.com/store/apps/details?id=com.calnomex.cartoon");

        FB.FeedShare(string.Empty, viewUri, "Car-Toon 3D Racing", "High score on Car-Toon Racing", "I just scored " + totalMoney.text + " points in Car-Toon Racing. Do you have what it takes to beat me?", fbm1, string.Empty, ShareCallback);
    }

    /// <summary>
    /// A cancelled share or one with an error is logged as an error. Otherwise the post id is
    /// logged when one is returned, or a plain success message when it is not.
    /// </summary>
    private void ShareCallback(IShareResult result)
    {
        if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
        {
            Debug.Log("ShareLink Error: " + result.Error);
        }
        else if (!String.IsNullOrEmpty(result.PostId))
        {
            // Print post identifier of the shared content
            Debug.Log(result.PostId);
        }
        else
        {
            // Share succeeded without postID
            Debug.Log("ShareLink success!");
        }
    }

    /// <summary>
    /// Hide callback. It stops time while the game is hidden and sets the scale to 1 when the game
    /// shows again, whatever difficulty scale was in use before.
    /// </summary>
    void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    void SetInit()
    {
        enabled = true; // "enabled" is a property inherited from MonoBehaviour
    }

    void Start()
    {
        // Creates and requests a single interstitial for this scene; its handlers only count and
        // report ad events. A rewarded video is cached as well, so game over and replay can choose
        // between the two.
        interstitial = new InterstitialAd("YOUR_ADMOB_INTERSTITIAL_ID");
        interstitial.OnAdLoaded += this.HandleAdLoaded;
        interstitial.OnAdFailedToLoad += this.HandleAdFailedToLoad;
        interstitial.OnAdClosed += this.HandleOnAdClosed;
        interstitial.OnAdOpening += this.HandleOnAdOpened;
        AdRequest request = new AdRequest.Builder().AddTestDevice("SIMULATOR").AddTestDevice("YOUR_TEST_DEVICE_ID").Build();
        interstitial.LoadAd(request);
        Chartboost.cacheRewardedVideo(CBLocation.Default);

        // Loads the per-car speed, braking and handling lists that Begin indexes by the selected
        // car.
        Shared.Instance.LoadCarVelocity();
        Shared.Instance.LoadCarBraking();
        Shared.Instance.LoadCarHandling();

        // Multiplayer blocks input and shows the waiting popup. The race itself starts only from
        // startNetworkRaceInGame, and fallBackToOfflineRace runs after 30 s. Solo races show the
        // HUD and start the countdown at once.
        if (GameManager.instance.isMultiPlayerMode)
        {
            BlockControl.alpha = 1;
            disablecontrol1.SetActive(false);
            disablecontrol2.SetActive(false);
            MultiplayerFinishLine.SetActive(true);
            popupWaitingOpp.alpha = 1;
            StartCoroutine(countdownmultiplayer());
            Invoke("fallBackToOfflineRace", 30);
        }
        else
        {
            BlockControl.alpha = 0;
            popupWaitingOpp.alpha = 0;
            GameUI.alpha = 1;
            SetRaceInitials();

            StartCoroutine(StartRace());
        }
        // Puts a waiting message in the first scoreboard row; the final results overwrite it.
        ins.MP_ScoreBoard.transform.FindChild("Player_1_Name").GetComponent<UILabel>().text = "Wait for all players to finish...";
    }
    /// <summary>
    /// Updates the waiting text once a second for ten seconds and ends on a starting message. It
    /// only changes the label and does not start the race.
    /// </summary>
    IEnumerator countdownmultiplayer()
    {
        WaitingForOthers.text = "Waiting for players. Racing in: 10";
        yield return new WaitForSeconds(1f);
        WaitingForOthers.text = "Waiting for players. Racing in: 9";
        yield return new WaitForSeconds(1f);
        WaitingForOthers.text = "Waiting for players. Racing in: 8";
        yield return new WaitForSeconds(1f);
        WaitingForOthers.text = "Waiting for players. Racing in: 7";
        yield return new WaitForSeconds(1f);
        WaitingForOthers.text = "Waiting for players. Racing in: 6";
        yield return new WaitForSeconds(1f);
        WaitingForOthers.text = "Waiting for players. Racing in: 5";
        yield return new WaitForSeconds(1f);
        WaitingForOthers.text = "Waiting for players. Racing in: 4";
        yield return new WaitForSeconds(1f);
        WaitingForOthers.text = "Waiting for players. Racing in: 3";
        yield return new WaitForSeconds(1f);
        WaitingForOthers.text = "Waiting for players. Racing in: 2";
        yield return new WaitForSeconds(1f);
        WaitingForOthers.text = "Waiting for players. Racing in: 1";
        yield return new WaitForSeconds(1f);
        WaitingForOthers.text = "Race starting shortly...";
    }
    /// <summary>
    /// Puts the scene into its pre-race state. It spawns the player's car with speed, steering and
    /// braking at zero so the car cannot move during the countdown, hides the countdown labels, and
    /// shows or hides HUD panels and traffic by mode. Begin later gives the car its real stats.
    /// Called by Start for solo races and by startNetworkRaceInGame.
    /// </summary>
    public void SetRaceInitials()
    {
        PlayerCarsManager.ins.isRaceStarted = false;
        CurrentCar = PlayerCarsManager.ins.createMyCar();
        CurrentCar.MaxSpeed = 0;
        CurrentCar.MaxSteer = 0;
        CurrentCar.MinSpeed = 0;
        CurrentCar.brakeValue = 0;
        // Every race starts from camera index 1 with the interior camera flag off.
        CurrentActiveCamera = 1;
        PlayerPrefs.SetString("InteriorCam", "FALSE");
        go.alpha = 0;
        count3.alpha = 0;
        count2.alpha = 0;
        count1.alpha = 0;

        // Modes 4 and 5 hide the health, timer and score panels. Mode 3 shows the timer at 0s,
        // hides health and keeps the score panel.
        if (Shared.Instance.mode == 4)
        {
            CurrentCar.isTimerActive = false;
            healthPanel.alpha = 0;
            timer.alpha = 0;
            scorePanel.alpha = 0;
        }
        if(Shared.Instance.mode == 5)
        {
            CurrentCar.isTimerActive = false;
            healthPanel.alpha = 0;
            timer.alpha = 0;
            scorePanel.alpha = 0;
        }
        if (Shared.Instance.mode == 3)
        {
            CurrentCar.isTimerActive = true;
            healthPanel.alpha = 0;
            timer.alpha = 1;
            timerLabel.text = "0s";

        }
        // Mode 2 starts with all traffic off. Begin turns on both two-way arrays after the
        // countdown, while AICars stay off for the whole race.
        if (Shared.Instance.mode == 2)
        {
            for (int i = 0; i < AICars.Length; i++)
            {
                AICars[i].gameObject.SetActive(false);
                AICars[i].enabled = false;

            }
            for (int i = 0; i < AICars2Way.Length; i++)
            {
                AICars2Way[i].gameObject.SetActive(false);
                AICars2Way[i].enabled = false;

            }
            for (int i = 0; i < AICars2WayOp.Length; i++)
            {
                AICars2WayOp[i].gameObject.SetActive(false);
                AICars2WayOp[i].enabled = false;

            }
        }
        else if (Shared.Instance.mode == 1 || Shared.Instance.mode == 3 ||Shared.Instance.mode == 5|| (Shared.Instance.mode == 4 && GameManager.instance.isFakeMultiPlayerGame))
        {
            Debug.Log("Level 1 or 3");
            for (int i = 0; i < AICars2Way.Length; i++)
            {
                AICars2Way[i].gameObject.SetActive(false);
                AICars2Way[i].enabled = false;

            }
            for (int i = 0; i < AICars2WayOp.Length; i++)
            {
                AICars2WayOp[i].gameObject.SetActive(false);
                AICars2WayOp[i].enabled = false;

            }
            for (int i = 0; i < AICars.Length; i++)
            {
                AICars[i].gameObject.SetActive(true);
                AICars[i].enabled = true;

            }
        }
    }
    /// <summary>
    /// Facebook init callback. It signals app activation when the SDK is ready and logs when it is
    /// not.
    /// </summary>
    void InitCallback()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }
    /// <summary>
    /// Replay recording callback. The buttons show only when recording is ready and ReplayState is
    /// 1. When recording is not ready, they are hidden regardless of ReplayState.
    /// </summary>
    public void OnReadyForRecording(bool enabled) //Callback
    {
        if (enabled)
        {
            if (ReplayOptionEnabled == 1)
            {
                replaybut.SetActive(true);
                replaybut2.SetActive(true );
            }
        }
        else
        {
            replaybut.SetActive(false);
            replaybut2.SetActive(false);
        }
    }

    /// <summary>
    /// Ad events are handed to UnityThread.executeInUpdate, so the PlayerPrefs and analytics calls
    /// run on Unity's main thread. Each handler reads its stored total, adds one, saves it and logs
    /// the new total. For example, a stored AdsShown of 4 becomes 5, and the event action reads "5
    /// Ads Shown to this user".
    /// </summary>
    public void HandleAdLoaded(object sender, EventArgs args)
    {
        UnityThread.executeInUpdate(()=> {
            Debug.Log("Google Ad Loaded");
            AdsShown = PlayerPrefs.GetInt("AdsShown");
            AdsShown++;
            PlayerPrefs.SetInt("AdsShown", AdsShown);
            googleAnalytics.LogEvent(new EventHitBuilder()
                .SetEventCategory("Non Rewarded Ad")
                .SetEventAction(AdsShown + " Ads Shown to this user"));
        });
    }
    /// <summary>
    /// Only logs the failure; it is neither counted nor sent to analytics.
    /// </summary>
    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("Google Ad not loaded");
    }

    /// <summary>
    /// Same read, add one and save pattern as HandleAdLoaded, counting opens in the "AdsOpened"
    /// key.
    /// </summary>
    public void HandleOnAdOpened(object sender, EventArgs args)
    {
        UnityThread.executeInUpdate(() => {
            Debug.Log("Google Ad opened");
            AdsOpened = PlayerPrefs.GetInt("AdsOpened");
            AdsOpened++;
            PlayerPrefs.SetInt("AdsOpened", AdsOpened);
            googleAnalytics.LogEvent(new EventHitBuilder()
                .SetEventCategory("Non Rewarded Ad")
                .SetEventAction(AdsOpened + " Ads opened / Tapped by user"));
        });
    }
    /// <summary>
    /// Same pattern again, counting closes in the "AdsClosed" key.
    /// </summary>
    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        UnityThread.executeInUpdate(() => {
            Debug.Log("Google Ad closed");
            AdsClosed = PlayerPrefs.GetInt("AdsClosed");
            AdsClosed++;
            PlayerPrefs.SetInt("AdsClosed", AdsClosed);
            googleAnalytics.LogEvent(new EventHitBuilder()
                .SetEventCategory("Non Rewarded Ad")
                .SetEventAction(AdsClosed + " Ads Closed by this user"));
        });
    }
    /// <summary>
    /// Starts the race when the countdown ends. It resets the game over flags, applies the stored
    /// control scheme, gives the car its stats from the loaded lists, starts the repeating checks,
    /// turns on mode 2 traffic and records the start time. LateUpdate runs UpdateGUI only after
    /// this sets isRaceStarted.
    /// </summary>
    void Begin()
    {
        MultiplayerFinish = false;
        isGameEnd = false;
        isControlSelected = false;
        CurrentActiveCamera = 1;
        SetSelectedControl();

        // Spawns the car here if SetRaceInitials did not run first.
        if (CurrentCar == null)
        {
            CurrentCar = PlayerCarsManager.ins.createMyCar();
        }
        // The selected car's entry of each loaded car stat list is used. It must parse as a float,
        // or Begin throws.
        int selectedCar = int.Parse(PlayerPrefs.GetString("SelectedCar", "01")) - 1;
        // With the default "01" the index is 0, the first entry of each list; a stored "03" reads
        // entry 2.
        CurrentCar.MaxSpeed = float.Parse(Shared.Instance.carVelocity[selectedCar]);

        CurrentCar.MaxSteer = float.Parse(Shared.Instance.carHandling[selectedCar]);

        if (GameManager.instance.isMultiPlayerMode && !GameManager.instance.isFakeMultiPlayerGame)
        {
            CurrentCar.MinSpeed = 0.205f;
        }
        else
        {
            CurrentCar.MinSpeed = 0.205f;
        }
        CurrentCar.brakeValue = float.Parse(Shared.Instance.carBraking[selectedCar]);
        CurrentCar.distanceCovered = 0;
        elapsedTime = 0;
        // Solo races add 0.18 to the car's current speed as a launch boost; multiplayer starts
        // without it.
        if (!GameManager.instance.isMultiPlayerMode)
        {
            CurrentCar.velo = CurrentCar.velo + 0.18f;
        }


        // Overtakes are checked every 0.7 s, and the repeat runs for the rest of the scene.
        InvokeRepeating("OverTakes", 0f, 0.7f);

        // Display health starts at 100 so UpdateGUI can count it down to the car's real health.
        healthPer = 100;
        if (Shared.Instance.mode == 3)
        {
            CurrentCar.isTimerActive = true;
            healthPanel.alpha = 0;
            timer.alpha = 1;
            timerLabel.text = "0s";
            // The mode 3 clock ticks every 0.1 s through runTimer.
            InvokeRepeating("runTimer", 0, 0.1f);
        }
        if (Shared.Instance.mode == 2)
        {
            for (int i = 0; i < AICars2Way.Length; i++)
            {
                AICars2Way[i].gameObject.SetActive(true);
                AICars2Way[i].enabled = true;
            }
            for (int i = 0; i < AICars2WayOp.Length; i++)
            {
                AICars2WayOp[i].gameObject.SetActive(true);
                AICars2WayOp[i].enabled = true;
            }
        }
        PlayerCarsManager.ins.isRaceStarted = true;

        // A real multiplayer race times itself with PhotonNetwork.time, so every client uses the
        // same clock. The fake game stores Time.time for both the player and the AI car, and
        // declareOffliMultiplayerResult later compares the two durations.
        if (GameManager.instance.isMultiPlayerMode && !GameManager.instance.isFakeMultiPlayerGame)
            GameManager.instance.raceStartTime = PhotonNetwork.time; 
        else if (GameManager.instance.isMultiPlayerMode && GameManager.instance.isFakeMultiPlayerGame)
        {
            GameManager.instance.AiCarMultiPLayer.Ai_raceStartTime = Time.time;
            GameManager.instance.raceStartTime = Time.time;
        }

        if (Shared.Instance.isRemoveAdsDone() == 1)
        {

        }
        // Collects every car tagged Player that exists at this moment into GameManager.allCars;
        // cars spawned later are not included.
        GameObject[] car = GameObject.FindGameObjectsWithTag("Player");
        GameManager.instance.allCars = new TransformCarController[car.Length];
        for(int i=0;i<GameManager.instance.allCars.Length;i++)
        {
            GameManager.instance.allCars[i] = car[i].GetComponent<TransformCarController>();
        }
    }

    /// <summary>
    /// Counts the mode 3 clock down from 60 in 0.1 s steps. Once it is below zero, the car is
    /// marked destroyed, and UpdateGUI ends the game on its next frame. Later ticks keep writing
    /// 0.0s while the repeat continues.
    /// </summary>
    public void runTimer()
    {
        timerCount = timerCount - 0.1f;
        timerLabel.text = timerCount.ToString("0.0") + "s";
        if (timerCount < 0)
        {
            timerLabel.text = "0.0s";

            CurrentCar.isDestroyed = true;
            print("runTimer "+CurrentCar.isDestroyed+" "+isGameEnd);


        }
    }

    /// <summary>
    /// Mode 2 keeps one car of each oncoming pair active. When the active car of pair 0/1 or pair
    /// 2/3 falls behind the player in z, it is switched off and its partner is switched on.
    /// LateUpdate runs this every frame once the race has started.
    /// </summary>
    private void updateEnemyCar()
    {
        if (Shared.Instance.mode == 2)
        {
            if ((AICars2WayOp[0].transform.position.z < CurrentCar.transform.position.z) && AICars2WayOp[0].gameObject.activeSelf)
            {
                AICars2WayOp[0].enabled = false;
                AICars2WayOp[0].gameObject.SetActive(false);
                AICars2WayOp[1].enabled = true;
                AICars2WayOp[1].gameObject.SetActive(true);
                Debug.Log("Car 1 active");
            }
            else if ((AICars2WayOp[1].transform.position.z < CurrentCar.transform.position.z) && AICars2WayOp[1].gameObject.activeSelf)
            {
                AICars2WayOp[1].enabled = false;
                AICars2WayOp[1].gameObject.SetActive(false);
                AICars2WayOp[0].enabled = true;
                AICars2WayOp[0].gameObject.SetActive(true);
                Debug.Log("Car 2 active");
            }

            if ((AICars2WayOp[2].transform.position.z < CurrentCar.transform.position.z) && AICars2WayOp[2].gameObject.activeSelf)
            {
                AICars2WayOp[2].enabled = false;
                AICars2WayOp[2].gameObject.SetActive(false);
                AICars2WayOp[3].enabled = true;
                AICars2WayOp[3].gameObject.SetActive(true);
                Debug.Log("Car 3 active");
            }
            else if ((AICars2WayOp[3].transform.position.z < CurrentCar.transform.position.z) && AICars2WayOp[3].gameObject.activeSelf)
            {
                AICars2WayOp[3].enabled = false;
                AICars2WayOp[3].gameObject.SetActive(false);
                AICars2WayOp[2].enabled = true;
                AICars2WayOp[2].gameObject.SetActive(true);
                Debug.Log("Car 4 active");
            }
        }
    }
    /// <summary>
    /// Runs 30 s after Start. If startNetworkRaceInGame has not cleared isWaitingForNetworkRace by
    /// then, this calls onConnectToPhoton(false).
    /// </summary>
    public void fallBackToOfflineRace()
    {
        if (isWaitingForNetworkRace)
        {
            GameManager.instance.onConnectToPhoton(false);
        }
    }
    /// <summary>
    /// Called when the network race can begin. It sets up the car and runs the countdown as a solo
    /// race does, stops the fallback from acting, stores the room's player count and zeroes three
    /// per-race coin keys.
    /// </summary>
    public void startNetworkRaceInGame()
    {
        SetRaceInitials();
        popupWaitingOpp.alpha = 0;
        StartCoroutine(StartRace());
        isWaitingForNetworkRace = false;
        PlayerPrefs.SetInt("Players", PhotonNetwork.playerList.Length);
        PlayerPrefs.SetInt("coinss1", 0);
        PlayerPrefs.SetInt("coinss2", 0);
        PlayerPrefs.SetInt("coinss3", 0);
    }
    /// <summary>
    /// Each of 3, 2 and 1 shows for one second and then fades over 0.5 s, and GO shows for 0.5 s,
    /// so Begin runs about 3.5 s after this starts. "Collision" stays 1 from Awake until this
    /// point.
    /// </summary>
    IEnumerator StartRace()
    {
        GameUI.alpha = 1;

        TweenPanelAlpha.Begin(count3.gameObject, 0, 1);
        yield return new WaitForSeconds(1);
        TweenPanelAlpha.Begin(count3.gameObject, 0.5f, 0);

        TweenPanelAlpha.Begin(count2.gameObject, 0, 1);
        yield return new WaitForSeconds(1);
        TweenPanelAlpha.Begin(count2.gameObject, 0.5f, 0);

        TweenPanelAlpha.Begin(count1.gameObject, 0, 1);
        yield return new WaitForSeconds(1);
        TweenPanelAlpha.Begin(count1.gameObject, 0.5f, 0);

        TweenPanelAlpha.Begin(go.gameObject, 0, 1);
        yield return new WaitForSeconds(0.5f);
        TweenPanelAlpha.Begin(go.gameObject, 0.5f, 0);

        PlayerPrefs.SetInt("Collision", 0);
        Begin();
    }

    /// <summary>
    /// Counts overtakes every 0.7 s. The player's lane comes from x: lane 1 between -3.7723 and
    /// -2.2696, lane 2 between -2.0485 and -0.165, lane 3 between 0.165 and 2.0485, lane 4 between
    /// 2.2696 and 3.7723, and 0 in any gap. Only traffic in the next lane up, lane + 1, is checked.
    /// </summary>
    public void OverTakes()
    {
        if (CurrentCar.transform.position.x > -3.7723f && CurrentCar.transform.position.x < -2.2696f)
        { playerLane = 1; }
        else if (CurrentCar.transform.position.x > -2.0485f && CurrentCar.transform.position.x < -0.165f)
        { playerLane = 2; }
        else if (CurrentCar.transform.position.x > 0.165f && CurrentCar.transform.position.x < 2.0485f)
        { playerLane = 3; }
        else if (CurrentCar.transform.position.x > 2.2696f && CurrentCar.transform.position.x < 3.7723f)
        { playerLane = 4; }
        else { playerLane = 0; }
        // A car counts when it is 1 to 1.8 units to the player's right and 0 to 5 units behind.
        // Example: with the player at x -3.0, z 100 in lane 1, a lane 2 car at x -1.6, z 97 gives
        // differences of -1.4 and -3, so the count goes up and showLabel2 starts. Lane 4 has no
        // check, and mode 5 takes neither branch.
        if (Shared.Instance.mode == 1 || Shared.Instance.mode == 3 || Shared.Instance.mode == 4)
        {
            for (int i = 0; i < AICars.Length; i++)
            {
                if (playerLane == 1 && AICars[i].lane == 2)
                {
                    if (((CurrentCar.transform.position.x - AICars[i].transform.position.x) > -1.8) && ((CurrentCar.transform.position.x - AICars[i].transform.position.x) < -1))
                    {
                        if ((AICars[i].transform.position.z - CurrentCar.transform.position.z) < 0 && (AICars[i].transform.position.z - CurrentCar.transform.position.z) > -5)
                        {
                            overTakeCount = overTakeCount + 1;
                            InvokeRepeating("showLabel2", 0, 2.5f);
                            isActive = true;
                            overtakeLabel.text = overTakeCount.ToString();
                        }
                    }
                }
                if (playerLane == 2 && AICars[i].lane == 3)
                {
                    if (((CurrentCar.transform.position.x - AICars[i].transform.position.x) > -1.8) && ((CurrentCar.transform.position.x - AICars[i].transform.position.x) < -1))
                    {
                        if ((AICars[i].transform.position.z - CurrentCar.transform.position.z) < 0 && (AICars[i].transform.position.z - CurrentCar.transform.position.z) > -5)
                        {
                            overTakeCount = overTakeCount + 1;
                            InvokeRepeating("showLabel2", 0, 2.5f);
                            isActive = true;
                            overtakeLabel.text = overTakeCount.ToString();
                        }
                    }
                }
                if (playerLane == 3 && AICars[i].lane == 4)
                {
                    if (((CurrentCar.transform.position.x - AICars[i].transform.position.x) > -1.8) && ((CurrentCar.transform.position.x - AICars[i].transform.position.x) < -1))
                    {
                        if ((AICars[i].transform.position.z - CurrentCar.transform.position.z) < 0 && (AICars[i].transform.position.z - CurrentCar.transform.position.z) > -5)
                        {
                            overTakeCount = overTakeCount + 1;
                            InvokeRepeating("showLabel2", 0, 2.5f);
                            isActive = true;
                            overtakeLabel.text = overTakeCount.ToString();
                        }
                    }
                }
            }
        }
        else if (Shared.Instance.mode == 2)
        {
            // Mode 2 applies the same position test to both two-way arrays.
            for (int i = 0; i < AICars2Way.Length; i++)
            {
                if (playerLane == 1 && AICars2Way[i].lane == 2)
                {
                    if (((CurrentCar.transform.position.x - AICars2Way[i].transform.position.x) > -1.8) && ((CurrentCar.transform.position.x - AICars2Way[i].transform.position.x) < -1))
                    {
                        if ((AICars2Way[i].transform.position.z - CurrentCar.transform.position.z) < 0 && (AICars2Way[i].transform.position.z - CurrentCar.transform.position.z) > -5)
                        {
                            overTakeCount = overTakeCount + 1;
                            InvokeRepeating("showLabel2", 0, 2.5f);
                            isActive = true;
                            overtakeLabel.text = overTakeCount.ToString();
                        }
                    }
                }
                if (playerLane == 2 && AICars2Way[i].lane == 3)
                {
                    if (((CurrentCar.transform.position.x - AICars2Way[i].transform.position.x) > -1.8) && ((CurrentCar.transform.position.x - AICars2Way[i].transform.position.x) < -1))
                    {
                        if ((AICars2Way[i].transform.position.z - CurrentCar.transform.position.z) < 0 && (AICars2Way[i].transform.position.z - CurrentCar.transform.position.z) > -5)
                        {
                            overTakeCount = overTakeCount + 1;
                            InvokeRepeating("showLabel2", 0, 2.5f);
                            isActive = true;
                            overtakeLabel.text = overTakeCount.ToString();
                        }
                    }
                }
                if (playerLane == 3 && AICars2Way[i].lane == 4)
                {
                    if (((CurrentCar.transform.position.x - AICars2Way[i].transform.position.x) > -1.8) && ((CurrentCar.transform.position.x - AICars2Way[i].transform.position.x) < -1))
                    {
                        if ((AICars2Way[i].transform.position.z - CurrentCar.transform.position.z) < 0 && (AICars2Way[i].transform.position.z - CurrentCar.transform.position.z) > -5)
                        {
                            overTakeCount = overTakeCount + 1;
                            InvokeRepeating("showLabel2", 0, 2.5f);
                            isActive = true;
                            overtakeLabel.text = overTakeCount.ToString();
                        }
                    }
                }
            }
            for (int i = 0; i < AICars2WayOp.Length; i++)
            {
                if (playerLane == 1 && AICars2WayOp[i].lane == 2)
                {
                    if (((CurrentCar.transform.position.x - AICars2WayOp[i].transform.position.x) > -1.8) && ((CurrentCar.transform.position.x - AICars2WayOp[i].transform.position.x) < -1))
                    {
                        if ((AICars2WayOp[i].transform.position.z - CurrentCar.transform.position.z) < 0 && (AICars2WayOp[i].transform.position.z - CurrentCar.transform.position.z) > -5)
                        {
                            overTakeCount = overTakeCount + 1;
                            InvokeRepeating("showLabel2", 0, 2.5f);
                            isActive = true;
                            overtakeLabel.text = overTakeCount.ToString();
                        }
                    }
                }
                if (playerLane == 2 && AICars2WayOp[i].lane == 3)
                {
                    if (((CurrentCar.transform.position.x - AICars2WayOp[i].transform.position.x) > -1.8) && ((CurrentCar.transform.position.x - AICars2WayOp[i].transform.position.x) < -1))
                    {
                        if ((AICars2WayOp[i].transform.position.z - CurrentCar.transform.position.z) < 0 && (AICars2WayOp[i].transform.position.z - CurrentCar.transform.position.z) > -5)
                        {
                            overTakeCount = overTakeCount + 1;
                            InvokeRepeating("showLabel2", 0, 2.5f);
                            isActive = true;
                            overtakeLabel.text = overTakeCount.ToString();
                        }
                    }
                }
                if (playerLane == 3 && AICars2WayOp[i].lane == 4)
                {
                    if (((CurrentCar.transform.position.x - AICars2WayOp[i].transform.position.x) > -1.8) && ((CurrentCar.transform.position.x - AICars2WayOp[i].transform.position.x) < -1))
                    {
                        if ((AICars2WayOp[i].transform.position.z - CurrentCar.transform.position.z) < 0 && (AICars2WayOp[i].transform.position.z - CurrentCar.transform.position.z) > -5)
                        {
                            overTakeCount = overTakeCount + 1;
                            InvokeRepeating("showLabel2", 0, 2.5f);
                            isActive = true;
                            overtakeLabel.text = overTakeCount.ToString();
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// The first call shows the overtake label. The next call, 2.5 s later, hides it, cancels the
    /// repeat and resets isActive to true for the next overtake.
    /// </summary>
    void showLabel2()
    {
        labelTween2.Play(isActive);
        if(isActive)
        {
            isActive = false;
        }
        else
        {
            isActive = true;
            CancelInvoke("showLabel2");
        }
    }
    /// <summary>
    /// Plays the top-speed label toward isFast. Once the car is below top speed, the repeat is
    /// cancelled, and the call still plays one final hide.
    /// </summary>
    void showLabel()
    {
        if (isFast)
        {

        }
        else
        {
            CancelInvoke("showLabel");
        }
        labelTween.Play(isFast);
    }
    /// <summary>
    /// Runs after every Update, so the HUD reads the car's values after they have changed this
    /// frame.
    /// </summary>
    void LateUpdate()
    {
        if (PlayerCarsManager.ins.isRaceStarted)
        {
            UpdateGUI();
            updateEnemyCar();
            // Reaching MaxSpeed starts a top-speed stretch, and dropping below it adds the stretch
            // to elapsedTime. Example: holding top speed from 10.0 s to 14.5 s adds 4.5.
            if (CurrentCar.velo >= CurrentCar.MaxSpeed && (!isFast))
            {
                isFast = true;
                timeStart = Time.time;
            }
            else if (CurrentCar.velo < CurrentCar.MaxSpeed && isFast)
            {
                isFast = false;
                timeEnd = Time.time;
                elapsedTime = elapsedTime + (timeEnd - timeStart);
                Debug.Log("Invoked");
            }

            // While the car is fast, the label shows the current stretch in seconds, and showLabel
            // is scheduled again every frame.
            if (isFast)
            {
                InvokeRepeating("showLabel", 0f, 2.5f);

                timeEnd = Time.time;
                topSpeedLabel.text = (timeEnd - timeStart).ToString("00.0")+"s";
            }
        }
    }
    public void showMultiPlayerScoreBoard()
    {
        MP_RaceOver.alpha = 0;
        MP_ScoreBoard.alpha = 1;
    }

    /// <summary>
    /// Result of a fake multiplayer race. Each time is cut to two decimals (12.3456 becomes 12.34),
    /// and the lower time takes the first scoreboard row. Equal times put the AI car first.
    /// </summary>
    public void declareOffliMultiplayerResult()
    {
        float player1 = (int)((GameManager.instance.raceFinishTime - GameManager.instance.raceStartTime) * 100) / 100f;
        float player2 = (int)((GameManager.instance.AiCarMultiPLayer.Ai_raceFinishTime - GameManager.instance.AiCarMultiPLayer.Ai_raceStartTime) * 100) / 100f;
        print("declareOffliMultiplayerResult " + player1 + " " + player2);
        if (player1 < player2)
        {
            ins.MP_ScoreBoard.transform.FindChild("Player_1_Name").GetComponent<UILabel>().text = ConnectPhoton.MultiPlayer_PLayer_Name + "";
            ins.MP_ScoreBoard.transform.FindChild("Player_1_Time").GetComponent<UILabel>().text = "" + player1 + " Sec";

            ins.MP_ScoreBoard.transform.FindChild("Player_2_Name").GetComponent<UILabel>().text = GameManager.instance.Multiplayer_Ai_Name + "";
            ins.MP_ScoreBoard.transform.FindChild("Player_2_Time").GetComponent<UILabel>().text = "" + player2 + " Sec";
            ins.showMultiPlayerScoreBoard();

        }
        else
        {
            ins.MP_ScoreBoard.transform.FindChild("Player_1_Name").GetComponent<UILabel>().text = GameManager.instance.Multiplayer_Ai_Name + "";
            ins.MP_ScoreBoard.transform.FindChild("Player_1_Time").GetComponent<UILabel>().text = "" + player2 + " Sec";

            ins.MP_ScoreBoard.transform.FindChild("Player_2_Name").GetComponent<UILabel>().text = ConnectPhoton.MultiPlayer_PLayer_Name + "";
            ins.MP_ScoreBoard.transform.FindChild("Player_2_Time").GetComponent<UILabel>().text = "" + player1 + " Sec";
            ins.showMultiPlayerScoreBoard();

        }

        CurrentCar.MultiplayerFinish = false;
        isGameEnd = true;
    }
    /// <summary>
    /// Called each frame from LateUpdate while the race runs. It refreshes the distance, score,
    /// speed and health labels, then handles a real multiplayer finish or the solo game over.
    /// </summary>
    public void UpdateGUI()
    {
        if (!CurrentCar.isDestroyed)
        {
            // Multiplayer shows the distance left to the finish line's z and a score of distance /
            // 10. Example: a finish at z 2000 with 1234.7 covered gives "766" and "123".
            if (GameManager.instance.isMultiPlayerMode)
            {
                float rem = MultiplayerFinishLine.transform.position.z - (int)CurrentCar.distanceCovered;
                distance.text = rem.ToString("F0");
                score.text = ((int)CurrentCar.distanceCovered / 10) + "";
            }

            else
            {
                // Solo labels update only while the speed readout (velo × 209) is above 31.
                // Example: 1234.7 covered is cut to 1234, giving 12.34 + 0.01 shown as "12.35" and
                // a score of 123.
                if ((int)(CurrentCar.velo * 209) > 31)
                {
                    distance.text = (((int)CurrentCar.distanceCovered / 100f) + 0.01).ToString("N");
                    score.text = ((int)CurrentCar.distanceCovered / 10) + "";
                }
            }

        }
        // The readout truncates, so a velo of 0.5 gives 104.5 and shows "104".
        speed.text = ((int)(CurrentCar.velo * 209)) + "";
        // The health label drops one point per frame toward the car's health, so a hit from 100 to
        // 80 plays out over 20 frames.
        if (healthPer > CurrentCar.health)
        {
            healthPer--;
            health.text = healthPer + "";
        }

        if (GameManager.instance.isMultiPlayerMode && !GameManager.instance.isFakeMultiPlayerGame)
        {
            // A real multiplayer finish hides the HUD, records the Photon finish time, passes the
            // race duration to setPlayerPositions and shows the scoreboard. Clearing
            // MultiplayerFinish makes this block run only once.
            if (CurrentCar.MultiplayerFinish)
            {
                GameUIObject.SetActive(false);
                pause.enabled = false;
                cameraButton.enabled = false;


                GameUI.alpha = 0;
                MultiplayerGameOverScreen.alpha = 1;
                GameUIObject.SetActive(false);
                MP_RaceOver.alpha = 1;
                GameUI.alpha = 0;
                MP_ScoreBoard.alpha = 0;
                GameManager.instance.raceFinishTime = PhotonNetwork.time;
                GameManager.instance.setPlayerPositions(GameManager.instance.raceFinishTime - GameManager.instance.raceStartTime);

                isGameEnd = true;
                CurrentCar.MultiplayerFinish = false;
                showMultiPlayerScoreBoard();
            }
        }


        if (!GameManager.instance.isMultiPlayerMode)
        {
            // Solo game over, run once thanks to isGameEnd. Setting the time scale to 0 freezes
            // the scene behind the game over screen.
            if (CurrentCar.isDestroyed || CurrentCar.MultiplayerFinish)
            {
                if (!isGameEnd)
                {
                    GameOverScreen.alpha = 1;
                    isGameEnd = true;

                    GameUIObject.SetActive(false);

                    Time.timeScale = 0;
                    healthPer = 0;
                    health.text = healthPer + "";

                    // Mode 2 hides every traffic array once the game is over.
                    if (Shared.Instance.mode == 2)
                    {
                        for (int i = 0; i < AICars.Length; i++)
                        {
                            AICars[i].gameObject.SetActive(false);
                            AICars[i].enabled = false;

                        }
                        for (int i = 0; i < AICars2Way.Length; i++)
                        {
                            AICars2Way[i].gameObject.SetActive(false);
                            AICars2Way[i].enabled = false;

                        }
                        for (int i = 0; i < AICars2WayOp.Length; i++)
                        {
                            AICars2WayOp[i].gameObject.SetActive(false);
                            AICars2WayOp[i].enabled = false;

                        }
                    }
                    // Only the ad depends on ads not being removed; rewards, the high score and
                    // leaderboard posting run for every player.
                    if (Shared.Instance.isRemoveAdsDone() == 0)
                    {
                        // A cached rewarded video takes priority. Otherwise the interstitial
                        // loaded in Start is shown.
                        if (Chartboost.hasRewardedVideo(CBLocation.Default))
                        {
                            Chartboost.showRewardedVideo(CBLocation.Default);
                            Chartboost.cacheRewardedVideo(CBLocation.Default);
                        }
                        else
                        {
                            interstitial.Show();
                        }
                    }
                        pause.enabled = false;
                        cameraButton.enabled = false;
                        // Rewards are distance × 10 coins, 20 per overtake, and 10 per second at
                        // top speed rounded to one decimal. Example: "12.40" km, 7 overtakes and
                        // 15.02 s give 124 + 140 + 150 = 414 coins, or 828 when the multiplier is
                        // active.
                        GameOverDistance.text = distance.text + " KM";
                        float distanceCoins = float.Parse(distance.text) * 10.0f;
                        GameOverDistanceMoney.text = distanceCoins.ToString("f0");
                        totalSpeed.text = (elapsedTime).ToString("00.0") + " S";
                        overtake.text = overTakeCount.ToString();
                        overtakeMoney.text = (overTakeCount * 20) + "";
                        float topSpeedSeconds;
                        if (float.TryParse(elapsedTime.ToString("00.0"), out topSpeedSeconds))
                            totalSpeedMoney.text = (topSpeedSeconds * 10) + "";

                        // The three TryParse calls only check that every label parses, and
                        // totalCoins is then rebuilt from all three. If any label fails to parse,
                        // totalMoney keeps its old text and no coins are added.
                        float totalCoins = 0;
                        if (float.TryParse(GameOverDistanceMoney.text, out totalCoins))
                        {
                            if (float.TryParse(overtakeMoney.text, out totalCoins))
                            {
                                if (float.TryParse(totalSpeedMoney.text, out totalCoins))
                                {
                                    totalCoins = float.Parse(GameOverDistanceMoney.text);
                                    totalCoins = totalCoins + float.Parse(overtakeMoney.text);
                                    totalCoins = totalCoins + float.Parse(totalSpeedMoney.text);

                                    if (Shared.Instance.isMultiplier())
                                    {
                                        totalCoins = totalCoins * 2;
                                        totalMoney.text = totalCoins.ToString();

                                        // coins1 counts from 5000 when the key is missing, and the
                                        // total is truncated to an int before it is added.
                                        PlayerPrefs.SetInt("coins1", PlayerPrefs.GetInt("coins1", 5000) + (int)totalCoins);
                                        Debug.Log("Before save currency multiply: " + Shared.Instance.currency);
                                        Debug.Log("after save currency: " + Shared.Instance.currency);
                                    }
                                    else
                                    {
                                        totalMoney.text = totalCoins.ToString();
                                        PlayerPrefs.SetInt("coins1", PlayerPrefs.GetInt("coins1", 5000) + (int)totalCoins);
                                        Debug.Log("brfore save currency: " + Shared.Instance.currency);
                                        Debug.Log("after save currency: " + Shared.Instance.currency);
                                    }

                                }
                            }
                        }

                        // The high score and the leaderboard use the coin total. A total equal to
                        // the saved high score rewrites it.
                        int score = Convert.ToInt32(float.Parse(totalMoney.text));
                        SavedHighscore = PlayerPrefs.GetInt("Highscore");
                        if (score >= SavedHighscore)
                        {
                            PlayerPrefs.SetInt("Highscore", score);
                            totalHighscore.text = score.ToString();
                        }
                        else
                        {
                            totalHighscore.text = SavedHighscore.ToString();
                        }

                        // Scores go to the board for the current mode, with modes 1 and 4 sharing
                        // one. Nothing is reported unless the user is already signed in.
                        if (Social.localUser.authenticated)
                        {
                            if (Shared.Instance.mode == 1)
                            {
                                Social.ReportScore(score, "LEADERBOARD_ID_1", (bool success) =>
                                {
                                    Debug.Log(success ? "Reported score successfully" : "Failed to report score");
                                });
                            }
                            if (Shared.Instance.mode == 2)
                            {
                                Social.ReportScore(score, "LEADERBOARD_ID_2", (bool success) =>
                                {
                                    Debug.Log(success ? "Reported score successfully" : "Failed to report score");
                                });
                            }
                            if (Shared.Instance.mode == 3)
                            {
                                Social.ReportScore(score, "LEADERBOARD_ID_3", (bool success) =>
                                {
                                    Debug.Log(success ? "Reported score successfully" : "Failed to report score");
                                });
                            }
                            if (Shared.Instance.mode == 4)
                            {
                                Social.ReportScore(score, "LEADERBOARD_ID_1", (bool success) =>
                                {
                                    Debug.Log(success ? "Reported score successfully" : "Failed to report score");
                                });
                            }
                        }
                }
            }
        }
    }

    /// <summary>
    /// Moves to the next camera, wrapping to 0 after the last one, and activates only that one.
    /// isCarCam is true for the first camera and false for the second; any other camera leaves it
    /// unchanged.
    /// </summary>
    public void OnChangeCameraClick()
    {
        int index = CurrentActiveCamera + 1 >= Cameras.Length ? 0 : CurrentActiveCamera + 1;
        for (int i = 0; i < Cameras.Length; i++)
        {
            Cameras[i].SetActive(i == index);
        }
        CurrentActiveCamera = index;

        if (Cameras[0].activeSelf)
        {
            Shared.Instance.isCarCam = true;
        }
        else if (Cameras[1].activeSelf)
        {
            Shared.Instance.isCarCam = false;
        }
    }

    /// <summary>
    /// Time scale to restore on resume. After Awake it holds 1.2 for medium and hard solo races.
    /// </summary>
    float pausedTimeScale = 1;

    /// <summary>
    /// Freezes the game, keeping the scale to resume at, and syncs the toggle sprites with the
    /// current states.
    /// </summary>
    public void OnPauseClick()
    {
        pausedTimeScale = Time.timeScale;
        Time.timeScale = 0;
        PauseScreen.alpha = 1;
        if (soundstate == ToggleButtonStates.Closed)
            TweenScale.Begin(sound.gameObject, 0f, Vector3.zero);
        else
            TweenScale.Begin(sound.gameObject, 0f, Vector3.one);
        if (musicstate == ToggleButtonStates.Closed)
            TweenScale.Begin(music.gameObject, 0f, Vector3.zero);
        else
            TweenScale.Begin(music.gameObject, 0f, Vector3.one);
    }
    /// <summary>
    /// If the control scheme changed while paused, a loaded interstitial is destroyed, and the
    /// scene reloads at time scale 1 with the new scheme. Otherwise the pause screen hides and play
    /// resumes at the saved scale.
    /// </summary>
    public void OnPauseScreenRaceClick()
    {
        if (isControlSelected)
        {
            if (interstitial.IsLoaded())
            {
                interstitial.Destroy();
            }
            Application.LoadLevelAsync(Application.loadedLevelName);
            isControlSelected = false;
            Time.timeScale = 1;
            SetSelectedControl();
        }
        else
        {
            PauseScreen.alpha = 0;
            Time.timeScale = pausedTimeScale;
        }
    }
    /// <summary>
    /// Multiplayer leaves the Photon room, sets ReplayOnline, may show an ad when ads are not
    /// removed, and loads scene 0. Solo races load scene 1.
    /// </summary>
    public void OnGameOverScreenRaceClick()
    {
        GameOverScreen.alpha = 0;
        
        if (GameManager.instance.isMultiPlayerMode)
        {
            if (PhotonNetwork.connected)
            {
                PhotonNetwork.Disconnect();
                GameManager.instance.isMultiPlayerMode = false;
            }
            PlayerPrefs.SetFloat("ReplayOnline", 1f);

            if (Shared.Instance.isRemoveAdsDone() == 0)
            {
               
                     if (Chartboost.hasRewardedVideo(CBLocation.LevelStart))
                    {
                        Chartboost.showRewardedVideo(CBLocation.LevelStart);
                        Chartboost.cacheRewardedVideo(CBLocation.LevelStart);
                    }
                    else
                    {
                        interstitial.Show();
                    }
            }
            Application.LoadLevelAsync(0);
        }
        else
        {
            Application.LoadLevelAsync(1);
        }
    }

/// <summary>
/// The horn collider is the car's own object; horn() switches it back off.
/// </summary>
public void hornon()
{
    CurrentCar.horncollider.SetActive(true);
}

public void hornoff()
{
    CurrentCar.horncollider.SetActive(false);
}
/// <summary>
/// Keeps the car's horn collider on for 3.14 s.
/// </summary>
IEnumerator horn()
{
    hornon();
    yield return new WaitForSeconds(3.14f);
    hornoff();
}
    /// <summary>
    /// Plays the horn sound. In a real multiplayer race it only turns the horn collider on for 3.14
    /// s and returns.
    /// </summary>
    public void OnHornPress()
    {

        hornAudio.pitch = 1f;
        hornAudio.Play();
        if (GameManager.instance.isMultiPlayerMode&&!GameManager.instance.isFakeMultiPlayerGame)
        {
            StartCoroutine(horn());
            return;
        }
        // The horn looks for the nearest car ahead in the player's lane. It asks that car to change
        // lanes only if it is less than 20 ahead.
        TransformCarControllerAI carAhead = null;
        float distance = 1000000;
        int tempLane;
        // Lanes use the same x bounds as OverTakes, so a car in a gap gets lane 0, and no traffic
        // lane is numbered 0 there.
        if (CurrentCar.transform.position.x > -3.7723f && CurrentCar.transform.position.x < -2.2696f)
        { tempLane = 1; }
        else if (CurrentCar.transform.position.x > -2.0485f && CurrentCar.transform.position.x < -0.165f)
        { tempLane = 2; }
        else if (CurrentCar.transform.position.x > 0.165f && CurrentCar.transform.position.x < 2.0485f)
        { tempLane = 3; }
        else if (CurrentCar.transform.position.x > 2.2696f && CurrentCar.transform.position.x < 3.7723f)
        { tempLane = 4; }
        else { tempLane = 0; }
        // Modes 1, 3 and 4 search AICars, and mode 2 searches AICars2Way.
        if (Shared.Instance.mode == 1 || Shared.Instance.mode == 3 || Shared.Instance.mode == 4)
        {
            // Example: with the player in lane 2 at z 100 and lane 2 cars at z 112 and 130, the
            // car at 112 wins. Since 12 is under 20, it changes lane. A car at or behind the
            // player's z is skipped.
            for (int i = 0; i < AICars.Length; i++)
            {
                if (AICars[i].lane == tempLane && AICars[i].transform.position.z > CurrentCar.transform.position.z)
                {
                    if ((AICars[i].transform.position.z - CurrentCar.transform.position.z) < distance)
                    {
                        distance = AICars[i].transform.position.z - CurrentCar.transform.position.z;
                        carAhead = AICars[i];
                    }
                }
            }
        }
        if(Shared.Instance.mode == 2)
        {
            for (int i = 0; i < AICars2Way.Length; i++)
            {
                if (AICars2Way[i].lane == tempLane && AICars2Way[i].transform.position.z > CurrentCar.transform.position.z)
                {
                    if ((AICars2Way[i].transform.position.z - CurrentCar.transform.position.z) < distance)
                    {
                        distance = AICars2Way[i].transform.position.z - CurrentCar.transform.position.z;
                        carAhead = AICars2Way[i];
                    }
                }
            }
        }
        // When no car is found ahead, distance stays at 1000000 and nothing happens.
        if (carAhead != null && distance < 20)
        {
            carAhead.DecideLaneChanging();
        }
    }

    /// <summary>
    /// Opens the quit confirmation, disables the pause and camera buttons and saves the sound and
    /// music choices. Time stays stopped from OnPauseClick.
    /// </summary>
    public void OnPauseScreenQuitClick()
    {
        popup.alpha = 1;

        PauseScreen.alpha = 0;
        pause.enabled = false;
        cameraButton.enabled = false;

        PlayerPrefs.SetString("Sound", soundstate == ToggleButtonStates.Open ? "ON" : "OFF");
        PlayerPrefs.SetString("Music", musicstate == ToggleButtonStates.Open ? "ON" : "OFF");
    }

    /// <summary>
    /// Leaves to scene 0. It restores listener volume if sound is on, disconnects from Photon when
    /// connected, destroys a loaded interstitial and sets the time scale back to 1 so the menu
    /// runs.
    /// </summary>
    public void OnGameOverScreenQuitClick()
    {
        if (soundstate == ToggleButtonStates.Open)
        {
            AudioListener.volume = 1;
        }
        if (PhotonNetwork.connected)
        {
            PhotonNetwork.Disconnect();
            GameManager.instance.isMultiPlayerMode = false;
        }

        if (interstitial.IsLoaded())
        {
            interstitial.Destroy();
        }
        Time.timeScale = 1;
        Application.LoadLevelAsync(0);
    }
    /// <summary>
    /// Same exit as the game over quit, except that Photon is disconnected only while in
    /// multiplayer mode.
    /// </summary>
    public void PopupYesClick()
    {
        if (soundstate == ToggleButtonStates.Open)
        {
            AudioListener.volume = 1;
        }
        if (GameManager.instance.isMultiPlayerMode && PhotonNetwork.connected)
        {
            PhotonNetwork.Disconnect();
            GameManager.instance.isMultiPlayerMode = false;
        }

        if (interstitial.IsLoaded())
        {
            interstitial.Destroy();
        }
        Time.timeScale = 1;
        Application.LoadLevelAsync(0);
    }
    /// <summary>
    /// Returns from the quit popup to the pause screen and re-enables the pause and camera buttons.
    /// </summary>
    public void PopupNoClick()
    {
        popup.alpha = 0;
        PauseScreen.alpha = 1;

        pause.enabled = true;
        cameraButton.enabled = true;
        }

    /// <summary>
    /// Loads the three toggles, treating missing keys as sound on, music on and tilt control. Each
    /// sprite is scaled to 1 when its option is on and to 0 when off; control01 shows tilt and
    /// control02 the other scheme.
    /// </summary>
    public void SetPreferences()
    {
        soundstate = PlayerPrefs.GetString("Sound", "ON").Equals("ON") ? ToggleButtonStates.Open : ToggleButtonStates.Closed;
        musicstate = PlayerPrefs.GetString("Music", "ON").Equals("ON") ? ToggleButtonStates.Open : ToggleButtonStates.Closed;
        tiltcontrolstate = PlayerPrefs.GetString("Controller", "isTilt").Equals("isTilt") ? ToggleButtonStates.Open : ToggleButtonStates.Closed;

        if (soundstate == ToggleButtonStates.Closed)
            TweenScale.Begin(sound.gameObject, 0f, Vector3.zero);
        else
            TweenScale.Begin(sound.gameObject, 0f, Vector3.one);
        if (musicstate == ToggleButtonStates.Closed)
            TweenScale.Begin(music.gameObject, 0f, Vector3.zero);
        else
            TweenScale.Begin(music.gameObject, 0f, Vector3.one);

        if (tiltcontrolstate == ToggleButtonStates.Open)
        {
            TweenScale.Begin(control01.gameObject, 0, Vector3.one);
            TweenScale.Begin(control02.gameObject, 0, Vector3.zero);
        }
        else
        {
            TweenScale.Begin(control01.gameObject, 0, Vector3.zero);
            TweenScale.Begin(control02.gameObject, 0, Vector3.one);
        }
    }

    /// <summary>
    /// Flips the sound state, sprite, saved preference and AudioListener.volume. Music is
    /// unaffected, because its source ignores the listener volume.
    /// </summary>
    public void OnPauseSoundClick()
    {
        if (soundstate == ToggleButtonStates.Open)
        {
            TweenScale.Begin(sound.gameObject, 0f, Vector3.zero);
            soundstate = ToggleButtonStates.Closed;
            PlayerPrefs.SetString("Sound", soundstate == ToggleButtonStates.Open ? "ON" : "OFF");
            AudioListener.volume = 0;
        }
        else
        {
            TweenScale.Begin(sound.gameObject, 0f, Vector3.one);
            soundstate = ToggleButtonStates.Open;
            PlayerPrefs.SetString("Sound", soundstate == ToggleButtonStates.Open ? "ON" : "OFF");
            AudioListener.volume = 1;
        }
    }

    /// <summary>
    /// Flips the music state, sprite and saved preference, and changes only the music source's
    /// volume.
    /// </summary>
    public void OnPauseMusicClick()
    {
        if (musicstate == ToggleButtonStates.Open)
        {
            TweenScale.Begin(music.gameObject, 0f, Vector3.zero);
            musicstate = ToggleButtonStates.Closed;
            PlayerPrefs.SetString("Music", musicstate == ToggleButtonStates.Open ? "ON" : "OFF");
            audioS.volume = 0;
        }
        else
        {
            TweenScale.Begin(music.gameObject, 0f, Vector3.one);
            musicstate = ToggleButtonStates.Open;
            PlayerPrefs.SetString("Music", musicstate == ToggleButtonStates.Open ? "ON" : "OFF");
            audioS.volume = 1;
        }
    }
    /// <summary>
    /// Flips the tilt state and switches selectedCtrl between isTilt and isAnalog, then saves it;
    /// any other stored value is left unchanged. The new scheme takes effect when the pause Race
    /// button reloads the scene.
    /// </summary>
    public void OnPauseControl01Click()
    {
        
        Debug.Log("OPC1C");
        if (tiltcontrolstate == ToggleButtonStates.Closed)
        {
            TweenScale.Begin(control01.gameObject, 0, Vector3.one);
            TweenScale.Begin(control02.gameObject, 0, Vector3.zero);
            tiltcontrolstate = ToggleButtonStates.Open;
        }
        else
        {
            TweenScale.Begin(control01.gameObject, 0, Vector3.zero);
            TweenScale.Begin(control02.gameObject, 0, Vector3.one);
            tiltcontrolstate = ToggleButtonStates.Closed;
        }
        switch (selectedCtrl)
        {
            case "isTilt":
                selectedCtrl = "isAnalog";
                break;
            case "isAnalog":
                selectedCtrl = "isTilt";
                break;
        }
        PlayerPrefs.SetString("Controller", selectedCtrl);
        isControlSelected = true;
    }

    /// <summary>
    /// Does the same flip and save as OnPauseControl01Click, starting from the other sprite.
    /// </summary>
    public void OnPauseControl02Click()
    {
        if (tiltcontrolstate == ToggleButtonStates.Open)
        {
            TweenScale.Begin(control01.gameObject, 0, Vector3.zero);
            TweenScale.Begin(control02.gameObject, 0, Vector3.one);
            tiltcontrolstate = ToggleButtonStates.Closed;
        }
        else
        {
            TweenScale.Begin(control01.gameObject, 0, Vector3.one);
            TweenScale.Begin(control02.gameObject, 0, Vector3.zero);
            tiltcontrolstate = ToggleButtonStates.Open;
        }
        switch (selectedCtrl)
        {
            case "isTilt":
                selectedCtrl = "isAnalog";
                break;
            case "isAnalog":
                selectedCtrl = "isTilt";
                break;
        }
        PlayerPrefs.SetString("Controller", selectedCtrl);
        isControlSelected = true;
    }

    /// <summary>
    /// Maps isTilt to Steeringmode 1 and isAnalog to Steeringmode 2, and shows the matching object
    /// in Ctrls. Any other value changes nothing.
    /// </summary>
    void SetSelectedControl()
    {
        switch (selectedCtrl)
        {
            case "isTilt":
                Shared.Instance.Steeringmode = 1;
                Ctrls[0].SetActive(true);
                Ctrls[1].SetActive(false);
                break;
            case "isAnalog":
                Shared.Instance.Steeringmode = 2;
                Ctrls[0].SetActive(false);
                Ctrls[1].SetActive(true);
                break;
        }
    }
    public void nothingDone()
    {

    }

    /// <summary>
    /// Open means the option is on; SetPreferences maps "ON" and "isTilt" to Open.
    /// </summary>
    private enum ToggleButtonStates
    {
        Closed = 0,
        Open = 1,
    }
}
