// The host that does Unity's part: it starts the engine stand-in at the main menu, runs 60 frames a
// simulated second and takes the player's typed commands (see README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Holds no state of its own: every command works on the running Engine and on the scripts it
    /// finds there, so a Host must be built before Do, Tap or Show is called.
    /// </summary>
    public class Host
    {
        // The button each handler sits on: a disabled button takes no tap.
        static readonly Dictionary<string, string> buttons = new Dictionary<string, string>
        {
            { "OnCarSelectionNextClick", "nextBt" },
            { "upgradeSpeed", "powerUp1Bt" },
            { "upgradeHandling", "powerUp2Bt" },
            { "upgradeBraking", "powerUp3Bt" },
            { "OnPauseClick", "pause" },
            { "OnChangeCameraClick", "cameraButton" },
        };

        // The popup each answer sits on: a hidden popup takes no tap.
        static readonly Dictionary<string, string> popups = new Dictionary<string, string>
        {
            { "popupYesClicked", "popup" },
            { "popup2YesClicked", "popup2" },
            { "onLevelPopupYes", "popupLevel" },
            { "onDifficultyPopupYes", "popupDifficulty" },
            { "onpopuprewardedyes", "popuprewardedad" },
            { "PopupYesClick", "popup" },
        };

        public Host()
        {
            // Order matters: Scenes.Register adds scene 0 to Engine, so it must run before
            // LoadScene(0) can find it, and Reset comes first to clear whatever an earlier Host
            // left behind.
            Engine.Reset();
            Scenes.Register();
            Engine.LoadScene(0);
            // One Step after the load lets the menu run a frame before the first command is read.
            Engine.Step();
        }

        public static void Main()
        {
            Host host = new Host();
            string line;
            // The loop ends at end of input, when ReadLine gives null, or when Do returns false.
            // The null test comes first, so Do never sees a null line.
            while ((line = Console.ReadLine()) != null && host.Do(line))
            {
            }
        }

        // Runs one command; false on quit.
        public bool Do(string line)
        {
            // Runs of spaces count as one and empty words are dropped, so "  tap   x " gives
            // ["tap", "x"] and a blank line gives no words at all.
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return true;
            }
            // Everything after the first word, with its inner spaces kept. For "type  Ann Lee "
            // this is "Ann Lee", which is how a typed name can hold spaces.
            string rest = line.Trim().Substring(words[0].Length).Trim();
            switch (words[0])
            {
                case "tap":
                    if (words.Length < 2)
                    {
                        return Usage("tap METHOD [ARGS]");
                    }
                    Tap(words[1], words.Skip(2).ToArray());
                    break;
                case "type":
                    // Only the first text field found gets the value. If none is on screen, the
                    // command prints its usage line and changes nothing.
                    UIInput input = UnityEngine.Object.FindObjectsOfType<UIInput>().FirstOrDefault();
                    if (input == null)
                    {
                        return Usage("type TEXT, where the screen has a text field");
                    }
                    input.value = rest;
                    break;
                case "axis":
                    float value;
                    // Needs exactly a name and one number, as in "axis Horizontal -1".
                    if (words.Length != 3 || !float.TryParse(words[2], out value))
                    {
                        return Usage("axis NAME VALUE");
                    }
                    CrossPlatformInput.SetAxis(words[1], value);
                    break;
                case "wait":
                    float seconds;
                    if (words.Length != 2 || !float.TryParse(words[1], out seconds))
                    {
                        return Usage("wait SECONDS");
                    }
                    // Advances the engine's own clock. Nothing else here moves time, so the game
                    // only progresses between wait commands.
                    Engine.Run(seconds);
                    break;
                case "show":
                    Console.Write(Show());
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
            return true;
        }

        // A line in the wrong form: says the right one and leaves the game as it was.
        static bool Usage(string form)
        {
            // Returns true so the input loop keeps going. Only "quit" makes Do return false.
            Console.WriteLine("usage: " + form);
            return true;
        }

        // The scene's own script first, then the scripts that persist from launch.
        static IEnumerable<MonoBehaviour> Scripts()
        {
            // The race scene's InGameNotifier wins if its static ins is set, else the menu's first
            // ButtonsNotifier is used. Any of the three may be null. Order decides which script
            // answers when more than one has a method of the same name.
            yield return InGameNotifier.ins != null ? (MonoBehaviour)InGameNotifier.ins : UnityEngine.Object.FindObjectsOfType<ButtonsNotifier>().FirstOrDefault();
            yield return GameManager.instance;
            yield return ConnectPhoton.instance;
        }

        public void Tap(string method, params string[] args)
        {
            // Null scripts are skipped, so a scene missing one of them still reaches the others.
            foreach (MonoBehaviour script in Scripts().Where(s => s != null))
            {
                // Only public methods, instance or static, match. A private handler reads as "no
                // handler".
                MethodInfo m = script.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
                if (m == null)
                {
                    continue;
                }
                string buttonName;
                if (buttons.TryGetValue(method, out buttonName))
                {
                    // The button is read from a field of the same script that owns the handler. A
                    // null field passes the gate. The button counts as disabled when either its
                    // component flag enabled or its isEnabled is false.
                    UIButton button = script.GetType().GetField(buttonName).GetValue(script) as UIButton;
                    if (button != null && (!button.enabled || !button.isEnabled))
                    {
                        Console.WriteLine(buttonName + " is disabled");
                        return;
                    }
                }
                string popupName;
                // The popup panel comes from the handler's script too, and Visible decides: a
                // popup at alpha 0, as Lay leaves unstarred panels, refuses the tap.
                if (popups.TryGetValue(method, out popupName) && !Visible((UIPanel)script.GetType().GetField(popupName).GetValue(script)))
                {
                    Console.WriteLine(popupName + " is not shown");
                    return;
                }
                object[] values;
                try
                {
                    // ToArray forces every conversion inside the try, so the errors below are
                    // caught here. A missing word throws IndexOutOfRange, and a malformed or
                    // out-of-range number throws Format or Overflow. Any of these prints a usage
                    // line; for a method Foo(int level) it reads "tap Foo LEVEL".
                    values = m.GetParameters().Select((p, i) => Argument(p.ParameterType, args, i, method)).ToArray();
                }
                catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is OverflowException)
                {
                    Usage("tap " + method + string.Concat(m.GetParameters().Select(p => " " + p.Name.ToUpperInvariant())));
                    return;
                }
                try
                {
                    // A static handler is invoked with no target. Any non-void result is printed
                    // as "method: result".
                    object result = m.Invoke(m.IsStatic ? null : script, values);
                    if (m.ReturnType != typeof(void))
                    {
                        Console.WriteLine(method + ": " + result);
                    }
                }
                catch (TargetInvocationException e)
                {
                    // Exceptions thrown inside the handler arrive wrapped, so the inner one is
                    // reported, together with the script type and method that raised it.
                    Console.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " (in " + script.GetType().Name + "." + method + ")");
                }
                // The first script that has the method ends the search, whether the call ran, was
                // refused or failed.
                return;
            }
            Console.WriteLine("no handler " + method);
        }

        /// <summary>
        /// Words line up with parameters by position. A parameter that takes no word, such as an
        /// Action or a RoomOptions, still uses up its slot for the parameters after it.
        /// </summary>
        static object Argument(Type type, string[] args, int index, string method)
        {
            if (type == typeof(string[]))
            {
                // A string[] parameter swallows every word from its position to the end.
                return args.Skip(index).ToArray();
            }
            if (type == typeof(Action))
            {
                return (Action)(() => Console.WriteLine(method + " called back"));
            }
            if (type == typeof(PhotonPlayer))
            {
                // Gives null when no player in PhotonNetwork.playerList has that name.
                return PhotonNetwork.playerList.FirstOrDefault(p => p.name == args[index]);
            }
            if (type == typeof(RoomOptions))
            {
                return new RoomOptions { MaxPlayers = 4 };
            }
            // Everything else goes through Convert.ChangeType: "3" becomes 3 for an int parameter,
            // while "x" throws FormatException and ends in the usage line.
            return Convert.ChangeType(args[index], type);
        }

        /// <summary>
        /// An object inactive in the hierarchy is hidden outright. Otherwise the walk checks the
        /// object and every ancestor, and any UIRect there at alpha 0.01 or less, or any zero x
        /// scale, hides it. So a visible child inside a panel Lay set to alpha 0 still counts as
        /// hidden.
        /// </summary>
        static bool Visible(Component c)
        {
            if (!c.gameObject.activeInHierarchy)
            {
                return false;
            }
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                UIRect rect = t.GetComponent<UIRect>();
                if ((rect != null && rect.alpha <= 0.01f) || t.localScale.x == 0)
                {
                    return false;
                }
            }
            return true;
        }

        // What the screen shows, a line each.
        public string Show()
        {
            StringBuilder s = new StringBuilder();
            s.AppendLine("scene " + Application.loadedLevelName);
            // Output order is fixed: scene, panels, labels, sprites, disabled buttons, camera and
            // environment, then cars and traffic.
            foreach (UIPanel panel in UnityEngine.Object.FindObjectsOfType<UIPanel>().Where(Visible))
            {
                s.AppendLine("panel " + panel.name);
            }
            foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>().Where(Visible))
            {
                // Labels under a car are left out because the car line below already reports its
                // position and name labels.
                if (!string.IsNullOrEmpty(label.text) && label.GetComponentInParent<TransformCarController>() == null)
                {
                    s.AppendLine("label " + label.name + ": " + label.text);
                }
            }
            foreach (UIWidget sprite in UnityEngine.Object.FindObjectsOfType<UIWidget>().Where(w => (w is UI2DSprite || w is UISprite) && Visible(w)))
            {
                UI2DSprite picture = sprite as UI2DSprite;
                UISprite bar = sprite as UISprite;
                // A UISprite adds its fill to two decimals, so 0.3333 prints as 0.33. "dim"
                // appears when the red channel is below 1, as for the gray DayRewards sprites that
                // Scenes.Make sets.
                s.AppendLine("sprite " + sprite.name
                    + (picture != null && picture.sprite2D != null ? " " + picture.sprite2D.name : string.Empty)
                    + (bar != null ? " " + bar.fillAmount.ToString("0.00") : string.Empty)
                    + (sprite.color.r < 1 ? " dim" : string.Empty));
            }
            // Only buttons that are both visible and disabled are listed. Enabled ones add no
            // line.
            foreach (UIButton button in UnityEngine.Object.FindObjectsOfType<UIButton>().Where(b => Visible(b) && (!b.enabled || !b.isEnabled)))
            {
                s.AppendLine("button " + button.name + " disabled");
            }
            // InGameNotifier.ins is set only in the race scene, where BuildRace also creates the
            // PlayerCarsManager that ins is read from next.
            if (InGameNotifier.ins != null)
            {
                // The first active camera is named. BuildRace starts with only FollowCamera
                // active.
                GameObject camera = InGameNotifier.ins.Cameras.FirstOrDefault(c => c.activeSelf);
                s.AppendLine("camera " + (camera != null ? camera.name : "none"));
                GameObject env = PlayerCarsManager.ins.environments.FirstOrDefault(e => e.activeSelf);
                s.AppendLine("environment " + (env != null ? env.name : "none"));
            }
            foreach (TransformCarController car in UnityEngine.Object.FindObjectsOfType<TransformCarController>())
            {
                VehicleRenderers paint = car.GetComponent<VehicleRenderers>();
                GUIText gui = car.GetComponent<GUIText>();
                // x is given to two decimals, z to one and velo to three, so a z of 123.456 prints
                // as 123.5. "brakelight" comes from the first Renderer in the car's children being
                // enabled. GUIText lines are trimmed and joined with ", " to keep the car on one
                // line.
                s.Append(string.Format("car {0} x={1:0.00} z={2:0.0} velo={3:0.000} health={4}{5}{6}{7}", car.name, car.transform.position.x, car.transform.position.z, car.velo, car.health,
                    string.IsNullOrEmpty(car.playerPositionLabel.text) ? string.Empty : " position=" + car.playerPositionLabel.text,
                    string.IsNullOrEmpty(car.playerNameLabel.text) ? string.Empty : " name=" + car.playerNameLabel.text,
                    paint != null && paint.paint != null ? " paint=" + paint.paint.name : string.Empty)
                    + (car.GetComponentInChildren<Renderer>() != null && car.GetComponentInChildren<Renderer>().enabled ? " brakelight" : string.Empty)
                    + (gui != null && !string.IsNullOrEmpty(gui.text) ? " gui: " + string.Join(", ", gui.text.Split('\n').Select(l => l.Trim())) : string.Empty) + Environment.NewLine);
            }
            foreach (TransformCarControllerAI car in UnityEngine.Object.FindObjectsOfType<TransformCarControllerAI>())
            {
                // Traffic reports its speed field under the same "velo" label as the player's car.
                s.AppendLine(string.Format("traffic {0} x={1:0.00} z={2:0.0} velo={3:0.000}", car.name, car.transform.position.x, car.transform.position.z, car.speed));
            }
            foreach (TransformCarControllerAI2Way car in UnityEngine.Object.FindObjectsOfType<TransformCarControllerAI2Way>())
            {
                s.AppendLine(string.Format("oncoming {0} x={1:0.00} z={2:0.0} velo={3:0.000}", car.name, car.transform.position.x, car.transform.position.z, car.speed));
            }
            return s.ToString();
        }
    }
}
