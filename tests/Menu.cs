// Jobs 1-14: the main menu, played through the host's taps.
using System;
using System.Threading;
using ChartboostSDK;
using UnityEngine;
using Xunit;
using static Tests.Game;

namespace Tests
{
    /// <summary>
    /// Each test begins with Launch, which gives it a fresh PlayerPrefs file written from its "key
    /// type value" strings. Tests never run in parallel, so the static state they read, such as
    /// PlayerPrefs, Shared.Instance and Time.timeScale, belongs to one test at a time. Apart from
    /// the saved values, Launch leaves the game at the main menu with 5000 coins.
    /// </summary>
    public class Menu
    {
        [Fact]
        public void Job01_Launch_shows_the_saved_state_and_starts_the_services()
        {
            // The saved values are 400 coins, sound off, the first-launch flag set and paint 1.
            // The label then reads 5400, so the launch credits 5000 on top of the saved coins. The
            // paint choice goes back to "0", and the listener volume becomes 0 because Sound is
            // OFF.
            var host = Launch("coins1 i 400", "Sound s OFF", "gameLaunch i 1", "SelectedColor s 1");
            Assert.Equal("5400", host.Label("cashAmount"));
            Assert.Equal("0", PlayerPrefs.GetString("SelectedColor"));
            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal("01/01", Game.Menu.selectedCar.sprite2D.name);
            Assert.Equal(1f, Game.Menu.level2Locked.alpha);
            Assert.Equal(1f, Game.Menu.DifficultyInsaneLocked.alpha);
            Assert.Equal(0, PlayerPrefs.GetInt("gameLaunch", -1));
            Assert.Contains("Google Ad Loaded", Log.ToString());
            Assert.Contains("Facebook: app activated", Log.ToString());
            // Waiting three seconds gives Chartboost time to cache a rewarded video before
            // hasRewardedVideo is asked.
            host.Play("wait 3");
            Assert.True(Chartboost.hasRewardedVideo(CBLocation.Default));

            // These taps buy the car to the left of the first one and then a paint for it. From
            // Job04, that car costs 3000, so 5400 less 3000 leaves 2400. The relaunch shows 900,
            // so the paint cost 1500. No 5000 is added this time, and the flag that read 0 after
            // the first launch now reads 1.
            host.Play("tap OnRaceClick", "tap onCarChangeLeft", "tap carUnlockClicked", "tap popupYesClicked",
                "tap onCarPaintChangeRight", "tap carUnlockClicked", "tap popupYesClicked");
            host = Relaunch();
            Assert.Equal("900", host.Label("cashAmount"));
            Assert.Equal(1, PlayerPrefs.GetInt("gameLaunch", -1));
        }

        [Fact]
        public void Job02_Settings_toggles_are_stored_on_back()
        {
            var host = Launch();
            host.Play("tap OnSettingsClick");
            // The sound sprite shows while sound is on, and the first toggle hides it at once.
            Assert.Contains("sprite sound", host.Screen());
            host.Play("tap OnSettingsSoundClick", "tap OnSettingsMusicClick", "tap OnSettingsReplayClick", "tap OnSettingsControl02Click");
            Assert.DoesNotContain("sprite sound", host.Screen());
            // The toggles are stored only on Back, so Sound is still unset (empty) here even
            // though the screen has already changed.
            Assert.Equal("", PlayerPrefs.GetString("Sound"));
            host.Play("tap OnSettingsBackClick");
            Assert.Contains("panel MainMenu", host.Screen());
            Assert.Equal("OFF", PlayerPrefs.GetString("Sound"));
            Assert.Equal("OFF", PlayerPrefs.GetString("Music"));
            Assert.Equal("ON", PlayerPrefs.GetString("Replay"));
            // Control02 is stored as "isAnalog".
            Assert.Equal("isAnalog", PlayerPrefs.GetString("Controller"));
        }

        [Fact]
        public void Job03_More_buttons_open_and_close_as_a_fan()
        {
            var host = Launch();
            host.Play("tap OnMoreButtonsClick", "wait 0.3");
            var open = host.Screen();
            Assert.Contains("sprite Rating", open);
            Assert.Contains("sprite NoAds", open);
            Assert.DoesNotContain("sprite Facebook", open);
            // An up vector with y at -1, checked to two decimal places, means the open fan has
            // turned the button half a circle.
            Assert.Equal(-1f, Game.Menu.MoreButtons.transform.up.y, 2);
            host.Play("tap OnMoreButtonsClick", "wait 0.3");
            Assert.DoesNotContain("sprite Rating", host.Screen());
            // The Facebook button is missing just after launch and appears in the fan only after
            // three more seconds of play.
            host.Play("wait 3", "tap OnMoreButtonsClick", "wait 0.3");
            Assert.Contains("sprite Facebook", host.Screen());
        }

