// Jobs 15-25: the single-player race, driven with the host's axes and taps.
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;
using static Tests.Game;

namespace Tests
{
    /// <summary>
    /// Single-player race tests. Most start with Race(mode). Job15 and Job21 use Launch() and the
    /// menu taps instead, and each test drives the car through axis values and waits.
    /// </summary>
    public class Race
    {
        [Fact]
        public void Job15_The_countdown_holds_the_car_then_the_race_starts_with_its_stats()
        {
            var host = Launch();
            // This is the menu path to mode 1 at normal difficulty, with the gas already held. At
            // 2 s the countdown shows "2" and the car is held at velo 0 with MaxSteer 0.
            host.Play("tap OnRaceClick", "tap OnCarSelectionNextClick", "tap GameMode1", "tap OnDifficultyNormalClick",
                "tap OnLevelSelectionNextClick", "axis Vertical 1", "wait 2");
            Assert.Equal("2", host.Label("count2"));
            Assert.Equal(0f, Car.velo);
            Assert.Equal(0f, Car.MaxSteer);
            // At 3.8 s the car's stats are in place: MaxSpeed 0.45, MaxSteer 4 and brakeValue
            // 0.004. Its velo is already above 0.18 because the gas was held through the
            // countdown.
            host.Play("wait 1.8");
            Assert.Equal(0.45f, Car.MaxSpeed);
            Assert.Equal(4f, Car.MaxSteer);
            Assert.Equal(0.004f, Car.brakeValue);
            Assert.True(Car.velo > 0.18f);
            Assert.Equal(1f, Time.timeScale);
            var screen = host.Screen();
            Assert.Contains("panel healthPanel", screen);
            // Mode 1 shows no timer panel and eight AICar traffic lines.
            Assert.DoesNotContain("panel timer", screen);
            Assert.Equal(8, screen.Count(l => l.StartsWith("traffic AICar")));
        }

        [Fact]
        public void Job16_Gas_steering_and_brake_move_the_car_and_its_HUD()
        {
            var host = Race(4);
            host.Play("axis Vertical 1", "wait 2");
            // The speed label is velo times 209, cast to int. For example, velo 0.45 gives 94.05,
            // which shows as "94".
            Assert.Equal(((int)(Car.velo * 209)).ToString(), host.Label("speed"));
            // The road's end pivot stays 190 ahead of the car, compared to 0 decimal places.
            Assert.Equal(Car.transform.position.z + 190, PlayerCarsManager.ins.envEndPivot.position.z, 0);
            Assert.Contains(" gui: Speed: ", host.Line("car Car01(Clone)"));
            // The Horizontal1 axis moves the car to x 1 within 0.25 s. The Horizontal axis at -1
            // then brings it back to between -0.2 and 0.3.
            host.Play("axis Horizontal1 1", "wait 0.25");
            Assert.Equal(1f, Car.transform.position.x, 2);
            host.Play("axis Horizontal1 0", "axis Horizontal -1", "wait 0.25");
            Assert.InRange(Car.transform.position.x, -0.2f, 0.3f);
            host.Play("axis Horizontal 0", "axis Vertical -1", "wait 0.1");
            Assert.Contains(" brakelight", host.Line("car Car01(Clone)"));
            // The car is set upside down by a 180 degree turn about z. Within 3.5 s its up vector
            // must point upward again.
            Car.transform.rotation = Quaternion.Euler(0, 0, 180);
            host.Play("wait 3.5");
            Assert.True(Car.transform.up.y > 0);
        }

        [Fact]
        public void Job17_Mode_2_runs_same_way_and_oncoming_traffic_with_spinning_wheels()
        {
            var host = Race(2);
            var screen = host.Screen();
            // Mode 2 has four same-way cars and four oncoming cars. The trailing space in "AICar1
            // " keeps the check from matching names that merely begin with AICar1.
            Assert.Equal(4, screen.Count(l => l.StartsWith("traffic AICar2Way")));
            Assert.Equal(4, screen.Count(l => l.StartsWith("oncoming AICar2WayOp")));
            Assert.DoesNotContain(screen, l => l.StartsWith("traffic AICar1 "));
            var sameWay = InGameNotifier.ins.AICars2Way[0].transform;
            var oncoming = InGameNotifier.ins.AICars2WayOp[3].transform;
            // Over 0.5 s the same-way car's z rises, the oncoming car's z falls, and the first
            // child of the same-way car turns.
            float z1 = sameWay.position.z, z2 = oncoming.position.z;
            Vector3 wheel = sameWay.GetChild(0).up;
            host.Play("wait 0.5");
            Assert.True(sameWay.position.z > z1);
            Assert.True(oncoming.position.z < z2);
            Assert.NotEqual(wheel, sameWay.GetChild(0).up);
        }

