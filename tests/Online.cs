// Jobs 26-30: online races against the other phones that the Photon stand-in plays.
using System.Linq;
using UnityEngine;
using Xunit;
using static Tests.Game;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace Tests
{
    /// <summary>
    /// Online race tests. Each test starts from Launch(), and most call Online() to put the host,
    /// who plays as Alice, into matchmaking. Other players then join through PhotonServer, and time
    /// advances only through host.Play waits.
    /// </summary>
    public class Online
    {
        /// <summary>
        /// The cases differ only in who reaches the room first. If the host goes first, its car
        /// starts at x -1 and 25 AICar0 views with ownerId 0 are found. If Bob goes first, the host
        /// starts at x 1 and finds none.
        /// </summary>
        [Theory]
        [InlineData(false, -1f, 25)]
        [InlineData(true, 1f, 0)]
        public void Job26_Matchmaking_fills_a_room_closes_it_after_10s_and_starts_everyone(bool bobFirst, float laneX, int traffic)
        {
            var host = Launch();
            RemotePlayer bob = bobFirst ? PhotonServer.JoinAsPlayer("Bob") : null;
            host.Online();
            bob = bob ?? PhotonServer.JoinAsPlayer("Bob");
            Assert.Equal(4, PhotonNetwork.room.MaxPlayers);
            Assert.StartsWith("Waiting for players. Racing in:", host.Label("WaitingForOthers"));
            // The waits add up from Online(). The room is still open at 7 s and closed by 9 s. No
            // RPC has gone out at 9 s, the single StartGameOverNetwork RPC has gone out by 14 s,
            // and the race is running by 18 s.
            host.Play("wait 7");
            Assert.True(PhotonNetwork.room.open);
            host.Play("wait 2");
            Assert.False(PhotonNetwork.room.open);
            // An empty Rpcs list right after closing shows that closing the room does not itself
            // send the start call.
            Assert.Empty(PhotonServer.Rpcs);
            host.Play("wait 5");
            Assert.Equal("StartGameOverNetwork", PhotonServer.Rpcs.Single().Method);
            host.Play("wait 4");
            Assert.True(PlayerCarsManager.ins.isRaceStarted);
            Assert.Equal(laneX, Car.transform.position.x);
            // Traffic is counted by name prefix and by ownerId 0, so remote cars and differently
            // named views are left out.
            Assert.Equal(traffic, Object.FindObjectsOfType<PhotonView>().Count(v => v.name.StartsWith("AICar0") && v.ownerId == 0));
        }

        [Fact]
        public void Job27_Alone_after_the_room_closes_the_offline_rival_races_to_the_finish()
        {
            // No one joins here, so after 11 s the host must be offline and in a fake multiplayer
            // race against AiCarMultiPLayer, which appears within 3 more seconds.
            var host = Launch().Online();
            host.Play("wait 11");
            Assert.False(PhotonNetwork.connected);
            Assert.True(host.Until(() => GameManager.instance.AiCarMultiPLayer != null, 3));
            Assert.True(GameManager.instance.isFakeMultiPlayerGame);
            var rival = GameManager.instance.AiCarMultiPLayer.transform;
            // At the start the rival is at x 1.00, z 7.0, in position 1, with a name of guest plus
            // digits.
            Assert.Matches(@"x=1\.00 z=7\.0 .*position=1 name=guest\d+", host.Line("car " + rival.name));
            host.Play("axis Vertical 1");
            // Both cars must pass z 885 within 120 s before the result screen is read.
            Assert.True(host.Until(() => Car.transform.position.z > 885 && rival.position.z > 885, 120));
            host.Play("wait 0.1");
            string rivalName = GameManager.instance.Multiplayer_Ai_Name;
            // The winner is not forced, so the checks branch on the result. The winner is listed
            // as Player_1 and the host ends with 5500 coins on a win or 5200 on a loss.
            bool won = host.Label("Player_1_Name") == "Alice";
            Assert.Equal(won ? rivalName : "Alice", host.Label("Player_2_Name"));
            Assert.Equal(won ? "Alice" : rivalName, host.Label("Player_1_Name"));
            Assert.Equal(won ? 5500 : 5200, PlayerPrefs.GetInt("coins1"));
            Assert.Contains("panel MultiplayerGameOverScreen", host.Screen());
        }

        [Fact]
        public void Job28_An_online_race_ranks_and_syncs_the_cars_and_fills_the_scoreboard()
        {
            var host = Launch().Online();
            var bob = PhotonServer.JoinAsPlayer("Bob");
            var bobCar = bob.InstantiateCar("Car02", new Vector3(1, 0, 0), Quaternion.identity);
            host.Play("wait 17.5", "axis Vertical 1");
            Assert.True(PlayerCarsManager.ins.isRaceStarted);
            // There are six updates 0.5 s apart. Each one recomputes ahead from the host car's
            // current z, so Bob stays 150 ahead while the host accelerates.
            for (int i = 0; i < 6; i++)
            {
                Vector3 ahead = new Vector3(1, 0, Car.transform.position.z + 150);
                bob.SendStream(bobCar, 0f, 0f, ahead, Quaternion.identity, ahead, 0f, 1);
                host.Play("wait 0.5");
            }
            Assert.Contains("position=1", host.Line("car Car02(Clone)"));
            Assert.Contains("position=2", host.Line("car Car01(Clone)"));
            // These are the last values the host streamed for its own car: seven entries, the
            // second equal to 1f and the third a Vector3 with z above 0.
            object[] sent = PhotonServer.LastSent(Car.GetComponent<PhotonView>());
            Assert.Equal(7, sent.Length);
            Assert.Equal(1f, (float)sent[1]);
            Assert.True(((Vector3)sent[2]).z > 0);
            // Bob's finish time is put into the room properties under his name. The scoreboard
            // then shows him in slot 1 as "44.5 Sec", while the unfinished host fills slot 2 with
            // the waiting text.
            bob.SetRoomProperties(new Hashtable { { "Bob", 44.5 } });
            host.Play("wait 0.1");
            var board = InGameNotifier.ins.MP_ScoreBoard.transform;
            Assert.Equal("Bob", board.FindChild("Player_1_Name").GetComponent<UILabel>().text);
            Assert.Equal("44.5 Sec", board.FindChild("Player_1_Time").GetComponent<UILabel>().text);
            Assert.Equal("Wait for this player to finish", board.FindChild("Player_2_Name").GetComponent<UILabel>().text);
        }

        // A remote car, here one that arrives after the start, leaves the road pivots to the local car.
        [Fact]
        public void Job28_The_road_pivots_follow_the_local_car_only()
        {
            var host = Launch().Online();
            var bob = PhotonServer.JoinAsPlayer("Bob");
            host.Play("wait 17.5", "axis Vertical 1");
            // Bob's car arrives after the start, 50 ahead of the line. A second later the start
            // pivot must still sit 5 behind the host's car, to one decimal place.
            bob.InstantiateCar("Car02", new Vector3(1, 0, 50), Quaternion.identity);
            host.Play("wait 1");
            Assert.Equal(Car.transform.position.z - 5, PlayerCarsManager.ins.envStartPivot.position.z, 1);
        }

        // A refused connect, or a connection lost before the start RPC (no start within 30 s).
        [Theory]
        [InlineData(true, 0f)]
        [InlineData(false, 17f)]
        public void Job29_A_failed_connection_falls_back_to_the_offline_rival(bool refuse, float wait)
        {
            // When refuse is true, the next connect fails, so Online() goes straight to the
            // offline rival. When refuse is false, Bob joins, and the host drops its connection 10
            // s in, before the 14 s start RPC seen in Job26.
            var host = Launch();
            if (refuse)
            {
                PhotonServer.RefuseNextConnect();
            }
            host.Online();
            if (!refuse)
            {
                PhotonServer.JoinAsPlayer("Bob");
                host.Play("wait 10");
                PhotonNetwork.Disconnect();
                // By 27 s after Online() the race must still not have started. Another 1.5 s later
                // the Race scene must be loaded in fake multiplayer mode.
                host.Play("wait " + wait);
                Assert.False(PlayerCarsManager.ins.isRaceStarted, "a start RPC sent while disconnected started the race");
                host.Play("wait 1.5");
            }
            Assert.Equal("Race", host.Line("scene"));
            Assert.True(GameManager.instance.isFakeMultiPlayerGame);
            // The offline rival must exist 3 s later in both cases.
            host.Play("wait 3");
            Assert.NotNull(GameManager.instance.AiCarMultiPLayer);
        }

        [Fact]
        public void Job29_Leaving_an_online_race_disconnects()
        {
            var host = Launch().Online();
            Assert.True(PhotonNetwork.inRoom);
            // Quitting needs the popup's Yes. After 0.1 s the connection is gone, multiplayer mode
            // is off and the main menu is loaded.
            host.Play("tap OnPauseScreenQuitClick", "tap PopupYesClick", "wait 0.1");
            Assert.False(PhotonNetwork.connected);
            Assert.False(GameManager.instance.isMultiPlayerMode);
            Assert.Equal("MainMenu", host.Line("scene"));
        }

        [Fact]
        public void Job29_Racing_again_after_an_online_race_reaches_a_new_room_and_race()
        {
            var host = Launch().Online();
            PhotonServer.JoinAsPlayer("Bob");
            host.Play("wait 17.5");
            Assert.True(PlayerCarsManager.ins.isRaceStarted);
            string first = PhotonNetwork.room.Name;
            // Tapping race on the game over screen must land the host, within 2 s, in a room with
            // a different name from the first.
            host.Play("tap OnGameOverScreenRaceClick", "wait 2");
            Assert.True(PhotonNetwork.inRoom);
            Assert.NotEqual(first, PhotonNetwork.room.Name);
            PhotonServer.JoinAsPlayer("Carol");
            host.Play("wait 17.5");
            Assert.True(PlayerCarsManager.ins.isRaceStarted);
            // With Carol in the new room, the second race is a real online race and not the fake
            // one.
            Assert.False(GameManager.instance.isFakeMultiPlayerGame);
        }

        [Fact]
        public void Job30_ConnectPhoton_tells_who_is_online_and_calls_back_with_the_friend_list()
        {
            var host = Launch().Online();
            var bob = PhotonServer.JoinAsPlayer("Bob");
            host.Play("wait 0.1");
            Assert.Contains("isPlayerOnline: True", host.Play("tap isPlayerOnline Bob"));
            Assert.Contains("UpdateFriendsList called back", host.Play("tap UpdateFriendsList Bob Carol", "wait 0.1"));
            bob.Leave();
            host.Play("wait 0.1");
            Assert.Contains("isPlayerOnline: False", host.Play("tap isPlayerOnline Bob"));

            // The second half relaunches and reaches the online mode through the menu taps instead
            // of Online(), with the internet flag set first. The connection must come up within 1
            // s, and JoinOrCreateRoom must then name the room Track.
            host = Launch();
            InternetChecker.isInternetOn = true;
            host.Play("tap OnRaceClick", "tap OnCarSelectionNextClick", "tap GameModeMultiplayer", "tap submitPlayerName");
            Assert.True(host.Until(() => PhotonNetwork.connected, 1));
            host.Play("tap JoinOrCreateRoom Track", "wait 0.1");
            Assert.Equal("Track", PhotonNetwork.room.Name);
        }
    }
}
