// The tests' only helpers: start the game on a fresh saved state, play commands through the host
// with what the scripts print captured, and read a line of the screen.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class Game
    {
        // Everything the scripts printed since the last Launch.
        public static readonly StringBuilder Log = new StringBuilder();

        static string file;

        // Launches at the main menu with a new PlayerPrefs file holding the given saved values,
        // each "key type value" (type i, f or s; the value may hold spaces).
        public static Host Launch(params string[] prefs)
        {
            // The previous test's saved state goes; each test has its own.
            if (file != null)
            {
                File.Delete(file);
            }
            file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            File.WriteAllLines(file, prefs.Select(p => string.Join("\t", p.Split(new[] { ' ' }, 3))));
            Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", file);
            Log.Clear();
            UnityEngine.Random.InitState(7);
            // The game's own statics start afresh too, as in a new process.
            InternetChecker.isInternetOn = false;
            GameManager.Lastplayerzpos = UnityEngine.Vector3.zero;
            Host host = null;
            Capture(() => host = new Host());
            return host;
        }

        // Launches again on the same saved state, as the next start of the app.
        public static Host Relaunch()
        {
            Log.Clear();
            Host host = null;
            Capture(() => host = new Host());
            return host;
        }

        // Runs the commands; returns what the scripts printed meanwhile.
        public static string Play(this Host host, params string[] commands)
        {
            return Capture(() =>
            {
                foreach (string command in commands)
                {
                    host.Do(command);
                }
            });
        }

        // What the screen shows, a line each.
        public static string[] Screen(this Host host)
        {
            return host.Show().Replace("\r", "").TrimEnd('\n').Split('\n');
        }

        // The rest of the first screen line that starts with the prefix; null when none does.
        public static string Line(this Host host, string prefix)
        {
            string line = host.Screen().FirstOrDefault(l => l.StartsWith(prefix));
            return line == null ? null : line.Substring(prefix.Length).Trim();
        }

        // The text a label shows; null when it is hidden or empty.
        public static string Label(this Host host, string name)
        {
            return host.Line("label " + name + ":");
        }

        // Plays on in steps of a frame until the condition holds; false if it never did within the
        // seconds.
        public static bool Until(this Host host, Func<bool> done, float seconds)
        {
            for (float t = 0; t < seconds; t += UnityEngine.Engine.FrameTime)
            {
                if (done())
                {
                    return true;
                }
                host.Play("wait " + UnityEngine.Engine.FrameTime);
            }
            return done();
        }

        // The menu's script, and the player's car in a race.
        public static ButtonsNotifier Menu
        {
            get { return UnityEngine.Object.FindObjectsOfType<ButtonsNotifier>().FirstOrDefault(); }
        }

        public static TransformCarController Car
        {
            get { return PlayerCarsManager.ins.myCar.GetComponent<TransformCarController>(); }
        }

        // Launches and starts a single-player race of the mode with Normal difficulty on level 1;
        // returns at GO.
        public static Host Race(int mode, params string[] prefs)
        {
            Host host = Launch(prefs);
            host.Play("tap OnRaceClick", "tap OnCarSelectionNextClick", "tap GameMode" + mode, "tap OnDifficultyNormalClick",
                "tap OnLevelSelectionNextClick", "wait 3.7");
            return host;
        }

        // Once the launch's internet check is over, reports internet and enters an online race as
        // Alice: connected and in a room when it returns (a new one when nobody waits).
        public static Host Online(this Host host)
        {
            Thread.Sleep(300);
            host.Play("wait 0.1");
            InternetChecker.isInternetOn = true;
            host.Play("tap OnRaceClick", "tap OnCarSelectionNextClick", "tap GameModeMultiplayer", "type Alice", "tap submitPlayerName", "wait 2");
            return host;
        }

        static string Capture(Action action)
        {
            TextWriter original = Console.Out;
            StringWriter writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(original);
            }
            Log.Append(writer);
            return writer.ToString();
        }
    }
}