        [Fact]
        public void Job04_Cars_and_paints_cycle_with_their_bars_locks_and_prices()
        {
            var host = Launch();
            // Left from the default car 01 moves to car 02. That car is locked, so Next is
            // disabled and its price of 3000 shows.
            host.Play("tap OnRaceClick", "tap onCarChangeLeft");
            var screen = host.Screen();
            Assert.Contains("sprite speedBar[0] 0.40", screen);
            Assert.Contains("button nextBt disabled", screen);
            Assert.Equal("3000", host.Label("carLockLabel"));
            Assert.Equal("02", PlayerPrefs.GetString("SelectedCar"));
            // Right moves the other way, and from 01 it wraps round to 07, the 20000 car.
            host.Play("tap onCarChangeRight", "tap onCarChangeRight");
            Assert.Equal("07", PlayerPrefs.GetString("SelectedCar"));
            Assert.Equal("20000", host.Label("carLockLabel"));
            // In the sprite name "01/02", the part after the slash is the stored paint index plus
            // one. So paint 1 costs 500 on car 01, and two Right taps move on to paint 3, shown as
            // "01/04".
            host.Play("tap onCarChangeLeft", "tap onCarPaintChangeLeft");
            Assert.Contains("sprite selectedCar 01/02", host.Screen());
            Assert.Equal("500", host.Label("carLockLabel"));
            Assert.Equal("1", PlayerPrefs.GetString("SelectedColor"));
            host.Play("tap onCarPaintChangeRight", "tap onCarPaintChangeRight");
            Assert.Contains("sprite selectedCar 01/04", host.Screen());
            Assert.Equal("3", PlayerPrefs.GetString("SelectedColor"));
        }

        [Fact]
        public void Job05_Buying_asks_first_and_sends_the_short_of_coins_to_the_cash_screen()
        {
            var host = Launch("coins1 i 1500");
            // With 1500 coins, car 07 with a paint changed is too dear. The purchase first asks in
            // a popup, and No simply closes it.
            host.Play("tap OnRaceClick", "tap onCarChangeRight", "tap onCarPaintChangeLeft", "tap carUnlockClicked");
            Assert.Contains("panel popup", host.Screen());
            host.Play("tap popupNoClicked");
            Assert.DoesNotContain("panel popup", host.Screen());
            // Yes without enough coins opens the cash screen instead of buying. Both the coins and
            // CarColor7 stay untouched, and Back returns to car selection.
            host.Play("tap carUnlockClicked", "tap popupYesClicked");
            Assert.Contains("panel BuyCashSelection", host.Screen());
            Assert.Equal(1500, PlayerPrefs.GetInt("coins1"));
            Assert.Equal("", PlayerPrefs.GetString("CarColor7"));
            host.Play("tap OnBuyCashBackClick");
            Assert.Contains("panel CarSelection", host.Screen());
        }

        [Fact]
        public void Job06_An_upgrade_is_confirmed_charged_and_stored_or_sends_to_the_cash_screen()
        {
            var host = Launch("coins1 i 1500");
            // The speed upgrade asks first, then takes 1000 of the 1500 coins. The next upgrade's
            // price rises to 2000, and the first value in CarVelocity becomes 0.5.
            host.Play("tap OnRaceClick", "tap upgradeSpeed");
            Assert.Contains("panel popup2", host.Screen());
            host.Play("tap popup2YesClicked");
            Assert.Equal(500, PlayerPrefs.GetInt("coins1"));
            Assert.Equal("2000", host.Label("powerUpLabel1"));
            Assert.Equal(0.5f, float.Parse(PlayerPrefs.GetString("CarVelocity").Split(',')[0]), 3);
            Assert.Contains("sprite speedBar[0] 0.40", host.Screen());
            // The handling upgrade, with only 500 coins left, goes straight to the cash screen.
            host.Play("tap upgradeHandling");
            Assert.Contains("panel BuyCashSelection", host.Screen());
        }

