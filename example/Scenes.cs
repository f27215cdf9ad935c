// The host's part of Unity: the two scenes and the prefabs, built in code with every object,
// component and reference the game's scripts use. Art is blank: sprites are empty placeholders.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Builds in code every scene object and prefab that Engine and Resources hand out. Register
    /// must run before any scene is loaded or prefab is requested.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Must match the seven entries of stockSpeed, which BuildCar indexes with number - 1.
        /// </summary>
        public const int CarCount = 7;
        /// <summary>
        /// Each car gets this many paint sprites, at paths "0car/0paint".
        /// </summary>
        public const int PaintCount = 4;

        // The rival copies of the cars drive at each car's stock top speed.
        static readonly float[] stockSpeed = { 0.45f, 0.5f, 0.55f, 0.6f, 0.65f, 0.7f, 0.75f };

        // Panels of the menu, the widgets each holds (fields of ButtonsNotifier), "name[n]" for an
        // array of n; a panel "A/B" lies inside panel A. Panels marked * start visible. The coin
        // label cashAmount lies on the backdrop of every screen; l1..l4, which only a paid store
        // refreshes, sit on its popup.
        static readonly string[][] menuLayout =
        {
            new[] { "Background*", "bg", "cashAmount" },
            new[] { "MainMenu*", "Facebook", "Rating", "NoAds", "Restore", "MoreButtons", "adsButton", "AdsBt", "unlockBt", "multiplierBt", "unlockAll" },
            new[] { "Settings", "sound", "replay", "music", "control01", "control02" },
            new[] { "CarSelection", "selectedCar", "nextBt", "powerUpLabel1", "powerUpLabel2", "powerUpLabel3", "powerUp1Bt", "powerUp2Bt", "powerUp3Bt", "speedBar[3]", "handlingBar[3]", "brakingBar[3]" },
            new[] { "CarSelection/carLock", "carLockLabel" },
            new[] { "GameMode", "cashAmtMode", "errorConnectionMsg" },
            new[] { "DifficultySelection", "cashAmtDifficulty", "DifficultyHardLocked", "DifficultyInsaneLocked" },
            new[] { "LevelSelection", "cashAmtLevel", "level2Locked", "level3Locked" },
            new[] { "BuyCashSelection", "cashAmtShop" },
            new[] { "RewardsScreen", "RewardTimeLeft", "DayRewards[5]" },
            new[] { "enterNamePanel", "inputName" },
            new[] { "popupInapp", "inAppYes", "inAppNo", "l1", "l2", "l3", "l4" },
            new[] { "ratePopup" }, new[] { "Noadsavail" }, new[] { "restoredpopup" }, new[] { "loadingPanel" },
            new[] { "popupLevel" }, new[] { "popupDifficulty" }, new[] { "popuprewardedad" }, new[] { "popup" }, new[] { "popup2" },
        };

        /// <summary>
        /// Same format as menuLayout, for InGameNotifier's fields. "GameUI/healthPanel" is starred
        /// yet lies inside GameUI, which starts at alpha 0, so Visible reports it hidden until
        /// GameUI is shown.
        /// </summary>
        static readonly string[][] raceLayout =
        {
            new[] { "GameUI", "distance", "speed", "topSpeedLabel", "overtakeLabel", "count3", "count2", "count1", "go", "sp", "brake", "pause", "cameraButton", "labelTween", "labelTween2", "tweenPos1", "tweenPos2", "disablecontrol1", "disablecontrol2", "Ctrls[2]" },
            new[] { "GameUI/healthPanel*", "health" },
            new[] { "GameUI/timer", "timerLabel" },
            new[] { "GameUI/scorePanel*", "score" },
            new[] { "PauseScreen", "sound", "music", "control01", "control02" },
            new[] { "BlockControl" },
            new[] { "GameOverScreen", "GameOverDistance", "GameOverDistanceMoney", "totalSpeed", "totalSpeedMoney", "overtake", "overtakeMoney", "totalMoney", "totalHighscore", "TotalLabel", "replaybut" },
            new[] { "MultiplayerGameOverScreen" },
            new[] { "MultiplayerGameOverScreen/MP_RaceOver", "replaybut2" },
            new[] { "MultiplayerGameOverScreen/MP_ScoreBoard" },
            new[] { "popupAds" }, new[] { "popupWaitingOpp", "WaitingForOthers" }, new[] { "popup" },
        };

        public static void Register()
        {
            // Index 0, the menu, is the one the Host loads first. The builders run when Engine
            // loads the scene, not here.
            Engine.AddScene(0, "MainMenu", BuildMenu);
            Engine.AddScene(1, "Race", BuildRace);
            for (int car = 1; car <= CarCount; car++)
            {
                // The for variable is one variable shared by every pass, so without this copy each
                // lambda would see its final value, 8, instead of its own car number.
                int n = car;
                Resources.AddPrefab("Car0" + n, () => BuildCar(n, false));
                Resources.AddPrefab("Car0" + n + "_Ai", () => BuildCar(n, true));
                for (int paint = 1; paint <= PaintCount; paint++)
                {
                    // Car 2, paint 3 gives "02/03". Seven cars with four paints each make 28
                    // sprites.
                    string path = "0" + n + "/0" + paint;
                    Resources.Add(path, new Sprite { name = path });
                }
            }
            // Seven online traffic prefabs, "TrafficCar/AICar00" to "TrafficCar/AICar06".
            for (int i = 0; i <= 6; i++)
            {
                int n = i;
                Resources.AddPrefab("TrafficCar/AICar0" + n, () => BuildTrafficPrefab(n));
            }
        }

        /// <summary>
        /// SetParent with worldPositionStays false, and then localPosition, place the child
        /// relative to its parent rather than in world space.
        /// </summary>
        static GameObject Child(string name, Transform parent, Vector3 localPosition)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = localPosition;
            return go;
        }

        static T Add<T>(GameObject go) where T : Component
        {
            return go.AddComponent<T>();
        }

        /// <summary>
        /// Sets size through the Collider base type, so the same helper serves BoxCollider and
        /// MeshCollider.
        /// </summary>
        static Collider Box<T>(GameObject go, Vector3 size) where T : Collider
        {
            T box = go.AddComponent<T>();
            box.size = size;
            return box;
        }

        // Makes every panel and widget of a layout and sets the script's fields to them.
        static void Lay(MonoBehaviour script, string[][] layout, Transform root)
        {
            // Panels are found by their full path as rows go, so a parent row must come before its
            // children.
            Type type = script.GetType();
            Dictionary<string, UIPanel> panels = new Dictionary<string, UIPanel>();
            foreach (string[] row in layout)
            {
                // The star marks a panel that starts visible, and it is stripped from the name.
                // "CarSelection/carLock" gives the name "carLock", placed under the CarSelection
                // panel.
                string path = row[0].TrimEnd('*');
                int slash = path.LastIndexOf('/');
                string name = path.Substring(slash + 1);
                Transform parent = slash < 0 ? root : panels[path.Substring(0, slash)].transform;
                UIPanel panel = Add<UIPanel>(Child(name, parent, Vector3.zero));
                panel.alpha = row[0].EndsWith("*") ? 1f : 0f;
                panels[path] = panel;
                // A panel field is optional: "Background" can exist with no field of that name.
                // Widget fields, in contrast, must exist.
                FieldInfo panelField = type.GetField(name);
                if (panelField != null)
                {
                    panelField.SetValue(script, panel);
                }
                for (int i = 1; i < row.Length; i++)
                {
                    // i is the widget's slot in its row, and Make turns it into the y offset.
                    Widget(script, row[i], panel.transform, i);
                }
            }
        }

        static void Widget(MonoBehaviour script, string spec, Transform parent, int index)
        {
            int bracket = spec.IndexOf('[');
            string name = bracket < 0 ? spec : spec.Substring(0, bracket);
            // The field's declared type decides what gets built, whether a GameObject, a component
            // or an array of either.
            FieldInfo field = script.GetType().GetField(name);
            if (bracket < 0)
            {
                field.SetValue(script, Make(field.FieldType, name, parent, index));
                return;
            }
            // The count lies between the brackets: for "speedBar[3]", bracket is 8 and length is
            // 11, so Substring(9, 1) gives "3".
            int count = int.Parse(spec.Substring(bracket + 1, spec.Length - bracket - 2));
            Type element = field.FieldType.GetElementType();
            Array items = Array.CreateInstance(element, count);
            for (int i = 0; i < count; i++)
            {
                // Items are named "speedBar[0]" and so on, each one slot lower. In CarSelection,
                // speedBar sits in slot 9, so its items get y 810, 900 and 990.
                items.SetValue(Make(element, name + "[" + i + "]", parent, index + i), i);
            }
            field.SetValue(script, items);
        }

        static object Make(Type type, string name, Transform parent, int index)
        {
            // Widgets are stacked 90 units apart by slot, so each one has its own position.
            GameObject go = Child(name, parent, new Vector3(0, index * 90, 0));
            if (type == typeof(GameObject))
            {
                return go;
            }
            Component c = go.AddComponent(type);
            // These sprites start gray, which Show reports as "dim".
            if (c is UI2DSprite && name.StartsWith("DayRewards"))
            {
                ((UI2DSprite)c).color = Color.gray;
            }
            return c;
        }

        static void BuildMenu()
        {
            if (GameManager.instance == null)
            {
                // Made at launch only: ConnectPhoton keeps it across scenes.
                GameObject network = new GameObject("GameManager");
                Add<PhotonView>(network);
                Add<GameManager>(network);
                Add<ConnectPhoton>(network);
                Add<InternetChecker>(network);
            }
            // A Store is added to every scene, not only at launch.
            Add<Store>(new GameObject("DoNotEdit"));
            GameObject root = new GameObject("UI Root");
            GameObject menu = Child("Menu", root.transform, Vector3.zero);
            Add<AudioSource>(menu);
            ButtonsNotifier notifier = Add<ButtonsNotifier>(menu);
            notifier.googleAnalytics = Add<GoogleAnalyticsV4>(menu);
            // The notifier's own fields are set here, while Lay below fills in only the layout
            // fields.
            notifier.CashSound = new AudioClip { name = "Cash" };
            // Seven empty slots, one per car, since the art is blank.
            notifier.cars = new Sprite[CarCount];
            Lay(notifier, menuLayout, root.transform);
        }

        static void BuildRace()
        {
            Add<Store>(new GameObject("DoNotEdit"));
            GameObject root = new GameObject("UI Root");
            GameObject controller = Child("GameController", root.transform, Vector3.zero);
            Add<AudioSource>(controller);
            InGameNotifier notifier = Add<InGameNotifier>(controller);
            notifier.googleAnalytics = Add<GoogleAnalyticsV4>(controller);
            notifier.hornAudio = Add<AudioSource>(Child("Horn", controller.transform, Vector3.zero));
            Lay(notifier, raceLayout, root.transform);
            notifier.count3.text = "3";
            notifier.count2.text = "2";
            notifier.count1.text = "1";
            notifier.go.text = "GO";
            // Set after Lay, because the GameUI panel only exists once Lay has built it.
            notifier.GameUIObject = notifier.GameUI.gameObject;
            // Health starts at "100" so the label shows a value before the race updates it.
            notifier.health.text = "100";
            for (int row = 1; row <= 4; row++)
            {
                // Four scoreboard rows, 60 units apart, with each name at x -100 and its time at x
                // 100.
                Add<UILabel>(Child("Player_" + row + "_Name", notifier.MP_ScoreBoard.transform, new Vector3(-100, -60 * row, 0)));
                Add<UILabel>(Child("Player_" + row + "_Time", notifier.MP_ScoreBoard.transform, new Vector3(100, -60 * row, 0)));
            }
            string[] cameras = { "CarCamera", "FollowCamera", "TopCamera" };
            notifier.Cameras = new GameObject[cameras.Length];
            for (int i = 0; i < cameras.Length; i++)
            {
                notifier.Cameras[i] = new GameObject(cameras[i]);
                // Only index 1, FollowCamera, starts active.
                notifier.Cameras[i].SetActive(i == 1);
            }

            GameObject managerObject = new GameObject("PlayerCarsManager");
            PlayerCarsManager manager = Add<PlayerCarsManager>(managerObject);
            manager.envStartPivot = new GameObject("EnvStartPivot").transform;
            manager.carsSpawnPoint = new GameObject("CarsSpawnPoint").transform;
            manager.envEndPivot = new GameObject("EnvEndPivot").transform;
            // The end pivot lies 190 ahead of the start pivot, which stays at the origin.
            manager.envEndPivot.position = new Vector3(0, 0, 190);
            manager.gameEnd = new GameObject("GameEnd");
            manager.GameUI = notifier.GameUIObject;
            manager.environments = new GameObject[4];
            for (int e = 0; e < 4; e++)
            {
                // The names "01" to "04" are what PlayerCarsManager.Start compares with
                // Shared.Instance.env to pick the shown environment.
                GameObject env = new GameObject("0" + (e + 1));
                for (int s = 0; s < 3; s++)
                {
                    // Three segments at z 0, 100 and 200 with the default segmentLength of 100.
                    // PlayerCarsManager moves them ahead by count × length online.
                    Child("Road" + s, env.transform, new Vector3(0, 0, s * manager.segmentLength));
                }
                manager.environments[e] = env;
            }

            // Side barriers along the whole road, a few cones, and the online finish line.
            Box<BoxCollider>(new GameObject("SideLeft"), new Vector3(1, 2, 100000)).transform.position = new Vector3(-4.5f, 0, 0);
            // Barriers at x ±4.5 enclose the four lane centres at -3, -1, 1 and 3. The 100000
            // length is centred on z 0.
            Box<BoxCollider>(new GameObject("SideRight"), new Vector3(1, 2, 100000)).transform.position = new Vector3(4.5f, 0, 0);
            // Each pair is {x, z}: cones at (3, 240), (-3, 420) and (1, 610), tagged "mulon".
            float[][] cones = { new[] { 3f, 240f }, new[] { -3f, 420f }, new[] { 1f, 610f } };
            foreach (float[] cone in cones)
            {
                GameObject c = new GameObject("Cone");
                c.tag = "mulon";
                c.transform.position = new Vector3(cone[0], 0, cone[1]);
                Box<BoxCollider>(c, new Vector3(0.5f, 1, 0.5f));
            }
            GameObject finish = new GameObject("FinishLine");
            finish.tag = "MultiplayerFinish";
            finish.transform.position = new Vector3(0, 0, 881);
            Box<BoxCollider>(finish, new Vector3(10, 3, 1));
            // The finish line starts inactive and is only reachable through the notifier's field.
            finish.SetActive(false);
            notifier.MultiplayerFinishLine = finish;

            // Traffic, switched off until SetRaceInitials turns it on: one-way cars in the four
            // lanes, mode 2's same-way cars on the right and oncoming pairs on the left.
            notifier.AICars = new TransformCarControllerAI[8];
            for (int i = 0; i < 8; i++)
            {
                // Lanes 1 to 4 repeat twice, at x -3, -1, 1 and 3, with z from 30 to 184 in steps
                // of 22.
                notifier.AICars[i] = Traffic<CarAIControl, TransformCarControllerAI>("AICar" + (i + 1), 1 + i % 4, 30 + 22 * i, false, manager);
            }
            notifier.AICars2Way = new TransformCarControllerAI[4];
            for (int i = 0; i < 4; i++)
            {
                // Lanes 3 and 4 alternate at x 1 and 3, with z 40, 75, 110 and 145.
                notifier.AICars2Way[i] = Traffic<CarAIControl, TransformCarControllerAI>("AICar2Way" + (i + 1), 3 + i % 2, 40 + 35 * i, false, manager);
            }
            notifier.AICars2WayOp = new TransformCarControllerAI2Way[4];
            for (int i = 0; i < 4; i++)
            {
                // Integer i / 2 gives lanes 1, 1, 2 and 2, at x -3, -3, -1 and -1, with z 80, 125,
                // 170 and 215, on the left side facing back.
                notifier.AICars2WayOp[i] = Traffic<CarAIControl2Way, TransformCarControllerAI2Way>("AICar2WayOp" + (i + 1), 1 + i / 2, 80 + 45 * i, true, manager);
            }
        }

        static TCar Traffic<TDriver, TCar>(string name, int lane, float z, bool oncoming, PlayerCarsManager manager)
            where TDriver : MonoBehaviour where TCar : MonoBehaviour
        {
            GameObject car = new GameObject(name);
            // Lane centres follow -5 + 2 × lane, the same rule createMyCar uses.
            car.transform.position = new Vector3(-5 + lane * 2, 0, z);
            if (oncoming)
            {
                car.tag = "CarsOp";
                // Turned 180 degrees and tagged "CarsOp" so it faces the player.
                car.transform.rotation = Quaternion.Euler(0, 180, 0);
            }
            Box<BoxCollider>(car, new Vector3(1, 2, 3));
            TDriver driver = Add<TDriver>(car);
            // Both driver kinds take the same three references. A driver of neither type is left
            // without them.
            CarAIControl oneWay = driver as CarAIControl;
            if (oneWay != null)
            {
                oneWay.EnvStartPivot = manager.envStartPivot;
                oneWay.EnvEndPivot = manager.envEndPivot;
                oneWay.gameEnd = manager.gameEnd;
            }
            CarAIControl2Way twoWay = driver as CarAIControl2Way;
            if (twoWay != null)
            {
                twoWay.EnvStartPivot = manager.envStartPivot;
                twoWay.EnvEndPivot = manager.envEndPivot;
                twoWay.gameEnd = manager.gameEnd;
            }
            Wheels(car, oncoming);
            // Switched off until the race turns traffic on.
            car.SetActive(false);
            // Nothing here adds a TCar. GetComponent returns null unless adding the driver brought
            // one with it.
            return car.GetComponent<TCar>();
        }

        static void Wheels(GameObject car, bool zAxis)
        {
            for (int i = 0; i < 4; i++)
            {
                // Even i is on the left at -0.5 and odd i on the right, while i < 2 is at the
                // front, z 1. So Wheel0 is front left and Wheel3 is rear right.
                GameObject wheel = Child("Wheel" + i, car.transform, new Vector3(i % 2 == 0 ? -0.5f : 0.5f, -0.3f, i < 2 ? 1f : -1f));
                if (zAxis)
                {
                    Add<AICarWheelZAxis>(wheel);
                }
                else
                {
                    Add<AICarWheel>(wheel);
                }
            }
        }

        // "Car01".."Car07" are the player's cars, "Car01_Ai".. the offline rival's.
        static GameObject BuildCar(int number, bool rival)
        {
            // These names match the prefab names Register adds and the "Car" + SelectedCar that
            // createMyCar loads, for example "Car01".
            GameObject car = new GameObject("Car0" + number + (rival ? "_Ai" : string.Empty));
            Add<Rigidbody>(car);
            Box<MeshCollider>(car, new Vector3(1, 2, 3));
            CarUserControl control = Add<CarUserControl>(car);
            control.isAiCar = rival;
            // Read back after CarUserControl is added. Nothing in this method adds it directly.
            TransformCarController tcc = car.GetComponent<TransformCarController>();
            tcc.leftFrontSpark = Child("LeftFrontSpark", car.transform, new Vector3(-0.5f, 0, 1.5f));
            tcc.rightFrontSpark = Child("RightFrontSpark", car.transform, new Vector3(0.5f, 0, 1.5f));
            tcc.centerFrontSpark = Child("CenterFrontSpark", car.transform, new Vector3(0, 0, 1.5f));
            // The sparks start hidden.
            tcc.leftFrontSpark.SetActive(false);
            tcc.rightFrontSpark.SetActive(false);
            tcc.centerFrontSpark.SetActive(false);
            tcc.playerPositionLabel = Add<UILabel>(Child("PlayerPosition", car.transform, new Vector3(0, 2, 0)));
            tcc.playerNameLabel = Add<UILabel>(Child("PlayerName", car.transform, new Vector3(0, 2.5f, 0)));
            Add<AudioSource>(car);
            Add<AudioSource>(car);
            if (rival)
            {
                // A rival of Car03 gets top speed 0.55 and always the same 0.205 minimum.
                tcc.MaxSpeed = stockSpeed[number - 1];
                tcc.MinSpeed = 0.205f;
                Add<MultiPlayer_AiController>(car);
                // The rival stops here, without the Player tag, horn, brake light or network
                // parts.
                return car;
            }
            car.tag = "Player";
            GameObject horn = Child("HornCollider", car.transform, new Vector3(0, 0, 6));
            // The horn zone is a trigger reaching from 1 to 11 ahead of the car, and it starts
            // inactive.
            Box<BoxCollider>(horn, new Vector3(2, 1, 10)).isTrigger = true;
            horn.SetActive(false);
            tcc.horncollider = horn;
            GameObject brakeLight = Child("BrakeLight", car.transform, new Vector3(0, 0, -1.5f));
            // The brake light starts off. Show prints "brakelight" once it is enabled.
            Add<Renderer>(brakeLight).enabled = false;
            Add<BrakeLight>(brakeLight).car = tcc;
            Add<CarGUI>(car).car = tcc;
            Add<CarSelfRighting>(car);
            Add<PhotonView>(car);
            Add<NetworkCar>(car);
            Add<MyPlayerOverNetwork>(car);
            Add<VehicleRenderers>(car);
            return car;
        }

        // The traffic the master client spawns online: parked cars on the road ahead.
        static GameObject BuildTrafficPrefab(int number)
        {
            // AICar00 to AICar06, left active, unlike the scene's own traffic, and carrying a
            // PhotonView for online spawning.
            GameObject car = new GameObject("AICar0" + number);
            Box<BoxCollider>(car, new Vector3(1, 2, 3));
            Add<TransformCarControllerAI>(car);
            Add<PhotonView>(car);
            Wheels(car, false);
            return car;
        }
    }
}
