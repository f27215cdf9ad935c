/*
 * Runs the game's main menu. UI panels are shown and hidden by setting alpha to 1 or 0, and the
 * coin balance lives in PlayerPrefs under "coins1" (default 5000) and is copied into several
 * labels after every change. Awake copies store settings into PlayerPrefs and applies the saved
 * audio toggles. Start loads car, upgrade and lock data through Shared.Instance, builds the car
 * screen and loads two AdMob interstitials; OnEnable and OnDisable attach and detach the
 * Chartboost handlers. The flow runs from main menu to car selection, game mode, difficulty and
 * level, then loads scene 1 asynchronously or starts a Photon multiplayer connection. Ad callbacks
 * bump counters in PlayerPrefs, log Google Analytics events and in some cases grant 100 coins,
 * while Update drives the daily-reward countdown and an 18-second loading watchdog.
 */
using UnityEngine;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using ChartboostSDK;
using GoogleMobileAds.Api;
using System;
using System.Collections;

/// <summary>
/// Expects every public UI reference below to be assigned in the Inspector, because the handlers
/// use them directly; the arrays cars, DayRewards and the three bar arrays must also have the sizes
/// the code indexes (7, 5 and 3).
/// </summary>
public class ButtonsNotifier : MonoBehaviour
{
	//Google Analytics holder
	public GoogleAnalyticsV4 googleAnalytics;

	/// <summary>
	/// Played at volume 0.7 on the music source by dayCheck whenever a daily reward is paid out.
	/// </summary>
	public AudioClip CashSound;
	/// <summary>
	/// Overwritten in Awake with the scene object found by the name "DoNotEdit", so any Inspector
	/// value is replaced.
	/// </summary>
	public GameObject Loadsetup;

	//Store holders
	private Store storein;

	/// <summary>
	/// Duration in seconds shared by the scale, position and rotation tweens in OnMoreButtonsClick.
	/// </summary>
	public float MoreButtonsTransitionTime = 0.2f;
	/// <summary>
	/// Panels are switched by alpha alone, so a hidden panel stays active in the scene; each
	/// navigation handler sets one panel to 0 and the next to 1.
	/// </summary>
	public UIPanel MainMenu;
	public UIPanel Settings;
	public UIPanel CarSelection;
	public UIPanel LevelSelection;
	public UIPanel BuyCashSelection;
	/// <summary>
	/// Only hidden by rateNo; this class never raises its alpha.
	/// </summary>
	public UIPanel ratePopup;

	public UIPanel GameMode;
	/// <summary>
	/// Shown by OpenDailyRewards, which also sets RewardOpen so that Update refreshes the countdown
	/// every frame while it is open.
	/// </summary>
	public UIPanel RewardsScreen;
	/// <summary>
	/// Raised by showRewardVideo when neither ad source is ready, and lowered again three seconds
	/// later by the Noadsavailgo coroutine.
	/// </summary>
	public UIPanel Noadsavail;

	public UIPanel DifficultySelection;
	/// <summary>
	/// Awake forces this popup hidden if the scene starts with it visible.
	/// </summary>
	public UIPanel restoredpopup;

	//Rating system
	int rateCount;

	//Rewards Related
	public bool RewardOpen;

	/// <summary>
	/// Hidden when a level loads or the multiplayer flow starts, and shown again by
	/// OnCarSelectionBackClick.
	/// </summary>
	public UIPanel Background;
	/// <summary>
	/// These four buttons open from the MoreButtons toggle; OnMoreButtonsClick sets Facebook's
	/// alpha from Chartboost.hasMoreApps on every click.
	/// </summary>
	public UI2DSprite Facebook;
	public UI2DSprite Rating;
	public UI2DSprite NoAds;
	public UI2DSprite Restore;
	/// <summary>
	/// Filled by SaveMoreButtonsPositions in Start; the y of RatingsPosition, NoAdsPosition and
	/// RestorePosition sets where the buttons land when the menu opens.
	/// </summary>
	public Vector3 FacbookPosition;
	public Vector3 RatingsPosition;
	public Vector3 NoAdsPosition;
	public Vector3 RestorePosition;
	public Vector3 FacebookPosition;
	public Vector3 ratings2;

	#region OptionsHoldersVars
	/// <summary>
	/// Two-state flag shared by the more-buttons menu and each settings option; Open means on
	/// (sound, replay, music) or tilt selected for the controls.
	/// </summary>
	private enum ToggleButtonStates
	{
		Closed,
		Open
	}

	//Options Holders
	private ToggleButtonStates morebuttonstate;
	/// <summary>
	/// Read from PlayerPrefs strings by SetPreferences, changed by the settings click handlers, and
	/// written back to PlayerPrefs only in OnSettingsBackClick.
	/// </summary>
	private ToggleButtonStates soundstate;
	private ToggleButtonStates musicstate;
	private ToggleButtonStates tiltcontrolstate;
	private ToggleButtonStates replaystate;
	/// <summary>
	/// Check-mark sprites: a scale of Vector3.zero hides one and Vector3.one shows it, always
	/// applied with zero duration.
	/// </summary>
	public UI2DSprite sound;
	public UI2DSprite replay;
	public UI2DSprite music;
	/// <summary>
	/// Exactly one of the two control marks is visible: control01 when tilt is selected, control02
	/// otherwise.
	/// </summary>
	public UI2DSprite control01;
	public UI2DSprite control02;
	/// <summary>
	/// One sprite per streak day, indexed by PrizeDay minus one; days 5 and later all light index
	/// 4.
	/// </summary>
	public UI2DSprite[] DayRewards;
	#endregion

	/// <summary>
	/// The toggle button: its local position is where the four buttons collapse to, its x is the
	/// column they line up on when open, and it rotates to 180 degrees on open and 360 on close.
	/// </summary>
	public UI2DSprite MoreButtons;

	/// <summary>
	/// Preview of the current car and colour; its anchor offsets are set per car id so each car's
	/// sprite fits the frame.
	/// </summary>
	public UI2DSprite selectedCar;
	/// <summary>
	/// Colour variants of the current car, loaded from the Resources folder named "0" plus the car
	/// id, for example "03" for car 3; currentColor indexes it.
	/// </summary>
	public Sprite[] carTextures;
	/// <summary>
	/// Indexes both carTextures and Shared.Instance.carColor, so both must have an entry for it;
	/// Start resets it to 0 and the paint buttons wrap it around.
	/// </summary>
	public int currentColor = 0;
	/// <summary>
	/// Which upgrade the open popup2 buys: 1 speed, 2 handling, 3 braking. Set by the upgrade
	/// methods and reset to 0 after each purchase.
	/// </summary>
	public int powerUpSelected = 0;

	/// <summary>
	/// One-based car id; every per-car array is read at currentCar-1, so car 1 uses index 0. Parsed
	/// in Start from the stored "SelectedCar" string, for example "04" gives 4.
	/// </summary>
	public int currentCar;
	/// <summary>
	/// First sprite of each car; Start fills seven slots, and its Length is the wrap point in
	/// onCarChangeLeft and onCarChangeRight.
	/// </summary>
	public Sprite[] cars;

	/// <summary>
	/// While its alpha is at least 0.5, Update counts time and reloads scene 0 after 18 seconds.
	/// </summary>
	public UIPanel loadingPanel;

	/// <summary>
	/// These five labels all show the same coin balance; every method that changes "coins1"
	/// rewrites them.
	/// </summary>
	public UILabel cashAmount;

	public UILabel cashAmtLevel;

	public UILabel cashAmtShop;

	public UILabel cashAmtMode;

	public UILabel cashAmtDifficulty;

	/// <summary>
	/// Shows hours, minutes and seconds left until 24 hours after the stored PlayDate.
	/// </summary>
	public UILabel RewardTimeLeft;

	/// <summary>
	/// Overlay shown when the current car or colour still has a non-zero price; carLockLabel shows
	/// that price.
	/// </summary>
	public UIPanel carLock;

	/// <summary>
	/// Disabled whenever carLock is shown, so a locked car or colour cannot go on to game mode.
	/// </summary>
	public UIButton nextBt;

	public UILabel carLockLabel;

	/// <summary>
	/// Three segments per stat; carPowerUps writes each segment's fillAmount from the car's base
	/// values and bought upgrade tiers.
	/// </summary>
	public UISprite[] speedBar;

	public UISprite[] handlingBar;

	public UISprite[] brakingBar;

	/// <summary>
	/// Each shows the price of the next unbought tier for its upgrade, or "MAX" once all three are
	/// bought.
	/// </summary>
	public UILabel powerUpLabel1;

	public UILabel powerUpLabel2;

	public UILabel powerUpLabel3;

	/// <summary>
	/// Upgrade buttons: 1 speed, 2 handling, 3 braking. carPowerUps enables them unless the upgrade
	/// is maxed, and lock checks disable them for locked cars.
	/// </summary>
	public UIButton powerUp1Bt;

	public UIButton powerUp2Bt;

	public UIButton powerUp3Bt;

	/// <summary>
	/// Per car at index currentCar-1, maps "powerup1", "powerup2" and "powerup3" to three tier
	/// prices stored as strings; a price of "0" means that tier is owned. Loaded and saved through
	/// Shared.Instance.
	/// </summary>
	public List<Dictionary<string,List<string>>> carsStructure = new List<Dictionary<string, List<string>>>();

	public List<string> powerUps = new List<string>();

	public Dictionary<string,List<string>> dic = new Dictionary<string, List<string>>();

	public string leaderboardName = "Numeric Leaderboard";

	/// <summary>
	/// Working copies of counters kept in PlayerPrefs; each handler reads the stored value, adds
	/// one, writes it back and logs the new total, so the stored value decides the count.
	/// </summary>
	private int AdsOpened;
	private int AdsClosed;
	private int AdsDismissed;
	private int AdsShown;

	/// <summary>
	/// Opens Chartboost's More Apps page at the default location; the dismiss and close handlers
	/// below cache it again.
	/// </summary>
	public void onMoreGamesClick () {
        Chartboost.showMoreApps(CBLocation.Default);
    }
      /// <summary>
      /// Attached in OnEnable; a failed load is ignored, and the next cacheMoreApps happens after a
      /// dismiss or close, or in the next Awake and Start.
      /// </summary>
      void didFailToLoadMoreApps(CBLocation location, CBImpressionError error)
    {
    }

    /// <summary>
    /// Caching again after the page goes away keeps content ready for the next onMoreGamesClick;
    /// didCloseMoreApps does the same.
    /// </summary>
    void didDismissMoreApps(CBLocation location)
    {
        Chartboost.cacheMoreApps(CBLocation.Default);
    }

    void didCloseMoreApps(CBLocation location)
    {
        Chartboost.cacheMoreApps(CBLocation.Default);
    }

	/// <summary>
	/// Hidden by onPurchaseClose; its Yes and No buttons have no handlers in this class.
	/// </summary>
	public UIPanel popupInapp;

	public UIButton inAppYes;

	public UIButton inAppNo;

	/// <summary>
	/// Adds to the stored balance and refreshes only l1 to l4. With no stored key the base is 5000,
	/// so addcoins(300) on a fresh install stores 5300; with 1200 stored it stores 1500.
	/// </summary>
	public void addcoins(int coins){
		PlayerPrefs.SetInt ("coins1",PlayerPrefs.GetInt("coins1",5000) + coins);
		l1.text = l4.text = l3.text = l2.text = PlayerPrefs.GetInt ("coins1", 5000).ToString();
	}

	public UI2DSprite unlockAll;

	public UIButton adsButton;

	public UIButton unlockBt;

	public UIButton multiplierBt;

	/// <summary>
	/// Switches the coin multiplier on through Shared, then disables the button and fades it to
	/// alpha 0 with zero duration so it vanishes at once.
	/// </summary>
	public void multi(){
		Shared.Instance.setMultiplier(true);
		multiplierBt.enabled = false;
		TweenAlpha.Begin(multiplierBt.gameObject,0f, 0f);
	}

	/// <summary>
	/// Records the ads removal through Shared; Start later disables adsButton when isRemoveAdsDone
	/// returns 1.
	/// </summary>
	public void nooads(){
		Shared.Instance.removeAdsDone(1);
		AdsBt.enabled = false;
	}

	/// <summary>
	/// Unlocks everything, marks both the unlock and ads removal as done, then reloads scene 0 so
	/// the menu rebuilds from the stored data.
	/// </summary>
	public void unlock(){
		Shared.Instance.unlockAll();
		Shared.Instance.unlockDone(1);
		Shared.Instance.removeAdsDone(1);
		Application.LoadLevelAsync(0);
	}

	private int purchaseType;

	/// <summary>
	/// Lock overlays stay at alpha 1 while the matching PlayerPrefs key ("level2", "level3",
	/// "DifficultyHard", "DifficultyInsane") reads "yes", which is also the value assumed when the
	/// key is missing.
	/// </summary>
	public UI2DSprite level2Locked;

	public UI2DSprite level3Locked;

	public UI2DSprite DifficultyHardLocked;

	public UI2DSprite DifficultyInsaneLocked;

	//Ads Buttons
	public UIButton AdsBt;

	public void onPurchaseClose(){
		popupInapp.alpha = 0;
	}

	/// <summary>
	/// Extra balance labels updated by addcoins and Start, apart from the five cash labels.
	/// </summary>
	public UILabel l1,l2,l3,l4;

	public void onRestore(){

	}

	/// <summary>
	/// Calls dayCheck once at once, so the countdown and streak highlight are right on the first
	/// frame before Update takes over.
	/// </summary>
	public void OpenDailyRewards()
	{
		RewardsScreen.alpha = 1;
		RewardOpen = true;
		dayCheck();
	}

	/// <summary>
	/// Clearing RewardOpen stops Update from calling dayCheck every frame.
	/// </summary>
	public void CloseDailyRewards()
	{
		RewardOpen = false;
		RewardsScreen.alpha = 0;
	}

	/// <summary>
	/// All AudioSource components on this object; Awake uses the first as the music source.
	/// </summary>
	public AudioSource[] audio;
	AudioSource audioS;

	/// <summary>
	/// Both interstitials are created and loaded in Start. The first is shown on the way into car
	/// selection and game mode unless ads are removed; closing the second grants 100 coins, so it
	/// serves as the rewarded fallback.
	/// </summary>
	private InterstitialAd interstitial;
	private InterstitialAd interstitial2;
	private RewardBasedVideoAd RewardBasedVideoAd;

	public UI2DSprite bg;