        [Fact]
        public void Job07_Mode_difficulty_and_level_lead_to_the_race()
        {
            var host = Launch();
            host.Play("tap OnRaceClick", "tap OnCarSelectionNextClick", "tap GameMode3", "tap OnDifficultyHardClick");
            Assert.Contains("panel popupDifficulty", host.Screen());
            host.Play("tap onDifficultyPopupNo");
            // The default of 5000 makes this pass whether coins1 is still unset or holds 5000.
            // Either way, declining Hard charged nothing.
            Assert.Equal(5000, PlayerPrefs.GetInt("coins1", 5000));
            host.Play("tap OnDifficultyHardClick", "tap onDifficultyPopupYes");
            // Accepting Hard costs all 5000 coins and stores DifficultyHard as "no".
            Assert.Equal(0, PlayerPrefs.GetInt("coins1"));
            Assert.Equal("no", PlayerPrefs.GetString("DifficultyHard"));
            // Level 3 with no coins left opens the cash screen, and each Back then steps one
            // screen back.
            host.Play("tap OnDifficultyHardClick", "tap OnLevelSelectionNextClick3");
            Assert.Contains("panel BuyCashSelection", host.Screen());
            host.Play("tap OnBuyCashBackClick");
            Assert.Contains("panel LevelSelection", host.Screen());
            host.Play("tap OnLevelSelectionBackClick");
            Assert.Contains("panel DifficultySelection", host.Screen());
            // Level 1 starts the race a tenth of a second later in mode 3. Hard is stored as
            // Difficulty 2, the time scale becomes 1.2 and environment 01 is used.
            host.Play("tap OnDifficultyHardClick", "tap OnLevelSelectionNextClick", "wait 0.1");
            Assert.Equal("Race", host.Line("scene"));
            Assert.Equal(3, Shared.Instance.mode);
            Assert.Equal(2, PlayerPrefs.GetInt("Difficulty"));
            Assert.Equal(1.2f, Time.timeScale);
            Assert.Equal("01", host.Line("environment"));
        }

        [Fact]
        public void Job08_Daily_rewards_show_the_countdown_and_todays_slot()
        {
            // The last play was two hours ago, so the countdown expects about 22 hours to go. It
            // therefore starts at "21:" plus the minutes left. Prize day 3 lights slot index 2 and
            // dims slot index 1.
            var host = Launch("PlayDate s " + Convert.ToString(DateTime.Now.AddHours(-2)), "PrizeDay i 3");
            host.Play("tap OpenDailyRewards");
            Assert.StartsWith("NEXT REWARD: 21:", host.Label("RewardTimeLeft"));
            Assert.Contains("sprite DayRewards[2]", host.Screen());
            Assert.Contains("sprite DayRewards[1] dim", host.Screen());
            host.Play("tap CloseDailyRewards");
            Assert.DoesNotContain("panel RewardsScreen", host.Screen());
        }

        [Fact]
        public void Job09_Free_coins_from_the_Chartboost_video_and_the_AdMob_offer()
        {
            var host = Launch();
            // After the three-second cache, the first video adds 100, giving 5100. The second tap
            // instead offers the AdMob popup, and its Yes adds another 100, giving 5200. Both
            // count in AdsWatched.
            host.Play("wait 3", "tap showRewardVideo");
            Assert.Equal("5100", host.Label("cashAmount"));
            host.Play("tap showRewardVideo");
            Assert.Contains("panel popuprewardedad", host.Screen());
            host.Play("tap onpopuprewardedyes", "wait 0.1");
            Assert.Equal("5200", host.Label("cashAmount"));
            Assert.Equal(2, PlayerPrefs.GetInt("AdsWatched"));
            // A third tap finds no ad and shows the Noadsavail panel, which is gone after 3.1
            // seconds.
            host.Play("tap showRewardVideo");
            Assert.Contains("panel Noadsavail", host.Screen());
            host.Play("wait 3.1");
            Assert.DoesNotContain("panel Noadsavail", host.Screen());
        }

        /// <summary>
        /// Run once with ads on, where a single interstitial should open and close between the menu
        /// screens, and once after removeAdsDone(1), where none should.
        /// </summary>
        [Theory]
        [InlineData(false, 1)]
        [InlineData(true, 0)]
        public void Job10_Interstitials_between_screens_unless_ads_are_removed(bool removed, int shown)
        {
            var host = Launch();
            if (removed)
            {
                Shared.Instance.removeAdsDone(1);
            }
            string log = host.Play("wait 3", "tap OnRaceClick", "wait 0.1", "tap OnCarSelectionNextClick", "wait 0.1");
            Assert.Equal(shown, PlayerPrefs.GetInt("AdsOpened"));
            Assert.Equal(shown, PlayerPrefs.GetInt("AdsClosed"));
            Assert.Equal(removed, !log.Contains("Non Rewarded Ad / 1 Ads opened"));
            Assert.Equal(removed, !log.Contains("rewarded video at Home Screen"));
        }

