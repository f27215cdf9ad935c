// The rules the jobs rest on, related cases grouped, and the mends of GAPS.md part E.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using static Tests.Game;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace Tests
{
    /// <summary>
    /// These tests share Launch, Race, Relaunch and the PhotonServer players with the job tests.
    /// The Launch arguments seed PlayerPrefs as key, type letter and value, as the later GetInt and
    /// GetString reads of the same keys show.
    /// </summary>
    public class Rules
    {
        // Car 2 costs 3000 and car 1's second paint 500; short of coins the cash screen opens.
        [Theory]
        [InlineData("coins1 i 5000", "onCarChangeLeft", 2000, "CarLocked", "0,0,6000,9000,12000,15000,20000", "CarSelection")]
        [InlineData("coins1 i 5000", "onCarPaintChangeLeft", 4500, "CarColor1", "0,0,1000,1500", "CarSelection")]
        [InlineData("coins1 i 2999", "onCarChangeLeft", 2999, "CarLocked", "", "BuyCashSelection")]
        public void Purchase_of_a_car_or_paint_charges_and_stores_it_or_opens_the_cash_screen(string coins, string change, int left, string key, string stored, string panel)
        {
            // The taps buy whatever the change tap selected. With 2999 coins, one short of car 2's
            // 3000, nothing is charged or stored under CarLocked.
            var host = Launch(coins);
            host.Play("tap OnRaceClick", "tap " + change, "tap carUnlockClicked", "tap popupYesClicked");
            Assert.Equal(left, PlayerPrefs.GetInt("coins1"));
            Assert.Equal(left.ToString(), host.Label("cashAmount"));
            Assert.Equal(stored, PlayerPrefs.GetString(key));
            Assert.Contains("panel " + panel, host.Screen());
            // The next button is enabled only when the purchase left the car selection panel
            // showing.
            Assert.Equal(panel == "CarSelection", Game.Menu.nextBt.enabled);
        }

        [Theory]
        [InlineData("upgradeSpeed", 1, "CarVelocity", 0.6f)]
        [InlineData("upgradeHandling", 2, "CarHandling", 6f)]
        [InlineData("upgradeBraking", 3, "CarBraking", 0.0085f)]
        public void Upgrades_go_through_three_tiers_to_MAX(string upgrade, int n, string key, float value)
        {
            var host = Launch("coins1 i 20000");
            host.Play("tap OnRaceClick");
            // After each purchase the label shows the next tier's price, and MAX after the third.
            foreach (string next in new[] { "2000", "3000", "MAX" })
            {
                host.Play("tap " + upgrade, "tap popup2YesClicked");
                Assert.Equal(next, host.Label("powerUpLabel" + n));
            }
            // From 20000, 6000 is spent over the three tiers. Taking away the 2000 and 3000 shown
            // leaves 1000 for the first tier.
            Assert.Equal(14000, PlayerPrefs.GetInt("coins1"));
            // The stored value's first comma field is compared to 4 places, and a fourth tap finds
            // the button disabled.
            Assert.Equal(value, float.Parse(PlayerPrefs.GetString(key).Split(',')[0]), 4);
            Assert.Contains("powerUp" + n + "Bt is disabled", host.Play("tap " + upgrade));
        }

        [Theory]
        [InlineData(2, 3, 5000, 3)]
        [InlineData(25, 1, 5100, 2)]
        [InlineData(25, 2, 5200, 3)]
        [InlineData(25, 3, 5400, 4)]
        [InlineData(25, 4, 5500, 5)]
        [InlineData(25, 7, 6000, 8)]
        [InlineData(49, 4, 5000, 1)]
        public void Daily_reward_pays_the_day_after_and_starts_over_after_two(int hoursAgo, int day, int coins, int nextDay)
        {
            // The cases trace the rule. At 2 hours, day 3 pays nothing and stays day 3. At 25
            // hours, days 1, 2, 3, 4 and 7 pay 100, 200, 400, 500 and 1000, and each moves to the
            // next day. At 49 hours, day 4 pays nothing and starts over at day 1.
            var host = Launch("PlayDate s " + Convert.ToString(DateTime.Now.AddHours(-hoursAgo)), "PrizeDay i " + day);
            host.Play("tap OpenDailyRewards", "wait 1");
            // The default of 5000 covers a case where nothing was paid and coins1 was never
            // written.
            Assert.Equal(coins, PlayerPrefs.GetInt("coins1", 5000));
            Assert.Equal(nextDay, PlayerPrefs.GetInt("PrizeDay"));
            Assert.Equal(coins.ToString(), host.Label("cashAmount"));
        }

        [Fact]
        public void Speed_rises_to_MaxSpeed_and_brakes_by_brakeValue_down_to_MinSpeed()
        {
            var host = Race(4);
            host.Play("axis Vertical 1", "wait 8");
            // After 8 s of gas the car is exactly at MaxSpeed, and a second without gas or brake
            // keeps it there.
            Assert.Equal(0.45f, Car.velo);
            host.Play("axis Vertical 0", "wait 1");
            Assert.Equal(0.45f, Car.velo);
            host.Play("axis Vertical -1", "wait 0.2");
            // Braking removes brakeValue in whole steps. For example, velo 0.41 gives (0.45 -
            // 0.41) / 0.004 = 10 steps, so 9 to 10 whole steps fit into 0.2 s.
            float steps = (0.45f - Car.velo) / Car.brakeValue;
            Assert.InRange(steps, 8.99f, 10.01f);
            Assert.Equal(Math.Round(steps), steps, 2);
            Assert.True(Car.isBraking);
            host.Play("wait 3");
            Assert.Equal(Car.MinSpeed, Car.velo);
        }

        // Modes 1 and 2 end at health 0; time attack and free ride drive on.
        [Theory]
        [InlineData(1, true)]
        [InlineData(2, true)]
        [InlineData(3, false)]
        [InlineData(5, false)]
        public void Health_falls_to_0_and_destroys_the_car_only_in_modes_1_and_2(int mode, bool destroyed)
        {
            var host = Race(mode);
            host.Play("axis Vertical 1");
            // The car must reach health 0 within 55 s. Half a second later, only modes 1 and 2
            // show a destroyed car and the game over screen.
            Assert.True(host.Until(() => Car.health == 0, 55));
            host.Play("wait 0.5");
            Assert.Equal(destroyed, Car.isDestroyed);
            Assert.Equal(destroyed, host.Screen().Contains("panel GameOverScreen"));
        }

        [Theory]
        [InlineData(3, "59.0s")]
        [InlineData(1, null)]
        public void The_timer_counts_down_in_tenths_only_in_time_attack(int mode, string shown)
        {
            var host = Race(mode);
            host.Play("wait 0.8");
            // After 0.8 s, time attack shows "59.0s". In mode 1 the label read must come back
            // null, and isTimerActive follows the mode.
            Assert.Equal(shown, host.Label("timerLabel"));
            Assert.Equal(mode == 3, Car.isTimerActive);
        }

        // Lane 3 starts at x 1; a lane-4 car is passed 1 to 1.8 to the right only off the lane centre,
        // and nothing counts from the gap between lanes.
        [Theory]
        [InlineData(1.7f, true)]
        [InlineData(1f, false)]
        [InlineData(-0.05f, false)]
        public void Overtakes_count_cars_passed_in_the_next_lane_to_the_right(float x, bool counted)
        {
            var host = Race(3);
            host.Play(x > 1 ? "axis Horizontal 0.5" : "axis Horizontal -0.5");
            // The result of Until is not asserted, so the run goes on from wherever the car got to
            // within 2 s.
            host.Until(() => Math.Abs(Car.transform.position.x - x) < 0.05f, 2);
            host.Play("axis Horizontal 0", "axis Vertical 1", "wait 25");
            // An overtake counts only if the label parses to a number above 0.
            Assert.Equal(counted, int.TryParse(InGameNotifier.ins.overtakeLabel.text, out int n) && n > 0);
        }

        // Job 21 plays the plain case.
        [Theory]
        [InlineData(true, false)]
        [InlineData(false, true)]
        public void Game_over_adds_the_total_doubled_by_the_multiplier_also_without_ads(bool multiplier, bool noAds)
        {
            var host = Race(1);
            // Both switches are set before the run, and the multiplier doubles the sum. For
            // example, payouts summing to 300 give a total of 600, which becomes the coins gain
            // and the Highscore.
            Shared.Instance.setMultiplier(multiplier);
            Shared.Instance.removeAdsDone(noAds ? 1 : 0);
            host.Play("axis Vertical 1");
            Assert.True(host.Until(() => InGameNotifier.ins.isGameEnd, 60));
            host.Play("wait 0.1");
            int sum = new[] { "GameOverDistanceMoney", "overtakeMoney", "totalSpeedMoney" }.Sum(l => int.Parse(host.Label(l)));
            int total = int.Parse(host.Label("totalMoney"));
            Assert.Equal(multiplier ? 2 * sum : sum, total);
            Assert.True(total > 0);
            Assert.Equal(5000 + total, PlayerPrefs.GetInt("coins1"));
            Assert.Equal(total, PlayerPrefs.GetInt("Highscore"));
        }

        [Fact]
        public void A_lower_total_keeps_the_saved_high_score()
        {
            var host = Race(1, "Highscore i 100000");
            host.Play("axis Vertical 1");
            Assert.True(host.Until(() => InGameNotifier.ins.isGameEnd, 60));
            host.Play("wait 0.1");
            // A seeded Highscore of 100000 beats any single run's total here, so it stays both on
            // screen and in PlayerPrefs.
            Assert.Equal("100000", host.Label("totalHighscore"));
            Assert.Equal(100000, PlayerPrefs.GetInt("Highscore"));
        }

        // Three cars: Alice in the middle of the z order either way round.
        [Theory]
        [InlineData(150f, -60f, "1", "3")]
        [InlineData(-60f, 150f, "3", "1")]
        public void Online_cars_are_ranked_by_z(float bobAhead, float carolAhead, string bobRank, string carolRank)
        {
            var host = Launch().Online();
            var bob = PhotonServer.JoinAsPlayer("Bob");
            var carol = PhotonServer.JoinAsPlayer("Carol");
            var bobCar = bob.InstantiateCar("Car02", new Vector3(1, 0, 0), Quaternion.identity);
            var carolCar = carol.InstantiateCar("Car03", new Vector3(3, 0, 0), Quaternion.identity);
            host.Play("wait 17.5", "axis Vertical 1");
            // Each 0.5 s both remote cars are set at offsets from the host's current z, Bob in
            // lane x 1 and Carol in x 3. Whichever order they take, the host ranks 2.
            for (int i = 0; i < 6; i++)
            {
                float z = Car.transform.position.z;
                bob.SendStream(bobCar, 0f, 0f, new Vector3(1, 0, z + bobAhead), Quaternion.identity, new Vector3(1, 0, z + bobAhead), 0f, 1);
                carol.SendStream(carolCar, 0f, 0f, new Vector3(3, 0, z + carolAhead), Quaternion.identity, new Vector3(3, 0, z + carolAhead), 0f, 1);
                host.Play("wait 0.5");
            }
            Assert.Contains("position=" + bobRank, host.Line("car Car02(Clone)"));
            Assert.Contains("position=2", host.Line("car Car01(Clone)"));
            Assert.Contains("position=" + carolRank, host.Line("car Car03(Clone)"));
        }

        // Bob's finish time goes into the room before Alice drives to the line, Carol's before or
        // after her; a later finish pays nobody twice.
        [Theory]
        [InlineData(999.0, 1000.0, false, 500, "Alice", "Bob")]
        [InlineData(1.0, 1000.0, false, 200, "Bob", "Alice")]
        [InlineData(1.0, 2.0, true, 50, "Bob", "Carol")]
        public void The_online_scoreboard_orders_finish_times_and_pays_by_rank_once(double bobTime, double carolTime, bool carolFirst, int reward, string first, string second)
        {
            var host = Launch().Online();
            var bob = PhotonServer.JoinAsPlayer("Bob");
            var carol = PhotonServer.JoinAsPlayer("Carol");
            // Bob's time, and in the third case Carol's too, goes in before the host drives to the
            // line.
            host.Play("wait 17.5", "axis Vertical 1");
            bob.SetRoomProperties(new Hashtable { { "Bob", bobTime } });
            if (carolFirst)
            {
                carol.SetRoomProperties(new Hashtable { { "Carol", carolTime } });
            }
            // The host has finished once the scoreboard is fully shown, within 90 s. Rank 1 pays
            // 500, rank 2 pays 200 and rank 3 pays 50.
            Assert.True(host.Until(() => InGameNotifier.ins.MP_ScoreBoard.alpha == 1, 90));
            host.Play("wait 0.1");
            Assert.Equal(5000 + reward, PlayerPrefs.GetInt("coins1"));
            if (!carolFirst)
            {
                Assert.Equal("Wait for this player to finish", host.Label("Player_3_Name"));
                carol.SetRoomProperties(new Hashtable { { "Carol", carolTime } });
                host.Play("wait 0.1");
                Assert.Equal("Carol", host.Label("Player_3_Name"));
            }
            Assert.Equal(first, host.Label("Player_1_Name"));
            Assert.Equal(second, host.Label("Player_2_Name"));
            Assert.Matches(@"^\d+(\.\d+)? Sec$", host.Label("Player_1_Time"));
            Assert.Equal(5000 + reward, PlayerPrefs.GetInt("coins1"));
        }

        // The offline rival dodges what is ahead: one lane at a time, inwards from the edges, never
        // into the barrier.
        [Fact]
        public void The_rival_changes_to_a_neighbouring_lane_and_never_leaves_the_road()
        {
            var host = Launch().Online();
            host.Play("wait 11");
            Assert.True(host.Until(() => GameManager.instance.AiCarMultiPLayer != null, 3));
            var rival = GameManager.instance.AiCarMultiPLayer.transform;
            // The lane centres are x -3, -1, 1 and 3. The rival starts in lane 3, at x 1.
            float[] centre = { -3f, -1f, 1f, 3f };
            int lane = 3;
            var moves = new List<int>();
            host.Play("axis Vertical 1");
            host.Until(() =>
            {
                float x = rival.position.x;
                Assert.InRange(x, -3.5f, 3.5f);
                // An x within 0.35 of a centre maps to lanes 1 to 4. Between lanes, FindIndex
                // gives -1, so now is 0 and the lane is left unchanged.
                int now = Array.FindIndex(centre, c => Math.Abs(c - x) < 0.35f) + 1;
                if (now > 0 && now != lane)
                {
                    // Every lane change must be to a neighbour, and x must stay within 3.5 of the
                    // road's middle until the rival passes z 881.
                    Assert.Equal(1, Math.Abs(now - lane));
                    moves.Add(now - lane);
                    lane = now;
                }
                return rival.position.z > 881;
            }, 90);
            Assert.True(moves.Contains(1) && moves.Contains(-1), "the rival's lane changes: " + string.Join(", ", moves));
        }

        [Fact]
        public void Traffic_left_behind_wraps_100_ahead_and_stays_in_the_road_window()
        {
            var host = Race(5);
            var traffic = InGameNotifier.ins.AICars[2].transform;
            float last = traffic.position.z, before = 0, after = 0, me = 0;
            host.Play("axis Vertical 1");
            Assert.True(host.Until(() =>
            {
                float z = traffic.position.z;
                // A z jump of more than 50 between two checks marks the wrap. The position before
                // and after the jump and the player's z at that moment are recorded.
                if (z - last > 50)
                {
                    before = last;
                    after = z;
                    me = Car.transform.position.z;
                }
                last = z;
                return after > 0;
            }, 30));
            // The jump must be 100 to 0 decimal places, and it must start more than 4.5 behind the
            // player.
            Assert.Equal(before + 100, after, 0);
            Assert.True(before < me - 4.5f);
            host.Play("wait 10");
            float carZ = Car.transform.position.z;
            // After 10 more seconds, every traffic car lies between 6 behind and 191 ahead of the
            // player.
            Assert.All(InGameNotifier.ins.AICars, c => Assert.InRange(c.transform.position.z, carZ - 6, carZ + 191));
        }

        // The horn moves the nearest car ahead in the player's lane (3): mode 1 and 3's one-way
        // cars, mode 2's same-way cars.
        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        public void The_horn_moves_the_car_ahead_in_the_lane_out_of_it(int mode)
        {
            var host = Race(mode);
            var cars = mode == 2 ? InGameNotifier.ins.AICars2Way : InGameNotifier.ins.AICars;
            // The car ahead is taken as a lane 3 car between 4 and 19 ahead of the player. That
            // same car must have left lane 3 a second after the horn.
            Func<TransformCarControllerAI> ahead = () => cars.FirstOrDefault(c => c.lane == 3
                && c.transform.position.z - Car.transform.position.z > 4 && c.transform.position.z - Car.transform.position.z < 19);
            host.Play("axis Vertical 1");
            Assert.True(host.Until(() => ahead() != null, 20));
            var car = ahead();
            host.Play("tap OnHornPress", "wait 1");
            Assert.NotEqual(3, car.lane);
            Assert.Equal(1, InGameNotifier.ins.hornAudio.playCount);
        }

        [Fact]
        public void The_menu_keeps_the_car_paint_upgrade_and_settings_for_the_next_launch()
        {
            var host = Launch("coins1 i 10000");
            // The purchases cost 3000 for car 2, 500 for the paint and 1000 for the first speed
            // tier, so 10000 leaves 5500.
            host.Play("tap OnRaceClick", "tap onCarChangeLeft", "tap carUnlockClicked", "tap popupYesClicked",
                "tap onCarPaintChangeLeft", "tap carUnlockClicked", "tap popupYesClicked", "tap upgradeSpeed", "tap popup2YesClicked",
                "tap OnCarSelectionBackClick", "tap OnSettingsClick", "tap OnSettingsMusicClick", "tap OnSettingsBackClick");
            host = Relaunch();
            Assert.Equal("5500", host.Label("cashAmount"));
            // The music toggle survives Relaunch as a menu AudioSource volume of 0.
            Assert.Equal(0f, Game.Menu.GetComponent<AudioSource>().volume);
            host.Play("tap OnRaceClick");
            Assert.Contains("sprite selectedCar 02/01", host.Screen());
            // The speed label still shows the second tier's price, and the bought car and paint
            // are unlocked.
            Assert.Equal("2000", host.Label("powerUpLabel1"));
            Assert.DoesNotContain("button nextBt disabled", host.Screen());
            host.Play("tap onCarPaintChangeLeft");
            Assert.Null(host.Label("carLockLabel"));
        }

        [Fact]
        public void Mend_the_selected_and_upgraded_car_drives_with_its_own_stats()
        {
            // Car 3 is seeded as unlocked and selected. After one speed tier its MaxSpeed is 0.6,
            // and its steer of 3.5 and brake of 0.005 differ from car 1's values in Job15.
            var host = Launch("CarLocked s 0,0,0,9000,12000,15000,20000", "SelectedCar s 03");
            host.Play("tap OnRaceClick", "tap upgradeSpeed", "tap popup2YesClicked", "tap OnCarSelectionNextClick", "tap GameMode4",
                "tap OnDifficultyNormalClick", "tap OnLevelSelectionNextClick", "wait 3.7", "axis Vertical 1", "wait 8");
            Assert.Equal(0.6f, Car.MaxSpeed, 4);
            Assert.Equal(3.5f, Car.MaxSteer);
            Assert.Equal(0.005f, Car.brakeValue);
            Assert.Equal(0.6f, Car.velo, 4);
        }

        [Fact]
        public void Mend_racing_again_after_an_online_race_reopens_the_name_flow_without_an_exception()
        {
            var host = Launch().Online();
            // At 15 s the host is racing the offline rival.
            host.Play("wait 15");
            Assert.True(GameManager.instance.isFakeMultiPlayerGame);
            host.Play("tap OnGameOverScreenRaceClick", "wait 0.1");
            // Within 0.1 s of racing again, ReplayOnline reads 0. The default of -1 would show
            // that it was never written.
            Assert.Equal(0f, PlayerPrefs.GetFloat("ReplayOnline", -1));
            host.Play("wait 2");
            Assert.Equal("Race", host.Line("scene"));
            // Within 2 s the Race scene is loaded in a room, the stored Username is still Alice,
            // and no exception has been logged.
            Assert.True(PhotonNetwork.inRoom);
            Assert.Equal("Alice", PlayerPrefs.GetString("Username"));
            Assert.DoesNotContain("Exception", Log.ToString());
        }

        [Fact]
        public void Mend_mode_2_swaps_each_oncoming_pair_as_the_active_car_falls_behind()
        {
            var host = Race(2);
            var op = InGameNotifier.ins.AICars2WayOp;
            host.Play("axis Vertical 1");
            // The first oncoming car must go inactive within 20 s. At that point it is behind the
            // player, its partner is active, and the log holds "Car 1 active".
            Assert.True(host.Until(() => !op[0].gameObject.activeSelf, 20));
            Assert.True(op[1].gameObject.activeSelf);
            Assert.True(op[0].transform.position.z < Car.transform.position.z);
            Assert.Contains("Car 1 active", Log.ToString());
        }

        // The player first looks at the online mode and goes back.
        [Fact]
        public void Mend_level_2_bought_in_the_menu_races_in_environment_02_offline()
        {
            var host = Launch();
            // Real time passes here before the game's next wait.
            Thread.Sleep(300);
            host.Play("wait 0.1");
            InternetChecker.isInternetOn = true;
            // Visiting the online name screen and backing out must not leave multiplayer mode on.
            host.Play("tap OnRaceClick", "tap OnCarSelectionNextClick", "tap GameModeMultiplayer", "tap OnEneterNameBack", "tap GameMode1",
                "tap OnDifficultyNormalClick", "tap OnLevelSelectionNextClick2", "tap onLevelPopupYes");
            // Buying level 2 leaves 0 coins and "no" stored under level2. The second NextClick2
            // tap then races in environment 02.
            Assert.Equal(0, PlayerPrefs.GetInt("coins1"));
            Assert.Equal("no", PlayerPrefs.GetString("level2"));
            host.Play("tap OnLevelSelectionNextClick2", "wait 0.1");
            Assert.Equal("02", host.Line("environment"));
            Assert.False(GameManager.instance.isMultiPlayerMode);
        }

        [Fact]
        public void Mend_resuming_from_pause_keeps_the_difficultys_speed()
        {
            var host = Launch("DifficultyHard s no");
            host.Play("tap OnRaceClick", "tap OnCarSelectionNextClick", "tap GameMode1", "tap OnDifficultyHardClick",
                "tap OnLevelSelectionNextClick", "wait 3.7", "tap OnPauseClick", "tap OnPauseScreenRaceClick");
            // Hard difficulty runs at timeScale 1.2, and resuming from pause must keep that value,
            // not reset it to 1.
            Assert.Equal(1.2f, Time.timeScale);
        }

        [Fact]
        public void Mend_back_in_the_menu_after_a_race_a_video_is_counted_once()
        {
            var host = Race(1);
            host.Play("tap OnPauseClick", "tap OnPauseScreenQuitClick", "tap PopupYesClick", "wait 3");
            int closed = PlayerPrefs.GetInt("AdsClosed");
            host.Play("tap showRewardVideo");
            // After quitting a race and waiting 3 s in the menu, one rewarded video adds exactly
            // one to AdsClosed.
            Assert.Equal(closed + 1, PlayerPrefs.GetInt("AdsClosed"));
        }

        // Only the master client (Alice when she made the room) spawns traffic on the new road.
        [Theory]
        [InlineData(false, true)]
        [InlineData(true, false)]
        public void Mend_online_the_road_moves_ahead_and_the_master_spawns_traffic_on_it(bool bobFirst, bool spawns)
        {
            var host = Launch();
            var bob = bobFirst ? PhotonServer.JoinAsPlayer("Bob") : null;
            host.Online();
            bob = bob ?? PhotonServer.JoinAsPlayer("Bob");
            bob.InstantiateCar("Car02", new Vector3(1, 0, 0), Quaternion.identity);
            // After 20 s of driving, environment 04 must be in use with one of environments[3]'s
            // children at z 300 or beyond, and the log must hold "Environment rest to 300".
            host.Play("wait 17.5", "axis Vertical 1", "wait 20");
            var road = PlayerCarsManager.ins.environments[3].transform;
            Assert.Equal("04", host.Line("environment"));
            Assert.Contains(road.Cast<Transform>(), s => s.position.z >= 300);
            Assert.Contains("Environment rest to 300", Log.ToString());
            var spawned = UnityEngine.Object.FindObjectsOfType<PhotonView>().Where(v => v.name.StartsWith("AICar0") && v.ownerId != 0);
            // Only when the host made the room are AICar0 views with ownerId other than 0 found
            // between z 308 and 340.
            Assert.Equal(spawns, spawned.Any(v => v.transform.position.z > 308 && v.transform.position.z < 340));
        }
    }
}