	void Awake(){

		// Stops the device screen from dimming while the menu is open.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// GetFloat returns 0 when the key is missing. At 1, ReplayMulti runs the multiplayer flow
		// at once and clears the flag; otherwise the loading panel is hidden.
		float replayOnline = PlayerPrefs.GetFloat("ReplayOnline");

		if (replayOnline == 1) {
			Debug.Log ("HIT INSIDE");
			ReplayMulti ();
		} else {
			Debug.Log ("HIT OUTSIDE");
			loadingPanel.alpha = 0;
		}

		// Sets up UnityThread before any AdMob callback can queue work through executeInUpdate.
		UnityThread.initUnityThread(false);

		//setup with my script

		Loadsetup = GameObject.Find ("DoNotEdit");
		// Needs an object named "DoNotEdit" with a Store component; GameObject.Find returns null
		// when none is active, and this line then throws.
		storein = Loadsetup.GetComponent<Store> ();



		if (restoredpopup.alpha == 1) {
			restoredpopup.alpha = 0;
		}

		// Copies the store's leaderboard ids, ad unit ids and store URLs into PlayerPrefs so they
		// can be read from there; Save flushes them to disk at once.
		PlayerPrefs.SetString("IOSLeaderboard1",storein.IOSLeaderboard1);
		PlayerPrefs.SetString("IOSLeaderboard2",storein.IOSLeaderboard2);
		PlayerPrefs.SetString("IOSLeaderboard3",storein.IOSLeaderboard3);
		PlayerPrefs.SetString("AndroidLeaderboard1",storein.AndroidLeaderboard1);
		PlayerPrefs.SetString("AndroidLeaderboard2",storein.AndroidLeaderboard2);
		PlayerPrefs.SetString("AndroidLeaderboard3",storein.AndroidLeaderboard3);
		PlayerPrefs.SetString("GoogleAdsIOS",storein.GoogleAdsIOS);
		PlayerPrefs.SetString("GoogleAdsAndroid",storein.GoogleAdsAndroid);

		PlayerPrefs.SetString("IOSURL",storein.IOSURL);
		PlayerPrefs.SetString("AndroidURL",storein.AndroidURL);

		PlayerPrefs.Save();

		//Start the replay state when it is first played
		if(PlayerPrefs.HasKey("ReplayState") == false){
			// The first launch gets ReplayState 0; later it is forced back to 0 whenever the
			// Replay toggle is off.
			PlayerPrefs.SetInt ("ReplayState", 0);
		}

		// Caches More Apps early so OnMoreButtonsClick can find it already loaded.
		Chartboost.cacheMoreApps(CBLocation.Default);

		// Matches the collapsed layout that ScaleMoreButtons applies in Start.
		morebuttonstate = ToggleButtonStates.Closed;
		// Must run before the volume checks below, because they read the toggle states it sets.
		SetPreferences();

		// The music source is always fetched; it only starts playing when not returning for an
		// online replay.
		audio = GetComponents<AudioSource> ();
		// The first AudioSource is treated as the music source, so this object needs at least one.
		audioS = audio [0];
		if (replayOnline == 1) {
		} else {
			audioS.Play ();
		}

		// Ignoring listener volume keeps the music apart from the sound toggle, which only sets
		// AudioListener.volume; music is then silenced only through audioS.volume.
		audioS.ignoreListenerVolume = true;
		if(musicstate == ToggleButtonStates.Closed){
			audioS.volume = 0;
		}
		if(soundstate == ToggleButtonStates.Closed){
			AudioListener.volume = 0;
		}
		// Keeps the ReplayState integer in line with the stored Replay string.
		if(replaystate == ToggleButtonStates.Closed){
			PlayerPrefs.SetInt ("ReplayState", 0);
		}
	}

	/// <summary>
	/// Converts pixels to inches by dividing by dpi, then applies Pythagoras. Example: 1080 by 1920
	/// at 420 dpi gives 2.571 and 4.571 inches, and sqrt(6.61 + 20.90) is about 5.25. A dpi of 0,
	/// which Unity reports when unknown, gives infinity.
	/// </summary>
	public static float DeviceDiagonalSizeInInches()
	{
		float screenWidth = Screen.width / Screen.dpi;
		float screenHeight = Screen.height / Screen.dpi;
		float diagonalInches = Mathf.Sqrt(Mathf.Pow(screenWidth, 2) + Mathf.Pow(screenHeight, 2));

		Debug.Log("Getting device inches: " + diagonalInches);

		return diagonalInches;
	}

	/// <summary>
	/// GameModeMultiplayer prepares the name field and submitPlayerName sends it at once, so the
	/// name panel is skipped; the flag is cleared so the next menu load starts normally.
	/// </summary>
	public void ReplayMulti(){

		GameModeMultiplayer ();
		submitPlayerName ();
		PlayerPrefs.SetFloat ("ReplayOnline", 0);
	}

	// Use this for initialization
	void Start () {

		// One-time top-up: with less than 1000 coins and the stored flag still 0, 5000 coins are
		// added and the flag is set to 1. Example: 400 becomes 5400, and later low balances get
		// nothing.
		if (PlayerPrefs.GetInt ("coins1", 5000) < 1000) {
			if (PlayerPrefs.GetInt ("xdhsdfgssdgh", 0) == 0) {
				PlayerPrefs.SetInt ("coins1", PlayerPrefs.GetInt ("coins1", 5000) + 5000);
				PlayerPrefs.SetInt ("xdhsdfgssdgh", 1);
				l1.text = l4.text = l3.text = l2.text = PlayerPrefs.GetInt ("coins1", 5000).ToString();
			}
		}

		l1.text = l4.text = l3.text = l2.text = PlayerPrefs.GetInt ("coins1", 5000).ToString();

		// RewardOpen starts false so Update does not check every frame, but the single dayCheck
		// still pays out a reward that is due on launch.
		RewardOpen = false;
		dayCheck();

		cashAmount.text = PlayerPrefs.GetInt ("coins1",5000).ToString();
		cashAmtLevel.text = PlayerPrefs.GetInt ("coins1",5000).ToString();
		cashAmtShop.text = PlayerPrefs.GetInt ("coins1",5000).ToString();
		cashAmtMode.text = PlayerPrefs.GetInt ("coins1",5000).ToString();
		cashAmtDifficulty.text = PlayerPrefs.GetInt ("coins1",5000).ToString();

		// LoadData fills Shared.Instance.carLocked, which the lock check below reads.
		Shared.Instance.LoadData();

		loadingPanel.alpha = 0;

		Shared.Instance.LoadCarVelocity();
		Shared.Instance.LoadCarHandling();
		Shared.Instance.LoadCarBraking();

		// The stored string keeps a leading zero, for example "05"; int.Parse gives 5, and "01" is
		// used when nothing is stored.
		currentCar = int.Parse(PlayerPrefs.GetString("SelectedCar","01"));

		carTextures = Resources.LoadAll<Sprite>("0"+currentCar);

		if(Shared.Instance.isUnlockDone() == 1){

		}

		if(Shared.Instance.isRemoveAdsDone() == 1){

			adsButton.enabled = false;

		}

		if(Shared.Instance.isMultiplier() == true){
		}

		// The colour choice resets to the first variant on every menu start, and the stored choice
		// is overwritten to match.
		currentColor=0;
		PlayerPrefs.SetString("SelectedColor","0");

		// Loads the colour prices for this car, which the colour lock check below reads at
		// currentColor.
		Shared.Instance.loadCarColor(currentCar.ToString());

		// Set before loadPowerUps runs; Mono reads this variable to choose its reflection-based
		// serializer.
		System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");

		// loadPowerUps returns the list to keep, and that list replaces the field.
		carsStructure = Shared.Instance.loadPowerUps(carsStructure);

		// Draws the bars and upgrade labels; it needs carsStructure loaded just above.
		carPowerUps();

		// A car's lock value is its price, so any value above 0 means locked; then the overlay
		// shows that price and the forward and upgrade buttons are disabled. For an owned car, the
		// colour's price decides the lock instead.
		if(float.Parse(Shared.Instance.carLocked[currentCar-1])>0){

			carLock.alpha = 1f;

			nextBt.enabled = false;

			carLockLabel.text = Shared.Instance.carLocked[currentCar-1];

			powerUp1Bt.enabled = false;

			powerUp2Bt.enabled = false;

			powerUp3Bt.enabled = false;

		}else{

			if(float.Parse(Shared.Instance.carColor[currentColor])>0){
				carLock.alpha = 1f;
				nextBt.enabled = false;
				carLockLabel.text = Shared.Instance.carColor[currentColor];
			}else{

				carLock.alpha = 0f;

				nextBt.enabled = true;

			}

		}



		// Positions are recorded from the scene layout first, then the buttons are scaled to zero
		// so the menu starts collapsed, matching morebuttonstate.
		SaveMoreButtonsPositions();
		ScaleMoreButtons();

		// Each entry is the first sprite in folders "01" to "07", so cars needs at least seven
		// slots.
		cars[0] = Resources.Load<Sprite>("01/01");
		cars[1] = Resources.Load<Sprite>("02/01");
		cars[2] = Resources.Load<Sprite>("03/01");
		cars[3] = Resources.Load<Sprite>("04/01");
		cars[4] = Resources.Load<Sprite>("05/01");
		cars[5] = Resources.Load<Sprite>("06/01");
		cars[6] = Resources.Load<Sprite>("07/01");
		selectedCar.sprite2D = carTextures[currentColor];

		//CHARTBOOST

		Chartboost.cacheInterstitial(CBLocation.Default);

		//Rating system
		rateCount = PlayerPrefs.GetInt("gameLaunch", 0);
		// Launch counter cycles between 0 and 1: with 0 stored it becomes 1 and is saved; with 1
		// stored it reaches 2 and is reset to 0.
		rateCount++;
		if(rateCount >= 2){
			PlayerPrefs.SetInt("gameLaunch",0);
		}else{
			PlayerPrefs.SetInt("gameLaunch", rateCount);
		}

		// A missing key reads as "yes", so levels and difficulties start locked until a purchase
		// stores "no".
		if(PlayerPrefs.GetString ("level2", "yes") == "yes"){
			level2Locked.alpha = 1;
		}else{
			level2Locked.alpha = 0;
		}
		if(PlayerPrefs.GetString("level3", "yes") == "yes"){
			level3Locked.alpha = 1;
		}else{
			level3Locked.alpha = 0;
		}
		if(PlayerPrefs.GetString("DifficultyHard", "yes") == "yes"){
			DifficultyHardLocked.alpha = 1;
		}else{
			DifficultyHardLocked.alpha = 0;
		}
		if(PlayerPrefs.GetString("DifficultyInsane", "yes") == "yes"){
			DifficultyInsaneLocked.alpha = 1;
		}else{
			DifficultyInsaneLocked.alpha = 0;
		}

		//Android
		if(interstitial!= null){
		}else{

				// Initializing AD
				interstitial = new InterstitialAd ("<ADMOB-INTERSTITIAL-ID>");

				// Called when an ad request has successfully loaded.
				interstitial.OnAdLoaded += HandleAdLoaded;
				// Called when an ad request failed to load.
				interstitial.OnAdFailedToLoad += HandleAdFailedToLoad;
				// Called when the user returns from the app after an
				// ad click.
				interstitial.OnAdClosed+= HandleOnAdClosed;
				// Opening the first interstitial bumps AdsOpened; its load, failure and close
				// handlers are attached just above.
				interstitial.OnAdOpening += HandleOnAdOpened;

				// AdRequest test devices: the simulator and the listed device get test ads instead
				// of live ones.
				AdRequest request =  new AdRequest.Builder()
                    .AddTestDevice("SIMULATOR")
                    .AddTestDevice("<TEST-DEVICE-ID>")
                    .Build();
				// Load the interstitial with the request.
				interstitial.LoadAd(request);

				// Same ad unit as the first interstitial, but its close handler grants 100 coins;
				// showRewardVideo offers it through popuprewardedad when Chartboost has no video.
				interstitial2 = new InterstitialAd ("<ADMOB-INTERSTITIAL-ID>");

				// Called when an ad request has successfully loaded.
				interstitial2.OnAdLoaded += HandleAdLoaded2;
				// Called when an ad request failed to load.
				interstitial2.OnAdFailedToLoad += HandleAdFailedToLoad2;
				// Called when the user returns from the app after an
				// ad click.
				interstitial2.OnAdClosed+= HandleOnAdClosed2;
				// Opening this one is logged in the "Rewarded Ad" category but bumps the same
				// AdsOpened counter as the first.
				interstitial2.OnAdOpening += HandleOnAdOpened2;
				AdRequest request2 =  new AdRequest.Builder()
                    .AddTestDevice("SIMULATOR")
                    .AddTestDevice("<TEST-DEVICE-ID>")
                    .Build();

				// Load the interstitial with the request.
				interstitial2.LoadAd(request2);

		}
			
		// Rewarded video is cached at two places: Default is used by showRewardVideo and grants
		// coins; HomeScreen is shown by OnCarSelectionNextClick.
		Chartboost.cacheMoreApps (CBLocation.Default);

		Chartboost.cacheRewardedVideo (CBLocation.Default);
		Chartboost.cacheRewardedVideo (CBLocation.HomeScreen);

		LoadFacebook();

	}

	/// <summary>
	/// Initialises the Facebook SDK once and logs an app activation either way. The global:: prefix
	/// is needed because this class's Facebook field would otherwise hide the Facebook namespace.
	/// </summary>
	void LoadFacebook ()
	{
		if (!global::Facebook.Unity.FB.IsInitialized) {
			// Initialize the Facebook SDK
			global::Facebook.Unity.FB.Init (delegate {
				global::Facebook.Unity.FB.ActivateApp ();
			});
		} else {
			// Already initialized, signal an app activation App Event
			global::Facebook.Unity.FB.ActivateApp();
		}
	}



	/// <summary>
	/// WaitForSeconds uses scaled time, so the message stays up longer if Time.timeScale is below
	/// 1.
	/// </summary>
	IEnumerator Noadsavailgo()
	{
		yield return new WaitForSeconds(3);
		Noadsavail.alpha = 0;
	}

	/// <summary>
	/// A displayed Chartboost interstitial counts as shown, and the new total is logged as a "Non
	/// Rewarded Ad" event.
	/// </summary>
	void didDisplayInterstitial (CBLocation location) {

		AdsShown = PlayerPrefs.GetInt("AdsShown");
		AdsShown = AdsShown + 1;
		PlayerPrefs.SetInt ("AdsShown", AdsShown);

		googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Non Rewarded Ad").SetEventAction(AdsShown + " Ads Shown to this user"));

	}