        [Fact]
        public void Job18_A_car_hit_costs_20_health_with_a_spark_and_pins_the_speed_for_a_second()
        {
            var host = Race(1);
            host.Play("axis Vertical 1");
            // The gas is held until the first loss of health. The hit sound's play count is read
            // at that moment, from the second AudioSource.
            Assert.True(host.Until(() => Car.health < 100, 20));
            int hits = Car.GetComponents<AudioSource>()[1].playCount;
            host.Play("wait 0.1");
            Assert.Equal(80f, Car.health);
            Assert.True(Car.centerFrontSpark.activeSelf);
            // Within 0.1 s of the hit, velo sits within 0.0021 of MinSpeed. After 1.2 s in all,
            // the spark is off and the speed is rising again.
            Assert.InRange(Car.velo, Car.MinSpeed, Car.MinSpeed + 0.0021f);
            Assert.Equal(1, hits);
            host.Play("wait 1.1");
            Assert.False(Car.centerFrontSpark.activeSelf);
            Assert.True(Car.velo > Car.MinSpeed);
            Assert.Equal("80", host.Label("health"));
        }

        [Fact]
        public void Job18_The_side_barrier_and_the_cones_slow_the_car()
        {
            var host = Race(4);
            // Full right steer drives into the side barrier. Within 2 s the car must be below velo
            // 0.1, held between x 3.5 and 3.6.
            host.Play("axis Vertical 1", "axis Horizontal 1");
            Assert.True(host.Until(() => Car.velo < 0.1f, 2));
            Assert.InRange(Car.transform.position.x, 3.5f, 3.6f);
            // The car must recover to above 0.3 by z 200. After the gas is released, it must be at
            // exactly MinSpeed once past z 241.
            Assert.True(host.Until(() => Car.transform.position.z > 200, 30));
            Assert.True(Car.velo > 0.3f);
            host.Play("axis Vertical 0");
            Assert.True(host.Until(() => Car.transform.position.z > 241, 10));
            Assert.Equal(Car.MinSpeed, Car.velo);
        }