        [Fact]
        public void Job11_Leaderboard_signs_in_and_shows_the_board()
        {
            var host = Launch();
            string log = host.Play("tap onLeaderBoard");
            // The stub's local platform never signs anyone in. Authenticated turning true
            // therefore means the leaderboard tap installed another social platform that did.
            Assert.True(Social.localUser.authenticated);
            Assert.Contains("Play Games: leaderboard <LEADERBOARD-ID>", log);
        }

        [Fact]
        public void Job12_Rating_opens_the_store_and_more_games_shows_Chartboost()
        {
            var host = Launch();
            // rateYes opens the store page, and rateNo closes the rating popup.
            Assert.Contains("Open URL: https://play.google.com/store/apps/details?id=", host.Play("tap rateYes"));
            host.Play("tap rateNo");
            Assert.DoesNotContain("panel ratePopup", host.Screen());
            // The more-games page needs the same three-second wait for Chartboost as the videos
            // do.
            Assert.Contains("more apps page at Default shown", host.Play("wait 3", "tap onMoreGamesClick"));
        }

        [Fact]
        public void Job13_Paid_extras_stay_unpaid_until_a_store_calls_them()
        {
            var host = Launch();
            host.Play("tap OnRaceClick", "tap OnCarSelectionNextClick", "tap GameMode1", "tap OnDifficultyNormalClick");
            // Before any store callback, the multiplier, ad removal and unlock all read as unpaid.
            Assert.False(Shared.Instance.isMultiplier());
            Assert.Equal(0, Shared.Instance.isRemoveAdsDone());
            Assert.Equal(0, Shared.Instance.isUnlockDone());
            // These taps stand in for store callbacks: 250 coins give 5250 in l4, and the
            // multiplier and ad removal turn on.
            host.Play("tap addcoins 250", "tap multi", "tap nooads");
            Assert.Equal("5250", Game.Menu.l4.text);
            Assert.True(Shared.Instance.isMultiplier());
            Assert.Equal(1, Shared.Instance.isRemoveAdsDone());
            // After unlock, car 07 shows no price and Next is enabled, so every car counts as
            // owned.
            host.Play("tap unlock", "wait 0.1", "tap OnRaceClick", "tap onCarChangeRight");
            Assert.Equal(1, Shared.Instance.isUnlockDone());
            Assert.Null(host.Label("carLockLabel"));
            Assert.DoesNotContain("button nextBt disabled", host.Screen());
        }

        [Fact]
        public void Job14_Online_entry_needs_internet_then_asks_the_name_and_connects()
        {
            var host = Launch("Username s ABCDEFGHIJKLMNOP");
            // The pause lets the launch's background internet check finish, so it cannot overwrite
            // isInternetOn after the test sets it.
            Thread.Sleep(300);
            host.Play("wait 0.1", "tap OnRaceClick", "tap OnCarSelectionNextClick", "tap GameModeMultiplayer");
            // With internet off, Multiplayer only shows this error, which clears after two
            // seconds.
            Assert.Equal("Cannot connect, please check your internet connection", host.Label("errorConnectionMsg"));
            host.Play("wait 2.1");
            Assert.Null(host.Label("errorConnectionMsg"));
            Thread.Sleep(300);
            host.Play("wait 0.1");
            InternetChecker.isInternetOn = true;
            host.Play("tap GameModeMultiplayer");
            Assert.Contains("panel enterNamePanel", host.Screen());
            // The saved 16-letter name is cut to its first 12 letters in the input.
            Assert.Equal("ABCDEFGHIJKL", Game.Menu.inputName.value);
            host.Play("tap OnEneterNameBack");
            Assert.Contains("panel GameMode", host.Screen());
            // A typed name is stored on submit before connecting. An online race uses environment
            // 04.
            host.Play("tap GameModeMultiplayer", "type Bob", "tap submitPlayerName", "wait 1");
            Assert.Equal("Bob", PlayerPrefs.GetString("Username"));
            Assert.True(PhotonNetwork.connected);
            Assert.Equal("04", Shared.Instance.env);
        }
    }
}