	/// <summary>
	/// Dismissals share the AdsDismissed counter with dismissed Chartboost rewarded videos.
	/// </summary>
	void didDismissInterstitial (CBLocation location) {

		AdsDismissed = PlayerPrefs.GetInt("AdsDismissed");
		AdsDismissed = AdsDismissed + 1;
		PlayerPrefs.SetInt ("AdsDismissed", AdsDismissed);

		googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Non Rewarded Ad").SetEventAction(AdsDismissed + " Ads Dismissed by this user"));

	}

	/// <summary>
	/// Closes share the AdsClosed counter with the AdMob and rewarded-video close handlers.
	/// </summary>
	void didCloseInterstitial (CBLocation location) {

		AdsClosed = PlayerPrefs.GetInt("AdsClosed");
		AdsClosed = AdsClosed + 1;
		PlayerPrefs.SetInt ("AdsClosed", AdsClosed);

		googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Non Rewarded Ad").SetEventAction(AdsClosed + " Ads closed by user"));

	}

	/// <summary>
	/// A click bumps the same AdsOpened counter used by both AdMob interstitials.
	/// </summary>
	void didClickInterstitial (CBLocation location) {

		AdsOpened = PlayerPrefs.GetInt("AdsOpened");
		AdsOpened = AdsOpened + 1;
		PlayerPrefs.SetInt ("AdsOpened", AdsOpened);

		googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Non Rewarded Ad").SetEventAction(AdsOpened + " Ads opened / Tapped by user"));

	}

	/// <summary>
	/// The AdMob callback work is queued with executeInUpdate so the PlayerPrefs and analytics
	/// calls run in Update. A successful load, not a display, bumps AdsShown here.
	/// </summary>
	public void HandleAdLoaded(object sender, EventArgs args)
	{
		UnityThread.executeInUpdate (() => {

			Debug.Log("Google Ad Loaded");

			AdsShown = PlayerPrefs.GetInt("AdsShown");
			AdsShown = AdsShown + 1;
			PlayerPrefs.SetInt ("AdsShown", AdsShown);

			googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Non Rewarded Ad").SetEventAction(AdsShown + " Ads Shown to this user"));

		});
	}
		