        [Fact]
        public void Job18_An_oncoming_car_destroys_at_once_and_the_game_over_quits_to_the_menu()
        {
            var host = Race(2);
            // Half a second of left steer puts the car into the oncoming lanes. The car must be
            // destroyed while its health is still above 0, so the crash is not counted through
            // health.
            host.Play("axis Horizontal -1", "wait 0.5", "axis Horizontal 0", "axis Vertical 1");
            Assert.True(host.Until(() => Car.isDestroyed, 20));
            Assert.True(Car.health > 0);
            host.Play("wait 0.1");
            Assert.Contains("panel GameOverScreen", host.Screen());
            host.Play("tap OnGameOverScreenQuitClick", "wait 0.1");
            Assert.Equal("MainMenu", host.Line("scene"));
            // Quitting from the game over screen must restore timeScale to 1.
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void Job19_Overtakes_and_time_at_top_speed_are_counted_and_summed()
        {
            var host = Race(2);
            // A short right steer comes first, then 8 s at full gas. The top speed label must read
            // as two digits, a point, one digit and "s".
            host.Play("axis Horizontal 1", "wait 0.15", "axis Horizontal 0", "axis Vertical 1", "wait 8");
            Assert.Matches(@"^\d\d\.\ds$", host.Label("topSpeedLabel"));
            Assert.True(host.Until(() => InGameNotifier.ins.isGameEnd, 60));
            host.Play("wait 0.1");
            int overtakes = int.Parse(host.Label("overtake"));
            Assert.True(overtakes > 0);
            // Each overtake pays 20. For example, 3 overtakes must show "60".
            Assert.Equal((20 * overtakes).ToString(), host.Label("overtakeMoney"));
            float top = float.Parse(host.Label("totalSpeed").Split(' ')[0]);
            Assert.True(top > 1);
            // The first word of the totalSpeed label is the time at top speed, and it pays 10 per
            // unit to one decimal place. For example, 12.3 pays 123.
            Assert.Equal(top * 10, float.Parse(host.Label("totalSpeedMoney")), 1);
        }

        [Fact]
        public void Job20_Time_attack_counts_down_60_seconds_then_ends_the_race()
        {
            var host = Race(3);
            host.Play("wait 10");
            // Ten seconds in, the time attack timer reads between 49.7 and 49.9.
            Assert.InRange(float.Parse(host.Label("timerLabel").TrimEnd('s')), 49.7f, 49.9f);
            host.Play("wait 49.5");
            Assert.DoesNotContain("panel GameOverScreen", host.Screen());
            // The game over screen is absent at 59.5 s and present at 60.1 s, with the label
            // stopped at "0.0s".
            host.Play("wait 0.6");
            Assert.Contains("panel GameOverScreen", host.Screen());
            Assert.Equal("0.0s", InGameNotifier.ins.timerLabel.text);
        }

        [Fact]
        public void Job21_Game_over_pays_the_race_keeps_the_high_score_reports_it_and_offers_a_rerun()
        {
            var host = Launch();
            // The leaderboard button is tapped once in the menu and once in the race before the
            // run.
            host.Play("tap onLeaderBoard");
            host = Race(1);
            host.Play("tap onLeaderBoard", "axis Vertical 1");
            Assert.True(host.Until(() => InGameNotifier.ins.isGameEnd, 60));
            host.Play("wait 0.1");
            int total = int.Parse(host.Label("totalMoney"));
            // The total is the sum of the distance, overtake and top speed payouts.
            Assert.Equal(total, new[] { "GameOverDistanceMoney", "overtakeMoney", "totalSpeedMoney" }.Sum(l => int.Parse(host.Label(l))));
            // The coins start at 5000 and gain the total. The total becomes the saved Highscore
            // and is posted to the mode 1 board.
            Assert.Equal(5000 + total, PlayerPrefs.GetInt("coins1"));
            Assert.Equal(total, PlayerPrefs.GetInt("Highscore"));
            Assert.Equal(total.ToString(), host.Label("totalHighscore"));
            Assert.Contains((long)total, PlayGamesPlatform.Instance.Scores["LEADERBOARD_ID_1"]);
            // A rerun must reload the Race scene within 4 s, with health back at 100 and no game
            // over panel.
            host.Play("tap OnGameOverScreenRaceClick", "wait 4");
            Assert.Equal("Race", host.Line("scene"));
            Assert.Equal(100f, Car.health);
            Assert.DoesNotContain("panel GameOverScreen", host.Screen());
        }

        [Fact]
        public void Job22_Pause_freezes_toggles_sound_and_a_changed_control_reloads_the_race()
        {
            var host = Race(1);
            host.Play("tap OnPauseClick");
            // The z recorded after pausing must not change during the following wait of 1 s.
            float z = Car.transform.position.z;
            // One pass over the pause toggles is made. Sound sets AudioListener.volume to 0, music
            // stores "OFF", and Control01 stores "isAnalog".
            host.Play("wait 1", "tap OnPauseSoundClick", "tap OnPauseMusicClick", "tap OnPauseControl01Click");
            Assert.Contains("panel PauseScreen", host.Screen());
            Assert.Equal(z, Car.transform.position.z);
            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal("OFF", PlayerPrefs.GetString("Music"));
            Assert.Equal("isAnalog", PlayerPrefs.GetString("Controller"));
            var before = InGameNotifier.ins;
            // Resuming after a control change loads a new InGameNotifier with Steeringmode 2. In
            // that mode, 0.3 s on Horizontal1 moves the car past x 1.5.
            host.Play("tap OnPauseScreenRaceClick", "wait 4");
            Assert.NotSame(before, InGameNotifier.ins);
            Assert.Equal(2, Shared.Instance.Steeringmode);
            Assert.Equal(1f, Time.timeScale);
            host.Play("axis Horizontal1 1", "wait 0.3");
            Assert.True(Car.transform.position.x > 1.5f);
        }

        [Fact]
        public void Job22_Quitting_from_pause_asks_first()
        {
            var host = Race(1);
            host.Play("tap OnPauseClick", "tap OnPauseScreenQuitClick");
            Assert.Contains("panel popup", host.Screen());
            // While the quit popup is open, the pause button reports itself disabled. No returns
            // to the pause screen, and Yes quits with timeScale 1.
            Assert.Contains("pause is disabled", host.Play("tap OnPauseClick"));
            host.Play("tap PopupNoClick");
            Assert.Contains("panel PauseScreen", host.Screen());
            host.Play("tap OnPauseScreenQuitClick", "tap PopupYesClick", "wait 0.1");
            Assert.Equal("MainMenu", host.Line("scene"));
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void Job23_The_camera_button_cycles_the_cameras()
        {
            var host = Race(1);
            // The camera button cycles Follow, Top, Car and back to Follow. isCarCam is true only
            // while CarCamera is showing.
            Assert.Equal("FollowCamera", host.Line("camera"));
            host.Play("tap OnChangeCameraClick");
            Assert.Equal("TopCamera", host.Line("camera"));
            host.Play("tap OnChangeCameraClick");
            Assert.Equal("CarCamera", host.Line("camera"));
            Assert.True(Shared.Instance.isCarCam);
            host.Play("tap OnChangeCameraClick");
            Assert.Equal("FollowCamera", host.Line("camera"));
            Assert.False(Shared.Instance.isCarCam);
        }

        [Fact]
        public void Job24_Share_posts_the_total()
        {
            var host = Race(1);
            host.Play("axis Vertical 1");
            Assert.True(host.Until(() => InGameNotifier.ins.isGameEnd, 60));
            host.Play("wait 0.1");
            // The share text must carry the same total shown on the game over screen.
            Assert.Contains("I just scored " + host.Label("totalMoney") + " points", host.Play("tap FBShares"));
        }

        [Fact]
        public void Job25_The_race_leaderboard_is_the_modes_board()
        {
            var host = Race(2);
            // Mode 2 opens LEADERBOARD_ID_2, matching Job21's mode 1 posting to LEADERBOARD_ID_1.
            Assert.Contains("Play Games: leaderboard LEADERBOARD_ID_2", host.Play("tap onLeaderBoard"));
        }
    }
}