	/// <summary>
	/// A failed load is only logged and nothing retries it, so IsLoaded stays false for this
	/// interstitial.
	/// </summary>
	public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		Debug.Log("Google Ad not loaded");
	}

	/// <summary>
	/// Queued with executeInUpdate like the other AdMob handlers, then bumps AdsOpened and logs it.
	/// </summary>
	public void HandleOnAdOpened(object sender, EventArgs args)
	{
		UnityThread.executeInUpdate (() => {

		Debug.Log("Google Ad opened");

		AdsOpened = PlayerPrefs.GetInt("AdsOpened");
		AdsOpened = AdsOpened + 1;
		PlayerPrefs.SetInt ("AdsOpened", AdsOpened);

		googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Non Rewarded Ad").SetEventAction(AdsOpened + " Ads opened / Tapped by user"));

		});
	}

	/// <summary>
	/// Bumps and logs AdsClosed in the Update loop.
	/// </summary>
	public void HandleOnAdClosed(object sender, EventArgs args)
	{
		UnityThread.executeInUpdate (() => {
			Debug.Log("Google Ad closed");

			AdsClosed = PlayerPrefs.GetInt("AdsClosed");
			AdsClosed = AdsClosed + 1;
			PlayerPrefs.SetInt ("AdsClosed", AdsClosed);

			googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Non Rewarded Ad").SetEventAction(AdsClosed + " Ads Closed by this user"));

		});
	}

	/// <summary>
	/// Unlike the first interstitial's handler, a load of the second is only logged and not
	/// counted.
	/// </summary>
	public void HandleAdLoaded2(object sender, EventArgs args)
	{
		Debug.Log("Google Ad Loaded");

	}

	public void HandleAdFailedToLoad2(object sender, AdFailedToLoadEventArgs args)
	{
		Debug.Log("Google Ad not loaded");
	}

	/// <summary>
	/// Counts under the shared AdsOpened key but logs the event as a rewarded ad.
	/// </summary>
	public void HandleOnAdOpened2(object sender, EventArgs args)
	{
		UnityThread.executeInUpdate (() => {

		AdsOpened = PlayerPrefs.GetInt("AdsOpened");
		AdsOpened = AdsOpened + 1;
		PlayerPrefs.SetInt ("AdsOpened", AdsOpened);

		googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Rewarded Ad").SetEventAction(AdsOpened + " Ads opened / Tapped by user"));
		});

	}

	/// <summary>
	/// Grants 100 coins whenever the second interstitial closes, however long it was watched, then
	/// refreshes the cash labels (some twice) and bumps AdsWatched. Example: 900 coins become 1000.
	/// </summary>
	public void HandleOnAdClosed2(object sender, EventArgs args)
	{
		UnityThread.executeInUpdate (() => {

			Debug.Log("CUUREEENNCCCCYYY is::!!!!! "+ Shared.Instance.currency);

				PlayerPrefs.SetInt ("coins1",PlayerPrefs.GetInt("coins1",5000) + 100);

			cashAmtDifficulty.text = PlayerPrefs.GetInt ("coins1",5000).ToString();

			cashAmount.text = PlayerPrefs.GetInt ("coins1",5000).ToString();
			cashAmtLevel.text = PlayerPrefs.GetInt ("coins1",5000).ToString();
			cashAmtShop.text = PlayerPrefs.GetInt ("coins1",5000).ToString();
			cashAmtMode.text = PlayerPrefs.GetInt ("coins1",5000).ToString();

			cashAmount.text = PlayerPrefs.GetInt ("coins1",5000).ToString();
			cashAmtShop.text = PlayerPrefs.GetInt ("coins1",5000).ToString();

			Debug.Log("Google Ad closed");

			Debug.Log("CUUREEENNCCCCYYY is::???????? "+ Shared.Instance.currency);
			int temp = PlayerPrefs.GetInt("AdsWatched");
			temp = temp + 1;
			PlayerPrefs.SetInt ("AdsWatched", temp);

			googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Rewarded Ad").SetEventAction(temp + " Ads Watched by this user"));

		});
	}



	void OnDestroy (){

		// Both interstitials are destroyed here; the first may already have been destroyed when a
		// level was loaded.
		interstitial.Destroy();
		interstitial2.Destroy();

	}

	/// <summary>
	/// Only logs the result of a sign-in attempt.
	/// </summary>
	private void ProcessAuthentication (bool success) {
		if (success) {
			Debug.Log ("Authenticated, checking achievements");
		} else {
			Debug.Log ("Failed to authenticate");
		}
	}

	/// <summary>
	/// Chartboost events are static, so handlers are attached per enable and detached per disable.
	/// </summary>
	void OnEnable()
	{
		//Video
		Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
		// Each += here has a matching -= in OnDisable, so disabling and enabling again does not
		// attach handlers twice.
		Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
		Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
		Chartboost.didClickRewardedVideo += didClickRewardedVideo;

		//MoreApps
		Chartboost.didFailToLoadMoreApps += didFailToLoadMoreApps;
		Chartboost.didDismissMoreApps += didDismissMoreApps;
		Chartboost.didCloseMoreApps += didCloseMoreApps;

		//NoThanks Screen
		Chartboost.didDismissInterstitial += didDismissInterstitial;
		Chartboost.didCloseInterstitial += didCloseInterstitial;
		Chartboost.didClickInterstitial += didClickInterstitial;

		Chartboost.didDisplayInterstitial += didDisplayInterstitial;

	}

	/// <summary>
	/// Counts a rewarded video start under AdsShown, the same key the interstitial handlers use.
	/// </summary>
	public void HandleRewardBasedVideoStarted(object sender)
	{

		AdsShown = PlayerPrefs.GetInt("AdsShown");
		AdsShown = AdsShown + 1;
		PlayerPrefs.SetInt ("AdsShown", AdsShown);

		googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Rewarded Ad").SetEventAction(AdsShown + " Ads Shown to this user"));

	}

	/// <summary>
	/// Grants the same fixed 100 coins as the other reward paths, refreshes the labels and bumps
	/// AdsWatched.
	/// </summary>
	public void HandleRewardBasedVideoRewarded(object sender, Reward args)
	{
			PlayerPrefs.SetInt ("coins1",PlayerPrefs.GetInt("coins1",5000) + 100);
			cashAmount.text = cashAmtDifficulty.text = cashAmtShop.text = cashAmount.text = cashAmtMode.text = cashAmtShop.text = cashAmtLevel.text = PlayerPrefs.GetInt ("coins1",5000).ToString();

		int temp = PlayerPrefs.GetInt("AdsWatched");
		temp = temp + 1;
		PlayerPrefs.SetInt ("AdsWatched", temp);

		googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Rewarded Ad").SetEventAction(temp + " Ads Watched by this user"));

	}

	/// <summary>
	/// Logged in the "Non Rewarded Ad" category even though it handles a rewarded video close.
	/// </summary>
	public void HandleRewardBasedVideoClosed(object sender)
	{

		AdsClosed = PlayerPrefs.GetInt("AdsClosed");
		AdsClosed = AdsClosed + 1;
		PlayerPrefs.SetInt ("AdsClosed", AdsClosed);

		googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Non Rewarded Ad").SetEventAction(AdsClosed + " Ads closed by user"));

	}

	/// <summary>
	/// Only the Default location pays, and it pays a fixed 100 coins whatever the reward argument
	/// says; HomeScreen videos shown between car selection and game mode pay nothing.
	/// </summary>
	public void didCompleteRewardedVideo (CBLocation location, int reward) {
	
		if (location == CBLocation.Default){
				PlayerPrefs.SetInt ("coins1",PlayerPrefs.GetInt("coins1",5000) + 100);
			cashAmount.text = cashAmtDifficulty.text = cashAmtShop.text = cashAmount.text = cashAmtMode.text = cashAmtShop.text = cashAmtLevel.text = PlayerPrefs.GetInt ("coins1",5000).ToString();

		int temp = PlayerPrefs.GetInt("AdsWatched");
		temp = temp + 1;
		PlayerPrefs.SetInt ("AdsWatched", temp);

			googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Rewarded Ad").SetEventAction(temp + " Ads Watched by this user"));

		}
	}

	/// <summary>
	/// Counts dismissals only at the Default location.
	/// </summary>
	void didDismissRewardedVideo(CBLocation location) {

		if (location == CBLocation.Default){

		AdsDismissed = PlayerPrefs.GetInt("AdsDismissed");
		AdsDismissed = AdsDismissed + 1;
		PlayerPrefs.SetInt ("AdsDismissed", AdsDismissed);

		googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Rewarded Ad").SetEventAction(AdsDismissed + " Ads Dismissed by this user"));

		}

	}

	/// <summary>
	/// Counts closes only at the Default location.
	/// </summary>
	void didCloseRewardedVideo(CBLocation location) {

		if (location == CBLocation.Default){
		AdsClosed = PlayerPrefs.GetInt("AdsClosed");
		AdsClosed = AdsClosed + 1;
		PlayerPrefs.SetInt ("AdsClosed", AdsClosed);

		googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Non Rewarded Ad").SetEventAction(AdsClosed + " Ads closed by user"));

		}

	}

	/// <summary>
	/// Counts clicks only at the Default location.
	/// </summary>
	void didClickRewardedVideo(CBLocation location) {

		if (location == CBLocation.Default){
		AdsOpened = PlayerPrefs.GetInt("AdsOpened");
		AdsOpened = AdsOpened + 1;
		PlayerPrefs.SetInt ("AdsOpened", AdsOpened);

		googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Rewarded Ad").SetEventAction(AdsOpened + " Ads opened / Tapped by user"));

		}

	}

	/// <summary>
	/// Detaches every handler attached in OnEnable, so Chartboost's static events keep no reference
	/// to this disabled object.
	/// </summary>
	void OnDisable()
	{
		Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
		Chartboost.didDismissRewardedVideo -= didDismissRewardedVideo;
		Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
		Chartboost.didClickRewardedVideo -= didClickRewardedVideo;

		Chartboost.didFailToLoadMoreApps -= didFailToLoadMoreApps;
		Chartboost.didDismissMoreApps -= didDismissMoreApps;
		Chartboost.didCloseMoreApps -= didCloseMoreApps;

		Chartboost.didDismissInterstitial -= didDismissInterstitial;
		Chartboost.didCloseInterstitial -= didCloseInterstitial;
		Chartboost.didClickInterstitial -= didClickInterstitial;

		Chartboost.didDisplayInterstitial -= didDisplayInterstitial;
	}

	/// <summary>
	/// Play Games is configured, activated and signed in on each tap; the leaderboard UI opens only
	/// if sign-in succeeds. It uses its own fixed leaderboard id, not the ids Awake stores.
	/// </summary>
	public void onLeaderBoard(){
		// Select the Google Play Games platform as our social platform implementation
		GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
			.Build();
		PlayGamesPlatform.InitializeInstance(config);
		// recommended for debugging:
		PlayGamesPlatform.DebugLogEnabled = true;
		// Activate the Google Play Games platform
		PlayGamesPlatform.Activate();
		// Login
		Social.localUser.Authenticate((bool success) => {
			if (success) {

				((PlayGamesPlatform)Social.Active).ShowLeaderboardUI("<LEADERBOARD-ID>");
			} else {
				Debug.Log ("Login failed for some reason");
			}
		});
	}

	/// <summary>
	/// Chartboost's Default video comes first and is cached again right after showing. Failing
	/// that, the cache is refreshed and the second interstitial is offered through a popup, or a
	/// three-second "no ads" message shows if it is not loaded either.
	/// </summary>
	public void showRewardVideo () {

		if (Chartboost.hasRewardedVideo (CBLocation.Default)) {
			Chartboost.showRewardedVideo (CBLocation.Default);
			Chartboost.cacheRewardedVideo (CBLocation.Default);
		} else {
			Chartboost.cacheRewardedVideo (CBLocation.Default);
			if(interstitial2.IsLoaded()){
				popuprewardedad.alpha = 1;
			}else{
				Noadsavail.alpha = 1;
				StartCoroutine(Noadsavailgo());
			}
		}

	}


	void OnApplicationPause(bool pauseStatus) {

	}

	/// <summary>
	/// Opens the game's store page in the device browser or store app.
	/// </summary>
	public void rateYes () {

		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.calnomex.cartoon");

	}

	public void rateNo () {
		 ratePopup.alpha = 0;
	}

	/// <summary>
	/// Each bar segment starts at 0.1 plus a per-car step. Car 3, for example, gets speed 0.4,
	/// braking 0.5 and handling 0.4 in all three segments, and an unknown id leaves the bars
	/// unchanged. Bonuses for bought tiers are then added, and each button and label is set from
	/// the first unbought tier.
	/// </summary>
	public void carPowerUps(){

		bool knownCar = true;
		float speedStep = 0f;
		float brakingStep = 0f;
		float handlingStep = 0f;

		switch(currentCar){
		case 1:
			speedStep = 0.1f;
			brakingStep = 0.2f;
			handlingStep = 0.4f;
			break;
		case 2:
			speedStep = 0.3f;
			brakingStep = 0.2f;
			handlingStep = 0.4f;
			break;
		case 3:
			speedStep = 0.3f;
			brakingStep = 0.4f;
			handlingStep = 0.3f;
			break;
		case 4:
			speedStep = 0.4f;
			brakingStep = 0.5f;
			handlingStep = 0.3f;
			break;
		case 5:
			speedStep = 0.4f;
			brakingStep = 0.4f;
			handlingStep = 0.5f;
			break;
		case 6:
			speedStep = 0.5f;
			brakingStep = 0.5f;
			handlingStep = 0.4f;
			break;
		case 7:
			speedStep = 0.5f;
			brakingStep = 0.5f;
			handlingStep = 0.5f;
			break;
		default:
			knownCar = false;
			break;
		}

		if(knownCar){
			for(int i=0;i<3;i++){
				speedBar[i].fillAmount = 0.1f;

				brakingBar[i].fillAmount = 0.1f;

				handlingBar[i].fillAmount =0.1f;

				speedBar[i].fillAmount = speedBar[i].fillAmount + speedStep;

				brakingBar[i].fillAmount = brakingBar[i].fillAmount + brakingStep;

				handlingBar[i].fillAmount = handlingBar[i].fillAmount + handlingStep;
			}
		}

		// powerup1 is speed. If tier 0 is unbought, there is no bonus and its price is shown. If
		// only tier 0 is bought, every segment gets +0.2. If tiers 0 and 1 are bought, segments 1
		// and 2 get +0.3 and +0.2. If all are bought, segment 2 gets +0.4, the label reads MAX and
		// the button is disabled. Example: car 1 with tier 0 bought shows 0.4 in every speed
		// segment.
		if(float.Parse(carsStructure[currentCar-1]["powerup1"][0]) > 0){
			powerUp1Bt.enabled = true;
			powerUp1Bt.isEnabled = true;
			powerUpLabel1.text = carsStructure[currentCar-1]["powerup1"][0];
		}else if(float.Parse(carsStructure[currentCar-1]["powerup1"][1]) > 0){
			powerUpLabel1.text = carsStructure[currentCar-1]["powerup1"][1];
			powerUp1Bt.enabled = true;
			powerUp1Bt.isEnabled = true;
			speedBar[0].fillAmount = speedBar[0].fillAmount + 0.2f;
			speedBar[1].fillAmount = speedBar[1].fillAmount + 0.2f;
			speedBar[2].fillAmount = speedBar[2].fillAmount + 0.2f;
		}else if(float.Parse(carsStructure[currentCar-1]["powerup1"][2]) > 0){
			powerUpLabel1.text = carsStructure[currentCar-1]["powerup1"][2];
			powerUp1Bt.enabled = true;
			powerUp1Bt.isEnabled = true;
			speedBar[1].fillAmount = speedBar[1].fillAmount + 0.3f;
			speedBar[2].fillAmount = speedBar[2].fillAmount + 0.2f;
		}else{
			powerUpLabel1.text = "MAX";
			speedBar[2].fillAmount = speedBar[2].fillAmount + 0.4f;
			powerUp1Bt.enabled = false;
			powerUp1Bt.isEnabled = false;
		}

		// powerup2 sets the handling bars with the same tier rules as speed.
		if(float.Parse(carsStructure[currentCar-1]["powerup2"][0]) > 0){
			powerUp2Bt.enabled = true;
			powerUp2Bt.isEnabled = true;
			powerUpLabel2.text = carsStructure[currentCar-1]["powerup2"][0];
		}else if(float.Parse(carsStructure[currentCar-1]["powerup2"][1]) > 0){
			powerUpLabel2.text = carsStructure[currentCar-1]["powerup2"][1];
			powerUp2Bt.enabled = true;
			powerUp2Bt.isEnabled = true;
			handlingBar[0].fillAmount = handlingBar[0].fillAmount + 0.2f;
			handlingBar[1].fillAmount = handlingBar[1].fillAmount + 0.2f;
			handlingBar[2].fillAmount = handlingBar[2].fillAmount + 0.2f;
		}else if(float.Parse(carsStructure[currentCar-1]["powerup2"][2]) > 0){
			powerUpLabel2.text = carsStructure[currentCar-1]["powerup2"][2];
			powerUp2Bt.enabled = true;
			powerUp2Bt.isEnabled = true;
			handlingBar[1].fillAmount = handlingBar[1].fillAmount + 0.3f;
			handlingBar[2].fillAmount = handlingBar[2].fillAmount + 0.2f;
		}else{
			powerUpLabel2.text = "MAX";
			handlingBar[2].fillAmount = handlingBar[2].fillAmount + 0.4f;
			powerUp2Bt.enabled = false;
			powerUp2Bt.isEnabled = false;
		}

		// powerup3 sets the braking bars with the same tier rules as speed.
		if(float.Parse(carsStructure[currentCar-1]["powerup3"][0]) > 0){
			powerUp3Bt.enabled = true;
			powerUp3Bt.isEnabled = true;
			powerUpLabel3.text = carsStructure[currentCar-1]["powerup3"][0];
		}else if(float.Parse(carsStructure[currentCar-1]["powerup3"][1]) > 0){
			powerUpLabel3.text = carsStructure[currentCar-1]["powerup3"][1];
			powerUp3Bt.enabled = true;
			powerUp3Bt.isEnabled = true;
			brakingBar[0].fillAmount = brakingBar[0].fillAmount + 0.2f;
			brakingBar[1].fillAmount = brakingBar[1].fillAmount + 0.2f;
			brakingBar[2].fillAmount = brakingBar[2].fillAmount + 0.2f;
		}else if(float.Parse(carsStructure[currentCar-1]["powerup3"][2]) > 0){
			powerUpLabel3.text = carsStructure[currentCar-1]["powerup3"][2];
			powerUp3Bt.enabled = true;
			powerUp3Bt.isEnabled = true;
			brakingBar[1].fillAmount = brakingBar[1].fillAmount + 0.3f;
			brakingBar[2].fillAmount = brakingBar[2].fillAmount + 0.2f;
		}else{
			powerUpLabel3.text = "MAX";
			brakingBar[2].fillAmount = brakingBar[2].fillAmount + 0.4f;
			powerUp3Bt.enabled = false;
			powerUp3Bt.isEnabled = false;
		}

	}

	/// <summary>
	/// Called once in Start, before the buttons are ever moved, so these are the scene's original
	/// layout positions.
	/// </summary>
	public void SaveMoreButtonsPositions()
	{
		FacbookPosition = Facebook.transform.localPosition;
		RatingsPosition = Rating.transform.localPosition;
		NoAdsPosition = NoAds.transform.localPosition;
		RestorePosition = Restore.transform.localPosition;
	}

	/// <summary>
	/// Missing keys default to sound ON, replay OFF, music ON and tilt control; any other stored
	/// string counts as Closed, so "isAnalog" selects control02.
	/// </summary>
	public void SetPreferences()
	{
		soundstate = PlayerPrefs.GetString("Sound", "ON").Equals("ON") ? ToggleButtonStates.Open : ToggleButtonStates.Closed;
		replaystate = PlayerPrefs.GetString("Replay", "OFF").Equals("ON") ? ToggleButtonStates.Open : ToggleButtonStates.Closed;
		musicstate = PlayerPrefs.GetString("Music", "ON").Equals("ON") ? ToggleButtonStates.Open : ToggleButtonStates.Closed;
		tiltcontrolstate = PlayerPrefs.GetString("Controller", "isTilt").Equals("isTilt") ? ToggleButtonStates.Open : ToggleButtonStates.Closed;

		if (soundstate == ToggleButtonStates.Closed)
		{ TweenScale.Begin(sound.gameObject, 0f, Vector3.zero);

		}
		else
		{ TweenScale.Begin(sound.gameObject, 0f, Vector3.one);
		}

		if (replaystate == ToggleButtonStates.Closed){
			TweenScale.Begin(replay.gameObject, 0f, Vector3.zero);
		}
		else{
			TweenScale.Begin (replay.gameObject, 0f, Vector3.one);
		}

		if (musicstate == ToggleButtonStates.Closed){
			TweenScale.Begin (music.gameObject, 0f, Vector3.zero);
		}
		else{ TweenScale.Begin (music.gameObject, 0f, Vector3.one);
		}

		if (tiltcontrolstate == ToggleButtonStates.Open)
		{ TweenScale.Begin(control01.gameObject, 0f, Vector3.one);
			TweenScale.Begin(control02.gameObject, 0f, Vector3.zero);
		}
		else
		{ TweenScale.Begin(control01.gameObject, 0f, Vector3.zero);
			TweenScale.Begin(control02.gameObject, 0f, Vector3.one);
		}
	}

	/// <summary>
	/// Zero duration makes the four buttons vanish at once without animating.
	/// </summary>
	public void ScaleMoreButtons()
	{
		TweenScale.Begin(Facebook.gameObject, 0f, Vector3.zero);
		TweenScale.Begin(Rating.gameObject, 0f, Vector3.zero );
		TweenScale.Begin(NoAds.gameObject, 0f, Vector3.zero );
		TweenScale.Begin(Restore.gameObject, 0f, Vector3.zero );
	}

	/// <summary>
	/// Redraws the sound, replay and music marks from the stored states when the panel opens; the
	/// control marks are kept current by their own click handlers.
	/// </summary>
	public void OnSettingsClick()
	{
		MainMenu.alpha = 0;
		Settings.alpha = 1;

		if (soundstate == ToggleButtonStates.Closed)
		{
			TweenScale.Begin(sound.gameObject, 0f, Vector3.zero);
		}
		else
		{
			TweenScale.Begin(sound.gameObject, 0f, Vector3.one);
		}

		if (replaystate == ToggleButtonStates.Closed){
			TweenScale.Begin(replay.gameObject, 0f, Vector3.zero);
		}
		else{
			TweenScale.Begin (replay.gameObject, 0f, Vector3.one);
		}

		if (musicstate == ToggleButtonStates.Closed)
		{
			TweenScale.Begin(music.gameObject, 0f, Vector3.zero);
		}
		else
		{
			TweenScale.Begin(music.gameObject, 0f, Vector3.one);
		}
	}

	/// <summary>
	/// The only place the four toggles are saved; ReplayState is written separately on each replay
	/// click.
	/// </summary>
	public void OnSettingsBackClick()
	{
		Settings.alpha = 0;
		MainMenu.alpha = 1;

		PlayerPrefs.SetString("Sound", soundstate == ToggleButtonStates.Open ? "ON" : "OFF");
		PlayerPrefs.SetString("Replay", replaystate == ToggleButtonStates.Open ? "ON" : "OFF");
		PlayerPrefs.SetString("Music", musicstate == ToggleButtonStates.Open ? "ON" : "OFF");
		PlayerPrefs.SetString("Controller", tiltcontrolstate == ToggleButtonStates.Open ? "isTilt" : "isAnalog");
	}

	/// <summary>
	/// Toggles the more-buttons menu. Closing shrinks the four buttons into the toggle's position
	/// and resets Rating's horizontal anchor offsets to 29 and 111. Opening lines them up on the
	/// toggle's x at their saved heights, with Facebook 93 units above Rating: a saved Rating y of
	/// -200 puts Facebook at -107.
	/// </summary>
	public void OnMoreButtonsClick()
	{

		if (Chartboost.hasMoreApps(CBLocation.Default)) {
			Facebook.alpha = 1;
		}else{
			Facebook.alpha = 0;
		}

		if (morebuttonstate == ToggleButtonStates.Open)
		{
			TweenScale.Begin(Facebook.gameObject, MoreButtonsTransitionTime, Vector3.zero);
			TweenScale.Begin(Rating.gameObject, MoreButtonsTransitionTime, Vector3.zero);
			TweenScale.Begin(NoAds.gameObject, MoreButtonsTransitionTime, Vector3.zero);
			TweenScale.Begin(Restore.gameObject, MoreButtonsTransitionTime, Vector3.zero);

			TweenPosition.Begin(Facebook.gameObject, MoreButtonsTransitionTime, MoreButtons.transform.localPosition);
			TweenPosition.Begin(Rating.gameObject, MoreButtonsTransitionTime, MoreButtons.transform.localPosition);
			TweenPosition.Begin(NoAds.gameObject, MoreButtonsTransitionTime, MoreButtons.transform.localPosition);
			TweenPosition.Begin(Restore.gameObject, MoreButtonsTransitionTime, MoreButtons.transform.localPosition);

			TweenRotation.Begin(MoreButtons.gameObject, MoreButtonsTransitionTime, Quaternion.Euler(0,0,360));

			morebuttonstate = ToggleButtonStates.Closed;

			Rating.leftAnchor.absolute = 29;
			Rating.rightAnchor.absolute = 111;
		}
		else
		{
			// The two-argument Vector3 constructor leaves z at 0.
			var RatingsPosition2 = new Vector3(MoreButtons.transform.localPosition.x, RatingsPosition.y);
			var NoAdsPosition2 = new Vector3(MoreButtons.transform.localPosition.x, NoAdsPosition.y);
			var RestorePosition2 = new Vector3(MoreButtons.transform.localPosition.x, RestorePosition.y);
			var facebookPosition2 = new Vector3(MoreButtons.transform.localPosition.x, RatingsPosition.y+93);

			TweenScale.Begin(Facebook.gameObject, MoreButtonsTransitionTime, Vector3.one);
			TweenScale.Begin(Rating.gameObject, MoreButtonsTransitionTime, Vector3.one);
			TweenScale.Begin(NoAds.gameObject, MoreButtonsTransitionTime, Vector3.one);
			TweenScale.Begin(Restore.gameObject, MoreButtonsTransitionTime, Vector3.one);

			TweenPosition.Begin(Facebook.gameObject, MoreButtonsTransitionTime, facebookPosition2);
			TweenPosition.Begin(Rating.gameObject, MoreButtonsTransitionTime, RatingsPosition2);
			TweenPosition.Begin(NoAds.gameObject, MoreButtonsTransitionTime, NoAdsPosition2);
			TweenPosition.Begin(Restore.gameObject, MoreButtonsTransitionTime, RestorePosition2);

			TweenRotation.Begin(MoreButtons.gameObject, MoreButtonsTransitionTime, Quaternion.Euler(0, 0, 180));

			morebuttonstate = ToggleButtonStates.Open;
		}
	}

	/// <summary>
	/// AudioListener.volume changes apply at once; the music keeps playing because its source
	/// ignores listener volume.
	/// </summary>
	public void OnSettingsSoundClick()
	{
		if (soundstate == ToggleButtonStates.Open)
		{
			TweenScale.Begin(sound.gameObject, 0f, Vector3.zero);
			soundstate = ToggleButtonStates.Closed;

			AudioListener.volume = 0;
		}
		else
		{
			TweenScale.Begin(sound.gameObject, 0f, Vector3.one);
			soundstate = ToggleButtonStates.Open;

			AudioListener.volume = 1;
		}
	}

	/// <summary>
	/// ReplayState is written as soon as the toggle changes, while the Replay string waits for
	/// OnSettingsBackClick.
	/// </summary>
	public void OnSettingsReplayClick()
	{
		if (replaystate == ToggleButtonStates.Open){
			TweenScale.Begin(replay.gameObject, 0f, Vector3.zero);
			replaystate = ToggleButtonStates.Closed;
			PlayerPrefs.SetInt ("ReplayState", 0);
		}
		else{
			TweenScale.Begin (replay.gameObject, 0f, Vector3.one);
			replaystate = ToggleButtonStates.Open;
			PlayerPrefs.SetInt ("ReplayState", 1);
		}
	}

	/// <summary>
	/// Mutes or restores only the music source, leaving other sounds alone.
	/// </summary>
	public void OnSettingsMusicClick()
	{
		if (musicstate == ToggleButtonStates.Open){
			TweenScale.Begin (music.gameObject, 0f, Vector3.zero);
			musicstate = ToggleButtonStates.Closed;
			audioS.volume = 0;
		}
		else{
			TweenScale.Begin (music.gameObject, 0f, Vector3.one);
			musicstate = ToggleButtonStates.Open;
			audioS.volume = 1;
		}
	}

	/// <summary>
	/// Works like a radio button: clicking the option already selected changes nothing.
	/// </summary>
	public void OnSettingsControl01Click()
	{
		if (tiltcontrolstate == ToggleButtonStates.Closed)
		{
			TweenScale.Begin(control01.gameObject, 0f, Vector3.one);
			TweenScale.Begin(control02.gameObject, 0f, Vector3.zero);
			tiltcontrolstate = ToggleButtonStates.Open;
		}
	}

	public void OnSettingsControl02Click()
	{
		if (tiltcontrolstate == ToggleButtonStates.Open)
		{
			TweenScale.Begin(control01.gameObject, 0f, Vector3.zero);
			TweenScale.Begin(control02.gameObject, 0f, Vector3.one);
			tiltcontrolstate = ToggleButtonStates.Closed;
		}
	}

	/// <summary>
	/// Anchor offsets are set per car id 1 to 7 so the preview fits, and any other id keeps the
	/// previous offsets. The first interstitial is shown unless ads removal is recorded as 1.
	/// </summary>
	public void OnRaceClick()
	{
		MainMenu.alpha = 0;

		if(currentCar == 1){
			selectedCar.leftAnchor.absolute = -76;
			selectedCar.rightAnchor.absolute = 181;
			selectedCar.bottomAnchor.absolute = -315;
			selectedCar.topAnchor.absolute = 203;
			Debug.Log ("Car 1");
		}
		if(currentCar == 2){
			selectedCar.leftAnchor.absolute = -65;
			selectedCar.rightAnchor.absolute = 195;
			selectedCar.bottomAnchor.absolute = -325;
			selectedCar.topAnchor.absolute = 203;
			Debug.Log ("Car 2");
		}
		if(currentCar == 3){
			selectedCar.leftAnchor.absolute = -38;
			selectedCar.rightAnchor.absolute = 177;
			selectedCar.bottomAnchor.absolute = -329;
			selectedCar.topAnchor.absolute = 194;
			Debug.Log ("Car 3");
		}
		if(currentCar == 4){
			selectedCar.leftAnchor.absolute = -33;
			selectedCar.rightAnchor.absolute = 179;
			selectedCar.bottomAnchor.absolute = -329;
			selectedCar.topAnchor.absolute = 194;
			Debug.Log ("Car 4");
		}
		if(currentCar == 5){
			selectedCar.leftAnchor.absolute = -27;
			selectedCar.rightAnchor.absolute = 173;
			selectedCar.bottomAnchor.absolute = -329;
			selectedCar.topAnchor.absolute = 194;
			Debug.Log ("Car 5");
		}
		if(currentCar == 6){
			selectedCar.leftAnchor.absolute = -7;
			selectedCar.rightAnchor.absolute = 213;
			selectedCar.bottomAnchor.absolute = -336;
			selectedCar.topAnchor.absolute = 224;
			Debug.Log ("Car 6");
		}
		if(currentCar == 7){
			Debug.Log ("Car 7");
			selectedCar.leftAnchor.absolute = -82;
			selectedCar.rightAnchor.absolute = 207;
			selectedCar.bottomAnchor.absolute = -309;
			selectedCar.topAnchor.absolute = 214;
		}

		CarSelection.alpha = 1;
		//Show interstitial Ad when entering CarSelection
		if (Shared.Instance.isRemoveAdsDone() == 0) {
			interstitial.Show();
		}
	}

	public void OnCarSelectionBackClick()
	{
		MainMenu.alpha = 1;
		CarSelection.alpha = 0;
		Background.alpha = 1;
	}

	/// <summary>
	/// When ads are not removed, a cached HomeScreen rewarded video is shown and cached again;
	/// otherwise the cache is refreshed and the first interstitial is shown instead.
	/// </summary>
	public void OnCarSelectionNextClick()
	{
		CarSelection.alpha = 0;
		GameMode.alpha = 1;

		//Show interstitial Ad before entering GameMode
		if (Shared.Instance.isRemoveAdsDone() == 0) {
			if (Chartboost.hasRewardedVideo (CBLocation.HomeScreen)) {
				Chartboost.showRewardedVideo (CBLocation.HomeScreen);
				Chartboost.cacheRewardedVideo (CBLocation.HomeScreen);
			} else {
				Chartboost.cacheRewardedVideo (CBLocation.HomeScreen);
				interstitial.Show();
			}
		}

	}



	public void OnGameModeBack()
	{
		CarSelection.alpha = 1;
		GameMode.alpha = 0;



	}

	/// <summary>
	/// The chosen mode number goes into Shared.Instance.mode; unlike modes 2 to 5, this one does
	/// not disconnect an existing Photon connection.
	/// </summary>
	public void GameMode1()
	{
		DifficultySelection.alpha = 1;
		GameMode.alpha = 0;

		Shared.Instance.mode = 1;

	}

	/// <summary>
	/// Leaving an online session: a connected Photon client is disconnected and the game manager's
	/// multiplayer flag cleared before the difficulty screen.
	/// </summary>
	public void GameMode2()
	{
		DifficultySelection.alpha = 1;
		GameMode.alpha = 0;

		Shared.Instance.mode = 2;

		if(PhotonNetwork.connected){
		
			PhotonNetwork.Disconnect ();
			GameManager.instance.isMultiPlayerMode = false;
		}

	}

	public void GameMode3()
	{
		DifficultySelection.alpha = 1;
		GameMode.alpha = 0;

		Shared.Instance.mode = 3;

		if(PhotonNetwork.connected){

			PhotonNetwork.Disconnect ();
			GameManager.instance.isMultiPlayerMode = false;
		}

	}

	public void GameMode4()
	{
		DifficultySelection.alpha = 1;
		GameMode.alpha = 0;

		Shared.Instance.mode = 4;

		if(PhotonNetwork.connected){

			PhotonNetwork.Disconnect ();
			GameManager.instance.isMultiPlayerMode = false;
		}

	}

	public void GameMode5()
	{
		DifficultySelection.alpha = 1;
		GameMode.alpha = 0;

		Shared.Instance.mode = 5;

		if(PhotonNetwork.connected){

			PhotonNetwork.Disconnect ();
			GameManager.instance.isMultiPlayerMode = false;
	

		}

	}

	public UIInput inputName;
	public UILabel errorConnectionMsg;

	public UIPanel enterNamePanel;
	public UIPanel popupLevel;
	public UIPanel popupDifficulty;
	public UIPanel popuprewardedad;

	public void OnEneterNameBack(){

		enterNamePanel.alpha = 0;
		GameMode.alpha = 1;
	}
	/// <summary>
	/// Without internet, a two-second error shows and a new check is started. Otherwise mode 4 and
	/// environment "04" are set, the loading watchdog gets a running clock, and the name field is
	/// filled. With no saved name, a guest name Guest_1 to Guest_99998 is created (Range's int
	/// maximum is exclusive) and saved. Saved names longer than 13 characters are cut to 12, so a
	/// 14-character name keeps 12 and a 13-character one stays whole.
	/// </summary>
	public void GameModeMultiplayer()
	{
		if (!InternetChecker.isInternetOn) {

			StartCoroutine (showInernetConnectionerror ());
			InternetChecker.instance.callCheckNet ();
		} else {

			GameMode.alpha = 0;
			Shared.Instance.mode = 4;
			Background.alpha = 0;
			LevelSelection.alpha = 0;

			Time.timeScale = 1;

			Shared.Instance.env = "04";

			GameManager.instance.isMultiPlayerMode = true;
			// Asks ConnectPhoton to call back into the game flow once a connection is made.
			ConnectPhoton.instance.needToCallBackOnConnect = true;

			string name = PlayerPrefs.GetString ("Username");
			if (string.IsNullOrEmpty (name)) {
			
				int random_Guest_Number = UnityEngine.Random.Range (1, 99999);

				string user_Name_Guest = "Guest_" + random_Guest_Number.ToString ();
			
				PlayerPrefs.SetString ("Username", user_Name_Guest);

				inputName.value = user_Name_Guest;

			} else {
			
				if (name.Length > 13) {
					inputName.value = name.Substring (0, 12);
			
				} else
					inputName.value = name;
		
			}

			enterNamePanel.alpha = 1;

		}

	}

	/// <summary>
	/// Clears the message after two seconds of scaled time.
	/// </summary>
	IEnumerator showInernetConnectionerror(){

		errorConnectionMsg.text = "Cannot connect, please check your internet connection";
		yield return new WaitForSeconds (2);
		errorConnectionMsg.text = string.Empty;
	}

	/// <summary>
	/// Raising the loading panel also arms the 18-second reload in Update. The name is trimmed with
	/// the same 13/12 rule, kept for Photon and saved; an existing connection goes straight to
	/// onConnectToPhoton(true), otherwise a connect is started with the callback flag set.
	/// </summary>
	public void submitPlayerName(){

		enterNamePanel.alpha = 0;
		loadingPanel.alpha = 1;
	
		if (inputName.value.Length > 13) {
		
			inputName.value = inputName.value.Substring (0, 12);
		
		}

		ConnectPhoton.MultiPlayer_PLayer_Name = inputName.value;

		PlayerPrefs.SetString ("Username", inputName.value);

		print ("submitPlayerName " + PhotonNetwork.insideLobby + " " + PhotonNetwork.connected);

		if (!PhotonNetwork.connected) {
		
			ConnectPhoton.instance.needToCallBackOnConnect = true;
			ConnectPhoton.instance.Connect ();
		
		} else {
		
			GameManager.instance.onConnectToPhoton(true);

		}

	}

	/// <summary>
	/// Loads scene 1 with environment "01"; timeScale is reset to 1, and a loaded first
	/// interstitial is destroyed before the scene changes.
	/// </summary>
	public void OnLevelSelectionNextClick()
	{
		Background.alpha = 0;
		LevelSelection.alpha = 0;
		Time.timeScale = 1;
		loadingPanel.alpha = 1;
		Shared.Instance.env = "01";

		GameManager.instance.isMultiPlayerMode = false;

		if(interstitial.IsLoaded()){
			interstitial.Destroy();
		}

		Application.LoadLevelAsync(1);

	}

	public void OnLevelSelectionBackClick()
	{
		LevelSelection.alpha = 0;
		DifficultySelection.alpha = 1;
	}

	public void OnDifficultySelectionBackClick()
	{
		DifficultySelection.alpha = 0;
		GameMode.alpha = 1;
	}

	/// <summary>
	/// Shows the second interstitial; the 100-coin reward comes from HandleOnAdClosed2 when it
	/// closes.
	/// </summary>
	public void onpopuprewardedyes(){
		popuprewardedad.alpha = 0;
		interstitial2.Show();
	}

	public void onpopuprewardedno(){
		popuprewardedad.alpha = 0;
	}

	/// <summary>
	/// Set to 2 or 3 by OnLevelSelectionNextClick2 and 3 just before popupLevel opens, telling
	/// onLevelPopupYes which price to charge.
	/// </summary>
	private int levelNum;

	/// <summary>
	/// Charges 5000 for level 2 and 10000 for level 3, then unlocks it. The balance was checked
	/// when the popup opened, not here: 12000 coins buying level 3 leaves 2000. Any other levelNum
	/// just closes the popup.
	/// </summary>
	public void onLevelPopupYes(){

		if (levelNum == 2) {
			PlayerPrefs.SetInt ("coins1",PlayerPrefs.GetInt("coins1",5000) - 5000);
			cashAmtDifficulty.text = cashAmount.text = cashAmtShop.text = cashAmount.text = cashAmtMode.text = cashAmtShop.text = cashAmtLevel.text = PlayerPrefs.GetInt ("coins1",5000).ToString();
			level2Locked.alpha = 0;
			PlayerPrefs.SetString("level2","no");
		}
		else if (levelNum == 3) {
			PlayerPrefs.SetInt ("coins1",PlayerPrefs.GetInt("coins1",5000) - 10000);
			cashAmount.text = cashAmtDifficulty.text = cashAmtShop.text = cashAmount.text = cashAmtMode.text = cashAmtShop.text = cashAmtLevel.text = PlayerPrefs.GetInt ("coins1",5000).ToString();
			level3Locked.alpha = 0;
			PlayerPrefs.SetString("level3","no");
		}
		popupLevel.alpha = 0;
	}

	/// <summary>
	/// Marks the cash screen as opened from level selection, so its Back button returns there
	/// instead of to car selection.
	/// </summary>
	bool isFromLevelSelection = false;

	public void onLevelPopupNo(){
		popupLevel.alpha = 0;
	}

	/// <summary>
	/// A locked level 2 opens the 5000-coin popup if affordable or the cash screen if not; an
	/// unlocked one loads scene 1 with environment "02".
	/// </summary>
	public void OnLevelSelectionNextClick2()
	{
		if(PlayerPrefs.GetString ("level2", "yes") == "yes"){
			levelNum = 2;

			if(PlayerPrefs.GetInt ("coins1", 5000) >= 5000){
				popupLevel.alpha = 1;
			}else{
				BuyCashSelection.alpha = 1;
				LevelSelection.alpha = 0;
				isFromLevelSelection = true;
			}

		}else{
			Background.alpha = 0;
			LevelSelection.alpha = 0;
			Time.timeScale = 1;
			loadingPanel.alpha = 1;
			Shared.Instance.env = "02";

			GameManager.instance.isMultiPlayerMode = false;

			if(interstitial.IsLoaded()){
				interstitial.Destroy();
			}
			Application.LoadLevelAsync(1);
		}

	}

	/// <summary>
	/// Same as level 2 but with a 10000-coin price and environment "03".
	/// </summary>
	public void OnLevelSelectionNextClick3()
	{
		if(PlayerPrefs.GetString ("level3", "yes") == "yes"){
			levelNum = 3;
			if(PlayerPrefs.GetInt ("coins1", 5000) >= 10000){
				popupLevel.alpha = 1;
			}else{
				BuyCashSelection.alpha = 1;
				LevelSelection.alpha = 0;
				isFromLevelSelection = true;
			}

		}else{
			Background.alpha = 0;
			LevelSelection.alpha = 0;
			Time.timeScale = 1;
			loadingPanel.alpha = 1;
			Shared.Instance.env = "03";

			GameManager.instance.isMultiPlayerMode = false;

			if(interstitial.IsLoaded()){
				interstitial.Destroy();
			}
			Application.LoadLevelAsync(1);
		}

	}

	/// <summary>
	/// Normal difficulty is always free; the choice is stored as 1 under "Difficulty".
	/// </summary>
	public void OnDifficultyNormalClick()
	{
		LevelSelection.alpha = 1;
		DifficultySelection.alpha = 0;
		PlayerPrefs.SetInt ("Difficulty", 1);
	}

	/// <summary>
	/// Locked Hard opens a 5000-coin popup or the cash screen; unlocked Hard stores difficulty 2
	/// and moves on.
	/// </summary>
	public void OnDifficultyHardClick()
	{
		if(PlayerPrefs.GetString ("DifficultyHard", "yes") == "yes"){
			DifficultyNum = 2;
			if(PlayerPrefs.GetInt("coins1", 5000) >=5000){
				popupDifficulty.alpha = 1;
			}else{
				BuyCashSelection.alpha = 1;
				DifficultySelection.alpha = 0;
			}

		}else{
			LevelSelection.alpha = 1;
			DifficultySelection.alpha = 0;
			PlayerPrefs.SetInt ("Difficulty", 2);
		}

	}

	/// <summary>
	/// Locked Insane needs 10000 coins for the popup; unlocked Insane stores difficulty 3.
	/// </summary>
	public void OnDifficultyInsaneClick()
	{
		if(PlayerPrefs.GetString ("DifficultyInsane", "yes") == "yes"){
			DifficultyNum = 3;
			if(PlayerPrefs.GetInt ("coins1", 5000) >= 10000){
				popupDifficulty.alpha = 1;
			}else{
				BuyCashSelection.alpha = 1;
				DifficultySelection.alpha = 0;
			}
		}else{
			LevelSelection.alpha = 1;
			DifficultySelection.alpha = 0;
			PlayerPrefs.SetInt ("Difficulty", 3);
		}

	}

	/// <summary>
	/// Set to 2 or 3 by the Hard and Insane handlers, telling onDifficultyPopupYes which price to
	/// charge.
	/// </summary>
	private int DifficultyNum;

	/// <summary>
	/// Charges 5000 for Hard or 10000 for Insane and stores "no" under its lock key; the selected
	/// difficulty itself is not stored until that button is pressed again.
	/// </summary>
	public void onDifficultyPopupYes(){
		
		if (DifficultyNum == 2) {
			PlayerPrefs.SetInt ("coins1",PlayerPrefs.GetInt("coins1",5000) - 5000);
			cashAmtDifficulty.text = cashAmount.text = cashAmtShop.text = cashAmount.text = cashAmtMode.text = cashAmtShop.text = cashAmtLevel.text = PlayerPrefs.GetInt ("coins1",5000).ToString();

			DifficultyHardLocked.alpha = 0;
			PlayerPrefs.SetString("DifficultyHard","no");
		}
		else if (DifficultyNum == 3) {
			PlayerPrefs.SetInt ("coins1",PlayerPrefs.GetInt("coins1",5000) - 10000);
			cashAmount.text = cashAmtDifficulty.text = cashAmtShop.text = cashAmount.text = cashAmtMode.text = cashAmtShop.text = cashAmtLevel.text = PlayerPrefs.GetInt ("coins1",5000).ToString();
			DifficultyInsaneLocked.alpha = 0;
			PlayerPrefs.SetString("DifficultyInsane","no");
		}
		popupDifficulty.alpha = 0;

	}

	public void onDifficultyPopupNo(){
		popupDifficulty.alpha = 0;
	}

	/// <summary>
	/// A cash screen opened from difficulty selection does not set the flag, so Back from it leads
	/// to car selection.
	/// </summary>
	public void OnBuyCashBackClick()
	{
		if(isFromLevelSelection){
			BuyCashSelection.alpha = 0;
			LevelSelection.alpha = 1;
			isFromLevelSelection = false;
		}else{
			BuyCashSelection.alpha = 0;
			CarSelection.alpha = 1;
		}

	}

	public void OnCarSelectionBuyCashClick()
	{
		BuyCashSelection.alpha = 1;
		CarSelection.alpha = 0;
	}

	/// <summary>
	/// Steps to the next colour and wraps to 0 after the last: with 4 textures, index 3 steps to 4
	/// and wraps to 0. A locked car keeps showing the car price, so the colour lock is checked only
	/// for owned cars.
	/// </summary>
	public void onCarPaintChangeLeft(){
		currentColor++;

		if(currentColor < carTextures.Length){
		PlayerPrefs.SetString("SelectedColor",""+currentColor);
		selectedCar.sprite2D = carTextures[currentColor];

			if(float.Parse(Shared.Instance.carLocked[currentCar-1])>0){

			}else{

				if(float.Parse(Shared.Instance.carColor[currentColor])>0){
					carLock.alpha = 1f;
					nextBt.enabled = false;
					carLockLabel.text = Shared.Instance.carColor[currentColor];
				}else{

					carLock.alpha = 0f;

					nextBt.enabled = true;

				}

			}
		}else{
			currentColor=0;
			PlayerPrefs.SetString("SelectedColor","0");

			selectedCar.sprite2D = carTextures[currentColor];

			if(float.Parse(Shared.Instance.carLocked[currentCar-1])>0){

			}else{

				if(float.Parse(Shared.Instance.carColor[currentColor])>0){
					carLock.alpha = 1f;
					nextBt.enabled = false;
					carLockLabel.text = Shared.Instance.carColor[currentColor];
				}else{

					carLock.alpha = 0f;

					nextBt.enabled = true;

				}

			}
		}
	}

	/// <summary>
	/// Steps to the previous colour and wraps from -1 to the last texture index.
	/// </summary>
	public void onCarPaintChangeRight(){
		currentColor--;
		if(currentColor >=0 ){
		PlayerPrefs.SetString("SelectedColor",""+currentColor);
		selectedCar.sprite2D = carTextures[currentColor];

			if(float.Parse(Shared.Instance.carLocked[currentCar-1])>0){

			}else{

				if(float.Parse(Shared.Instance.carColor[currentColor])>0){
					carLock.alpha = 1f;
					nextBt.enabled = false;
					carLockLabel.text = Shared.Instance.carColor[currentColor];
				}else{

					carLock.alpha = 0f;

					nextBt.enabled = true;

				}

			}
		}else{
			currentColor = carTextures.Length - 1;
			PlayerPrefs.SetString("SelectedColor",""+currentColor);

			selectedCar.sprite2D = carTextures[currentColor];

			if(float.Parse(Shared.Instance.carLocked[currentCar-1])>0){

			}else{

				if(float.Parse(Shared.Instance.carColor[currentColor])>0){
					carLock.alpha = 1f;
					nextBt.enabled = false;
					carLockLabel.text = Shared.Instance.carColor[currentColor];
				}else{

					carLock.alpha = 0f;

					nextBt.enabled = true;

				}

			}
		}
	}

	/// <summary>
	/// Steps to the next car and wraps to 1 after cars.Length. carPowerUps runs before the lock
	/// check, so a locked car's upgrade buttons end up disabled. currentColor is kept across cars,
	/// so each car needs at least that many colour variants in both carTextures and carColor.
	/// </summary>
	public void onCarChangeLeft(){
		currentCar++;
		if(currentCar <= cars.Length){

			carPowerUps();

			selectedCar.sprite2D = cars[currentCar-1];


			if(float.Parse(Shared.Instance.carLocked[currentCar-1])>0){

				carLock.alpha = 1f;

				nextBt.enabled = false;

				carLockLabel.text = Shared.Instance.carLocked[currentCar-1];

				powerUp1Bt.enabled = false;

				powerUp2Bt.enabled = false;

				powerUp3Bt.enabled = false;

			}else{
				Shared.Instance.loadCarColor(currentCar.ToString());
				if(float.Parse(Shared.Instance.carColor[currentColor])>0){
					carLock.alpha = 1f;

					nextBt.enabled = false;

					carLockLabel.text = Shared.Instance.carColor[currentColor];

				}else{

					carLock.alpha = 0f;

					nextBt.enabled = true;

				}
			}

			// The leading zero keeps the stored value in the same "0N" form Start parses.
			PlayerPrefs.SetString ("SelectedCar", "0" + currentCar);
			Debug.Log ("car selected "+currentCar);

			if(currentCar == 1){
				selectedCar.leftAnchor.absolute = -76;
				selectedCar.rightAnchor.absolute = 181;
				selectedCar.bottomAnchor.absolute = -315;
				selectedCar.topAnchor.absolute = 203;
				Debug.Log ("Car 1");
			}
			if(currentCar == 2){
				selectedCar.leftAnchor.absolute = -65;
				selectedCar.rightAnchor.absolute = 195;
				selectedCar.bottomAnchor.absolute = -325;
				selectedCar.topAnchor.absolute = 203;
				Debug.Log ("Car 2");
			}
			if(currentCar == 3){
				selectedCar.leftAnchor.absolute = -38;
				selectedCar.rightAnchor.absolute = 177;
				selectedCar.bottomAnchor.absolute = -329;
				selectedCar.topAnchor.absolute = 194;
				Debug.Log ("Car 3");
			}
			if(currentCar == 4){
				selectedCar.leftAnchor.absolute = -33;
				selectedCar.rightAnchor.absolute = 179;
				selectedCar.bottomAnchor.absolute = -329;
				selectedCar.topAnchor.absolute = 194;
				Debug.Log ("Car 4");
			}
			if(currentCar == 5){
				selectedCar.leftAnchor.absolute = -27;
				selectedCar.rightAnchor.absolute = 173;
				selectedCar.bottomAnchor.absolute = -329;
				selectedCar.topAnchor.absolute = 194;
				Debug.Log ("Car 5");
			}
			if(currentCar == 6){
				selectedCar.leftAnchor.absolute = -7;
				selectedCar.rightAnchor.absolute = 213;
				selectedCar.bottomAnchor.absolute = -336;
				selectedCar.topAnchor.absolute = 224;
				Debug.Log ("Car 6");
			}
			if(currentCar == 7){
				Debug.Log ("Car 7");
				selectedCar.leftAnchor.absolute = -82;
				selectedCar.rightAnchor.absolute = 207;
				selectedCar.bottomAnchor.absolute = -309;
				selectedCar.topAnchor.absolute = 214;
			}


			// Replaces the preview with this car's texture at the current colour index, overriding
			// the cars entry set above.
			carTextures = Resources.LoadAll<Sprite>("0" + currentCar);
			selectedCar.sprite2D = carTextures[currentColor];

		}else{
			// Wrap case: back to car 1 with its fixed anchor offsets, then the same lock, colour
			// and texture steps as above.
			currentCar = 1;

			carPowerUps();

			selectedCar.leftAnchor.absolute = -76;
			selectedCar.rightAnchor.absolute = 181;
			selectedCar.bottomAnchor.absolute = -315;
			selectedCar.topAnchor.absolute = 203;
			if(float.Parse(Shared.Instance.carLocked[currentCar-1])>0){

				carLock.alpha = 1f;

				nextBt.enabled = false;

				carLockLabel.text = Shared.Instance.carLocked[currentCar-1];

				powerUp1Bt.enabled = false;

				powerUp2Bt.enabled = false;

				powerUp3Bt.enabled = false;

			}else{
				Shared.Instance.loadCarColor(currentCar.ToString());
				if(float.Parse(Shared.Instance.carColor[currentColor])>0){
					carLock.alpha = 1f;

					nextBt.enabled = false;

					carLockLabel.text = Shared.Instance.carColor[currentColor];

				}else{

					carLock.alpha = 0f;

					nextBt.enabled = true;

				}

			}
			carTextures = Resources.LoadAll<Sprite>("0"+currentCar);

				selectedCar.sprite2D = cars[currentCar-1];
				selectedCar.sprite2D = carTextures[currentColor];

			PlayerPrefs.SetString ("SelectedCar", "0" + currentCar);
			Debug.Log ("car selected "+currentCar);
		}

	}

	/// <summary>
	/// Steps to the previous car and wraps from 0 to cars.Length, with the same lock, colour,
	/// texture and anchor steps as onCarChangeLeft.
	/// </summary>
	public void onCarChangeRight(){
		currentCar--;
		if(currentCar > 0){
			
			carPowerUps();

			selectedCar.sprite2D = cars[currentCar-1];

			if(float.Parse(Shared.Instance.carLocked[currentCar-1])>0){

				carLock.alpha = 1f;

				nextBt.enabled = false;

				carLockLabel.text = Shared.Instance.carLocked[currentCar-1];

				powerUp1Bt.enabled = false;

				powerUp2Bt.enabled = false;

				powerUp3Bt.enabled = false;

			}else{
				Shared.Instance.loadCarColor(currentCar.ToString());
				if(float.Parse(Shared.Instance.carColor[currentColor])>0){
					carLock.alpha = 1f;

					nextBt.enabled = false;

					carLockLabel.text = Shared.Instance.carColor[currentColor];

				}else{

					carLock.alpha = 0f;

					nextBt.enabled = true;

				}
			}

			carTextures = Resources.LoadAll<Sprite>("0"+currentCar);
			selectedCar.sprite2D = carTextures[currentColor];

			if(currentCar == 1){
				selectedCar.leftAnchor.absolute = -76;
				selectedCar.rightAnchor.absolute = 181;
				selectedCar.bottomAnchor.absolute = -315;
				selectedCar.topAnchor.absolute = 203;
				Debug.Log ("Car 1");
			}
			if(currentCar == 2){
				selectedCar.leftAnchor.absolute = -65;
				selectedCar.rightAnchor.absolute = 195;
				selectedCar.bottomAnchor.absolute = -325;
				selectedCar.topAnchor.absolute = 203;
				Debug.Log ("Car 2");
			}
			if(currentCar == 3){
				selectedCar.leftAnchor.absolute = -38;
				selectedCar.rightAnchor.absolute = 177;
				selectedCar.bottomAnchor.absolute = -329;
				selectedCar.topAnchor.absolute = 194;
				Debug.Log ("Car 3");
			}
			if(currentCar == 4){
				selectedCar.leftAnchor.absolute = -33;
				selectedCar.rightAnchor.absolute = 179;
				selectedCar.bottomAnchor.absolute = -329;
				selectedCar.topAnchor.absolute = 194;
				Debug.Log ("Car 4");
			}
			if(currentCar == 5){
				selectedCar.leftAnchor.absolute = -27;
				selectedCar.rightAnchor.absolute = 173;
				selectedCar.bottomAnchor.absolute = -329;
				selectedCar.topAnchor.absolute = 194;
				Debug.Log ("Car 5");
			}
			if(currentCar == 6){
				selectedCar.leftAnchor.absolute = -7;
				selectedCar.rightAnchor.absolute = 213;
				selectedCar.bottomAnchor.absolute = -336;
				selectedCar.topAnchor.absolute = 224;
				Debug.Log ("Car 6");
			}
			if(currentCar == 7){
				Debug.Log ("Car 7");
				selectedCar.leftAnchor.absolute = -82;
				selectedCar.rightAnchor.absolute = 207;
				selectedCar.bottomAnchor.absolute = -309;
				selectedCar.topAnchor.absolute = 214;
			}

			PlayerPrefs.SetString ("SelectedCar", "0"+currentCar);
			Debug.Log ("car selected "+currentCar);
		}else{
			// Wrapping below car 1 selects the last car, whose id equals the array length.
			currentCar = cars.Length;

			carPowerUps();

			if(float.Parse(Shared.Instance.carLocked[currentCar-1])>0){

				carLock.alpha = 1f;

				nextBt.enabled = false;

				carLockLabel.text = Shared.Instance.carLocked[currentCar-1];

				powerUp1Bt.enabled = false;

				powerUp2Bt.enabled = false;

				powerUp3Bt.enabled = false;

			}else{
				Shared.Instance.loadCarColor(currentCar.ToString());
				if(float.Parse(Shared.Instance.carColor[currentColor])>0){
					carLock.alpha = 1f;

					nextBt.enabled = false;

					carLockLabel.text = Shared.Instance.carColor[currentColor];

				}else{

					carLock.alpha = 0f;

					nextBt.enabled = true;

				}
			}

			carTextures = Resources.LoadAll<Sprite>("0"+currentCar);

				selectedCar.sprite2D = cars[currentCar-1];
				selectedCar.sprite2D = carTextures[currentColor];

			if(currentCar == 1){
				selectedCar.leftAnchor.absolute = -76;
				selectedCar.rightAnchor.absolute = 181;
				selectedCar.bottomAnchor.absolute = -315;
				selectedCar.topAnchor.absolute = 203;
				Debug.Log ("Car 1");
			}
			if(currentCar == 2){
				selectedCar.leftAnchor.absolute = -65;
				selectedCar.rightAnchor.absolute = 195;
				selectedCar.bottomAnchor.absolute = -325;
				selectedCar.topAnchor.absolute = 203;
				Debug.Log ("Car 2");
			}
			if(currentCar == 3){
				selectedCar.leftAnchor.absolute = -38;
				selectedCar.rightAnchor.absolute = 177;
				selectedCar.bottomAnchor.absolute = -329;
				selectedCar.topAnchor.absolute = 194;
				Debug.Log ("Car 3");
			}
			if(currentCar == 4){
				selectedCar.leftAnchor.absolute = -33;
				selectedCar.rightAnchor.absolute = 179;
				selectedCar.bottomAnchor.absolute = -329;
				selectedCar.topAnchor.absolute = 194;
				Debug.Log ("Car 4");
			}
			if(currentCar == 5){
				selectedCar.leftAnchor.absolute = -27;
				selectedCar.rightAnchor.absolute = 173;
				selectedCar.bottomAnchor.absolute = -329;
				selectedCar.topAnchor.absolute = 194;
				Debug.Log ("Car 5");
			}
			if(currentCar == 6){
				selectedCar.leftAnchor.absolute = -7;
				selectedCar.rightAnchor.absolute = 213;
				selectedCar.bottomAnchor.absolute = -336;
				selectedCar.topAnchor.absolute = 224;
				Debug.Log ("Car 6");
			}
			if(currentCar == 7){
				Debug.Log ("Car 7");
				selectedCar.leftAnchor.absolute = -82;
				selectedCar.rightAnchor.absolute = 207;
				selectedCar.bottomAnchor.absolute = -309;
				selectedCar.topAnchor.absolute = 214;
			}

			PlayerPrefs.SetString ("SelectedCar", "0"+currentCar);
			Debug.Log ("car selected "+currentCar);
		}

	}

	public UIPanel popup;

	/// <summary>
	/// Seconds the loading panel has been visible; it is reset only when it passes 18, so separate
	/// visible periods add up.
	/// </summary>
	private float timer;

	public void carUnlockClicked(){
		popup.alpha = 1;
	}

	public void popupYesClicked(){

		// Car price and colour price are read first; if the car is locked and affordable the car
		// is bought, otherwise a locked colour of an owned car is bought if affordable, else the
		// cash screen opens.
		float carPrice = float.Parse(Shared.Instance.carLocked[currentCar-1]);

		// Reloads this car's colour prices so colorPrice below reflects the current car.
		Shared.Instance.loadCarColor(currentCar.ToString()) ;

		float colorPrice = float.Parse(Shared.Instance.carColor[currentColor]);

		//CarLocked
		if(float.Parse(Shared.Instance.carLocked[currentCar - 1]) > 0 && PlayerPrefs.GetInt("coins1",5000) >= carPrice){

			// Setting the price to "0" marks the car as owned, and StoreData saves that before the
			// price is deducted. Example: 8000 coins and a 6000 car leave 2000.
			Shared.Instance.carLocked[currentCar - 1] = "0";
			Shared.Instance.StoreData();
			PlayerPrefs.SetInt ("coins1",PlayerPrefs.GetInt("coins1",5000) - (int)carPrice);
			cashAmtDifficulty.text = cashAmount.text = cashAmtShop.text = cashAmount.text = cashAmtMode.text = cashAmtShop.text = cashAmtLevel.text = PlayerPrefs.GetInt ("coins1",5000).ToString();

			if(float.Parse(Shared.Instance.carColor[currentColor])>0){
				carLock.alpha = 1f;

				nextBt.enabled = false;

				carLockLabel.text = Shared.Instance.carColor[currentColor];

				popup.alpha = 0;
			}else{

				nextBt.enabled = true;

				carLock.alpha = 0f;

				popup.alpha = 0;
			}

			// Redraws bars, labels and upgrade buttons, which were disabled while the car was
			// locked.
			carPowerUps();

		}
		else if(carPrice == 0 && PlayerPrefs.GetInt ("coins1",5000) >= colorPrice && float.Parse(Shared.Instance.carColor[currentColor])>0){

			// A price of "0" marks the colour owned; storeCarColor saves this car's colour list
			// before the deduction.
			Shared.Instance.carColor[currentColor] = "0";

			Shared.Instance.storeCarColor(currentCar.ToString());

			PlayerPrefs.SetInt ("coins1",PlayerPrefs.GetInt("coins1",5000) - (int)colorPrice);

			cashAmount.text = cashAmtDifficulty.text = cashAmtShop.text = cashAmount.text = cashAmtMode.text = cashAmtShop.text = cashAmtLevel.text = PlayerPrefs.GetInt ("coins1",5000).ToString();

			nextBt.enabled = true;

			carLock.alpha = 0f;

			popup.alpha = 0f;

		}else{

			// Reached when the car or colour is unaffordable, or when nothing here is locked; the
			// cash screen then replaces car selection.
			BuyCashSelection.alpha = 1;
			CarSelection.alpha = 0;

			popup.alpha = 0f;

		}

	}

	public UIPanel popup2;

	public void Addhour(){
	}

	// Update is called once per frame
	void Update () {

		// Keeps the reward countdown ticking while the rewards screen is open.
		if (RewardOpen == true) {
			dayCheck ();
		}

		// Watchdog: once the loading panel has been visible for more than 18 seconds in total, the
		// timer resets and scene 0 reloads.
		if (loadingPanel.alpha >= 0.5f) {
			timer += Time.deltaTime;
			if (timer > 18) {
				timer = 0;
				Application.LoadLevelAsync (0);
			}
		} 
	}

	/// <summary>
	/// Streak logic built on a stored date and a day number. The first call stores now and day 1. A
	/// difference under one whole day lights that day's sprite. Exactly one whole day pays 100,
	/// 200, 400, 500 or 1000 coins for days 1, 2, 3, 4 or 5 and later, then stores now and advances
	/// the day. Two or more days reset the streak to 1 without paying.
	/// </summary>
	public void dayCheck(){

		DateTime currentDate = System.DateTime.Now;
		// The date is saved as a string in the current culture's format and parsed back below with
		// the same culture.
		string tripDaystart = System.Convert.ToString(currentDate);

		if (!PlayerPrefs.HasKey ("PlayDate")) {
			PlayerPrefs.SetString ("PlayDate", tripDaystart);
		}
		if (!PlayerPrefs.HasKey ("PrizeDay")) {
			PlayerPrefs.SetInt ("PrizeDay", 1);
		}

		string storestartday = PlayerPrefs.GetString("PlayDate"); //gets the stored date and time
		DateTime storeddate = System.Convert.ToDateTime(storestartday);

		int prizeDay =  PlayerPrefs.GetInt ("PrizeDay");

		System.TimeSpan difference = currentDate.Subtract(storeddate);

		System.DateTime dateTime = storeddate.AddDays(1);
		// The countdown target is 24 hours after the stored date; only its hours, minutes and
		// seconds are shown.
		System.TimeSpan difference2 = dateTime.Subtract(currentDate);

		string formattedTimeSpan = string.Format("{0:D2}:{1:D2}:{2:D2}", difference2.Hours, difference2.Minutes, difference2.Seconds);

		RewardTimeLeft.text = "NEXT REWARD: " + formattedTimeSpan;

		// TimeSpan.Days truncates toward zero: Monday 10:00 to Tuesday 09:00 is 23 hours and gives
		// 0, and a clock set back by under a day also gives 0.
		if (difference.Days == 0) {

			if (prizeDay == 1) {
				Debug.Log ("Day 1");
				DayRewards [0].color = new Color (1f, 1f, 1f);
			}
			if (prizeDay == 2) {
				DayRewards [1].color = new Color (1f, 1f, 1f);
				Debug.Log ("Day 2");
			}
			if (prizeDay == 3) {
				DayRewards [2].color = new Color (1f, 1f, 1f);
				Debug.Log ("Day 3");
			}
			if (prizeDay == 4) {
				DayRewards [3].color = new Color (1f, 1f, 1f);
				Debug.Log ("Day 4");
			}
			if (prizeDay >= 5) {
				DayRewards [4].color = new Color (1f, 1f, 1f);
				Debug.Log ("Day 5");
			}
		}
	
		// Monday 10:00 to Wednesday 09:00 is 47 hours and still gives 1, so a reward is paid.
		// Storing now straight after drops the difference back to 0, so calling every frame pays
		// only once.
		if (difference.Days == 1) {

			if (prizeDay == 1) {
				audioS.PlayOneShot (CashSound, 0.7f);
					PlayerPrefs.SetInt ("coins1",PlayerPrefs.GetInt("coins1",5000) + 100);
				cashAmount.text = cashAmtDifficulty.text = cashAmtShop.text = cashAmount.text = cashAmtMode.text = cashAmtShop.text = cashAmtLevel.text = PlayerPrefs.GetInt ("coins1",5000).ToString();
			}
			if (prizeDay == 2) {
				audioS.PlayOneShot (CashSound, 0.7f);
				PlayerPrefs.SetInt ("coins1",PlayerPrefs.GetInt("coins1",5000) + 200);
				cashAmount.text = cashAmtDifficulty.text = cashAmtShop.text = cashAmount.text = cashAmtMode.text = cashAmtShop.text = cashAmtLevel.text = PlayerPrefs.GetInt ("coins1",5000).ToString();
			}
			if (prizeDay == 3) {
				audioS.PlayOneShot (CashSound, 0.7f);
				PlayerPrefs.SetInt ("coins1",PlayerPrefs.GetInt("coins1",5000) + 400);
				cashAmount.text = cashAmtDifficulty.text = cashAmtShop.text = cashAmount.text = cashAmtMode.text = cashAmtShop.text = cashAmtLevel.text = PlayerPrefs.GetInt ("coins1",5000).ToString();
			}
			if (prizeDay == 4) {
				audioS.PlayOneShot (CashSound, 0.7f);
				PlayerPrefs.SetInt ("coins1",PlayerPrefs.GetInt("coins1",5000) + 500);
				cashAmount.text = cashAmtDifficulty.text = cashAmtShop.text = cashAmount.text = cashAmtMode.text = cashAmtShop.text = cashAmtLevel.text = PlayerPrefs.GetInt ("coins1",5000).ToString();
			}
			if (prizeDay >= 5) {
				audioS.PlayOneShot (CashSound, 0.7f);
				PlayerPrefs.SetInt ("coins1",PlayerPrefs.GetInt("coins1",5000) + 1000);
				cashAmount.text = cashAmtDifficulty.text = cashAmtShop.text = cashAmount.text = cashAmtMode.text = cashAmtShop.text = cashAmtLevel.text = PlayerPrefs.GetInt ("coins1",5000).ToString();
			}

			PlayerPrefs.SetString ("PlayDate", tripDaystart);
			PlayerPrefs.SetInt ("PrizeDay", PlayerPrefs.GetInt ("PrizeDay") + 1);

		} else if (difference.Days >= 2) {
			PlayerPrefs.SetInt ("PrizeDay", 1);
			PlayerPrefs.SetString ("PlayDate", tripDaystart);
		}
	}
		

	public void popupNoClicked(){
		popup.alpha = 0;
	}

	/// <summary>
	/// Buys the first unbought tier of the selected upgrade: its stored price is parsed, cut to an
	/// int and deducted, the car stat is raised and saved, the tier price is set to "0", and
	/// carsStructure is saved. Example: 3500 coins, speed "1.2" and a tier price of "1000" give
	/// 2500 coins and speed 1.25.
	/// </summary>
	public void popup2YesClicked(){

		if(powerUpSelected == 1){
			
			if(float.Parse(carsStructure[currentCar-1]["powerup1"][0]) > 0){

				PlayerPrefs.SetInt ("coins1",PlayerPrefs.GetInt("coins1",5000) - (int)float.Parse(carsStructure[currentCar-1]["powerup1"][0]));
				cashAmount.text = cashAmtDifficulty.text = cashAmtShop.text = cashAmount.text = cashAmtMode.text = cashAmtShop.text = cashAmtLevel.text = PlayerPrefs.GetInt ("coins1",5000).ToString();

				float temp = float.Parse(Shared.Instance.carVelocity[currentCar-1]);

				temp+= 0.05f;

				Shared.Instance.carVelocity[currentCar-1]= temp.ToString();

				Shared.Instance.StoreCarVelocity();

				carsStructure[currentCar-1]["powerup1"][0] = "0";

				Shared.Instance.storePowerUps(carsStructure);

				powerUpLabel1.text = carsStructure[currentCar-1]["powerup1"][1];

				popup2.alpha = 0;

				powerUpSelected = 0;

			}else if(float.Parse(carsStructure[currentCar-1]["powerup1"][1]) > 0){

				PlayerPrefs.SetInt ("coins1",PlayerPrefs.GetInt("coins1",5000) - (int)float.Parse(carsStructure[currentCar-1]["powerup1"][1]));
				cashAmount.text = cashAmtDifficulty.text = cashAmtShop.text = cashAmount.text = cashAmtMode.text = cashAmtShop.text = cashAmtLevel.text = PlayerPrefs.GetInt ("coins1",5000).ToString();

				float temp = float.Parse(Shared.Instance.carVelocity[currentCar-1]);

				temp+= 0.05f;

				Shared.Instance.carVelocity[currentCar-1]= temp.ToString();

				Shared.Instance.StoreCarVelocity();

				carsStructure[currentCar-1]["powerup1"][1] = "0";

				Shared.Instance.storePowerUps(carsStructure);

				powerUpLabel1.text = carsStructure[currentCar-1]["powerup1"][2];

				popup2.alpha = 0;

				powerUpSelected = 0;

			}else if(float.Parse(carsStructure[currentCar-1]["powerup1"][2]) > 0){

				PlayerPrefs.SetInt ("coins1",PlayerPrefs.GetInt("coins1",5000) - (int)float.Parse(carsStructure[currentCar-1]["powerup1"][2]));
				cashAmount.text = cashAmtDifficulty.text = cashAmtShop.text = cashAmount.text = cashAmtMode.text = cashAmtShop.text = cashAmtLevel.text = PlayerPrefs.GetInt ("coins1",5000).ToString();

				float temp = float.Parse(Shared.Instance.carVelocity[currentCar-1]);

				temp+= 0.05f;

				Shared.Instance.carVelocity[currentCar-1]= temp.ToString();

				Shared.Instance.StoreCarVelocity();

				carsStructure[currentCar-1]["powerup1"][2] = "0";

				Shared.Instance.storePowerUps(carsStructure);

				powerUpLabel1.text = "";

				popup2.alpha = 0;

				powerUpSelected = 0;

				powerUp1Bt.enabled = false;

				powerUp2Bt.enabled = false;

				powerUp3Bt.enabled = false;

			}

			// Redraws bars, labels and buttons from the new tier data; buttons disabled just above
			// are enabled again unless their upgrade is maxed.
			carPowerUps();

		}
		else if(powerUpSelected == 2){

			if(float.Parse(carsStructure[currentCar-1]["powerup2"][0]) > 0){

				PlayerPrefs.SetInt ("coins1",PlayerPrefs.GetInt("coins1",5000) - (int)float.Parse(carsStructure[currentCar-1]["powerup2"][0]));
				cashAmount.text = cashAmtDifficulty.text = cashAmtShop.text = cashAmount.text = cashAmtMode.text = cashAmtShop.text = cashAmtLevel.text = PlayerPrefs.GetInt ("coins1",5000).ToString();

				float temp = float.Parse(Shared.Instance.carHandling[currentCar-1]);

				// The first handling tier adds 1; the later two add 0.5 each.
				temp+= 1f;

				Shared.Instance.carHandling[currentCar-1]= temp.ToString();

				Shared.Instance.StoreCarHandling();

				carsStructure[currentCar-1]["powerup2"][0] = "0";

				Shared.Instance.storePowerUps(carsStructure);

				powerUpLabel2.text = carsStructure[currentCar-1]["powerup2"][1];

				popup2.alpha = 0;

				powerUpSelected = 0;

			}else if(float.Parse(carsStructure[currentCar-1]["powerup2"][1]) > 0){

				PlayerPrefs.SetInt ("coins1",PlayerPrefs.GetInt("coins1",5000) - (int)float.Parse(carsStructure[currentCar-1]["powerup2"][1]));
				cashAmount.text = cashAmtDifficulty.text = cashAmtShop.text = cashAmount.text = cashAmtMode.text = cashAmtShop.text = cashAmtLevel.text = PlayerPrefs.GetInt ("coins1",5000).ToString();

				float temp = float.Parse(Shared.Instance.carHandling[currentCar-1]);

				temp+= 0.5f;

				Shared.Instance.carHandling[currentCar-1]= temp.ToString();

				Shared.Instance.StoreCarHandling();

				carsStructure[currentCar-1]["powerup2"][1] = "0";

				Shared.Instance.storePowerUps(carsStructure);

				powerUpLabel2.text = carsStructure[currentCar-1]["powerup2"][2];

				popup2.alpha = 0;

				powerUpSelected = 0;

			}else if(float.Parse(carsStructure[currentCar-1]["powerup2"][2]) > 0){

				PlayerPrefs.SetInt ("coins1",PlayerPrefs.GetInt("coins1",5000) - (int)float.Parse(carsStructure[currentCar-1]["powerup2"][2]));
				cashAmount.text = cashAmtDifficulty.text = cashAmtShop.text = cashAmount.text = cashAmtMode.text = cashAmtShop.text = cashAmtLevel.text = PlayerPrefs.GetInt ("coins1",5000).ToString();

				float temp = float.Parse(Shared.Instance.carHandling[currentCar-1]);

				temp+= 0.5f;

				Shared.Instance.carHandling[currentCar-1]= temp.ToString();

				Shared.Instance.StoreCarHandling();

				carsStructure[currentCar-1]["powerup2"][2] = "0";

				Shared.Instance.storePowerUps(carsStructure);

				powerUpLabel2.text = "";

				popup2.alpha = 0;

				powerUpSelected = 0;

				powerUp2Bt.enabled = false;

			}

			carPowerUps();

		}
		else if(powerUpSelected == 3){

			if(float.Parse(carsStructure[currentCar-1]["powerup3"][0]) > 0){

				PlayerPrefs.SetInt ("coins1",PlayerPrefs.GetInt("coins1",5000) - (int)float.Parse(carsStructure[currentCar-1]["powerup3"][0]));
				cashAmount.text = cashAmtDifficulty.text = cashAmtShop.text = cashAmount.text = cashAmtMode.text = cashAmtShop.text = cashAmtLevel.text = PlayerPrefs.GetInt ("coins1",5000).ToString();

				float temp = float.Parse(Shared.Instance.carBraking[currentCar-1]);

				// Each braking tier adds 0.0015 to the stored braking value.
				temp+= 0.0015f;
	
				Shared.Instance.carBraking[currentCar-1]= temp.ToString();

				Shared.Instance.StoreCarBraking();

				carsStructure[currentCar-1]["powerup3"][0] = "0";

				Shared.Instance.storePowerUps(carsStructure);

				powerUpLabel3.text = carsStructure[currentCar-1]["powerup3"][1];

				popup2.alpha = 0;

				powerUpSelected = 0;

			}else if(float.Parse(carsStructure[currentCar-1]["powerup3"][1]) > 0){

				PlayerPrefs.SetInt ("coins1",PlayerPrefs.GetInt("coins1",5000) - (int)float.Parse(carsStructure[currentCar-1]["powerup3"][1]));
				cashAmount.text = cashAmtDifficulty.text = cashAmtShop.text = cashAmount.text = cashAmtMode.text = cashAmtShop.text = cashAmtLevel.text = PlayerPrefs.GetInt ("coins1",5000).ToString();

				float temp = float.Parse(Shared.Instance.carBraking[currentCar-1]);

				temp+= 0.0015f;

				Shared.Instance.carBraking[currentCar-1]= temp.ToString();

				Shared.Instance.StoreCarBraking();

				carsStructure[currentCar-1]["powerup3"][1] = "0";

				Shared.Instance.storePowerUps(carsStructure);

				powerUpLabel3.text = carsStructure[currentCar-1]["powerup3"][2];

				popup2.alpha = 0;

				powerUpSelected = 0;

			}else if(float.Parse(carsStructure[currentCar-1]["powerup3"][2]) > 0){

				PlayerPrefs.SetInt ("coins1",PlayerPrefs.GetInt("coins1",5000) - (int)float.Parse(carsStructure[currentCar-1]["powerup3"][2]));
				cashAmount.text = cashAmtDifficulty.text = cashAmtShop.text = cashAmount.text = cashAmtMode.text = cashAmtShop.text = cashAmtLevel.text = PlayerPrefs.GetInt ("coins1",5000).ToString();

				float temp = float.Parse(Shared.Instance.carBraking[currentCar-1]);

				temp+= 0.0015f;

				Shared.Instance.carBraking[currentCar-1]= temp.ToString();

				Shared.Instance.StoreCarBraking();

				carsStructure[currentCar-1]["powerup3"][2] = "0";

				Shared.Instance.storePowerUps(carsStructure);

				powerUpLabel3.text = "";

				popup2.alpha = 0;

				powerUpSelected = 0;

				powerUp3Bt.enabled = false;

			}

			carPowerUps();
		}

	}

	public void popup2NoClicked(){
		popup2.alpha = 0;
	}

	/// <summary>
	/// Affordability is judged by fixed thresholds of 1000, 2000 and 3000 for tiers 0, 1 and 2, not
	/// by the stored tier price. Example: 1500 coins with only tier 0 bought fails the 2000 check
	/// and opens the cash screen, as does a maxed upgrade.
	/// </summary>
	public void upgradeSpeed(){
		powerUpSelected = 1;
		if(float.Parse(carsStructure[currentCar-1]["powerup1"][0]) > 0 && PlayerPrefs.GetInt("coins1",5000) >= 1000){

			popup2.alpha = 1;

		}else if(float.Parse(carsStructure[currentCar-1]["powerup1"][1]) > 0 && PlayerPrefs.GetInt("coins1",5000) >= 2000){
			popup2.alpha = 1;
		}else if(float.Parse(carsStructure[currentCar-1]["powerup1"][2]) > 0 && PlayerPrefs.GetInt("coins1",5000) >= 3000){
			popup2.alpha = 1;
		}else{
			BuyCashSelection.alpha = 1;
			CarSelection.alpha = 0;
		}


	}
	/// <summary>
	/// Same thresholds and flow as upgradeSpeed, for the handling upgrade.
	/// </summary>
	public void upgradeHandling(){
		powerUpSelected = 2;

		if(float.Parse(carsStructure[currentCar-1]["powerup2"][0]) > 0 && PlayerPrefs.GetInt("coins1",5000) >= 1000){
			popup2.alpha = 1;
		}else if(float.Parse(carsStructure[currentCar-1]["powerup2"][1]) > 0 && PlayerPrefs.GetInt("coins1",5000) >= 2000){
			popup2.alpha = 1;
		}else if(float.Parse(carsStructure[currentCar-1]["powerup2"][2]) > 0 && PlayerPrefs.GetInt("coins1",5000) >= 3000){
			popup2.alpha = 1;
		}else{
			BuyCashSelection.alpha = 1;
			CarSelection.alpha = 0;
		}
	}
	/// <summary>
	/// Same thresholds and flow as upgradeSpeed, for the braking upgrade.
	/// </summary>
	public void upgradeBraking(){
		powerUpSelected = 3;

		if(float.Parse(carsStructure[currentCar-1]["powerup3"][0]) > 0 && PlayerPrefs.GetInt("coins1",5000) >= 1000){
			popup2.alpha = 1;
		}else if(float.Parse(carsStructure[currentCar-1]["powerup3"][1]) > 0 && PlayerPrefs.GetInt("coins1",5000) >= 2000){
			popup2.alpha = 1;
		}else if(float.Parse(carsStructure[currentCar-1]["powerup3"][2]) > 0 && PlayerPrefs.GetInt("coins1",5000) >= 3000){
			popup2.alpha = 1;
		}else{
			BuyCashSelection.alpha = 1;
			CarSelection.alpha = 0;
		}
	}
}
