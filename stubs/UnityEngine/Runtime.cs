// Stand-in for the rest of the Unity engine API the game's scripts call: Time, Debug, Screen,
// Application, the coroutine yields, attributes, audio, rendering and physics components, WWW and
// the Social API. Nothing is drawn or heard: audio sources only keep their state.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        internal static float frameDelta;
        internal static bool inFixedStep;
        static float scale = 1f;

        public static float time { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        /// <summary>
        /// Fixed at Unity's default step. Unity lets scripts set fixedDeltaTime, but this stub has
        /// no setter.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }

        // Inside FixedUpdate deltaTime is the physics step, as in Unity.
        public static float deltaTime
        {
            get { return inFixedStep ? fixedDeltaTime : frameDelta; }
        }

        public static float timeScale
        {
            get { return scale; }
            set { scale = Math.Max(0f, value); }
        }

        internal static void Reset()
        {
            time = 0;
            unscaledDeltaTime = 0;
            realtimeSinceStartup = 0;
            frameCount = 0;
            frameDelta = 0;
            inFixedStep = false;
            scale = 1f;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        /// <summary>
        /// Draws nothing, unlike Unity, which shows the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed portrait size and dpi, where Unity reports the real screen of the device.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        public static float dpi { get { return 440f; } }
        public static int sleepTimeout { get; set; }
    }

    public static class Application
    {
        public static string dataPath { get { return "/Game/Assets"; } }
        public static string productName { get { return "Traffic Racing"; } }
        public static string loadedLevelName { get { return Engine.loadedLevelName; } }
        public static int loadedLevel { get { return Engine.loadedLevel; } }

        // The scene loads on the next frame.
        public static AsyncOperation LoadLevelAsync(int index)
        {
            return Engine.RequestLoad(index);
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            return Engine.RequestLoad(name);
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("Open URL: " + url);
        }
    }

    public class YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }

        public float progress
        {
            // Only 0 or 1, where Unity also reports values in between while the scene loads.
            get { return isDone ? 1f : 0f; }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal bool done;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
        }
    }

    public class AudioClip : Object
    {
    }

    public class Sprite : Object
    {
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool ignoreListenerVolume;

        public bool isPlaying { get; private set; }
        public int playCount { get; private set; }

        public void Play()
        {
            isPlaying = true;
            playCount++;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            playCount++;
        }
    }

    public class Renderer : Behaviour
    {
    }

    public class GUIText : Behaviour
    {
        public string text = string.Empty;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity = Vector3.zero;
        public bool isKinematic;
    }

    // A plain box: size and centre in world units, rotation ignored.
    public class Collider : Behaviour
    {
        public bool isTrigger;
        public Vector3 size = Vector3.one;
        public Vector3 center = Vector3.zero;

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        Vector3 Min { get { return transform.position + center - size * 0.5f; } }
        Vector3 Max { get { return transform.position + center + size * 0.5f; } }

        internal bool Overlaps(Collider other)
        {
            Vector3 a0 = Min, a1 = Max, b0 = other.Min, b1 = other.Max;
            return a0.x < b1.x && b0.x < a1.x && a0.y < b1.y && b0.y < a1.y && a0.z < b1.z && b0.z < a1.z;
        }

        internal bool Contains(Vector3 p)
        {
            Vector3 a0 = Min, a1 = Max;
            return p.x >= a0.x && p.x <= a1.x && p.y >= a0.y && p.y <= a1.y && p.z >= a0.z && p.z <= a1.z;
        }

        // Slab test of a ray against the box.
        internal bool Intersect(Vector3 origin, Vector3 dir, out float distance)
        {
            float near = 0f, far = float.PositiveInfinity;
            float[] o = { origin.x, origin.y, origin.z };
            float[] d = { dir.x, dir.y, dir.z };
            Vector3 mn = Min, mx = Max;
            float[] lo = { mn.x, mn.y, mn.z };
            float[] hi = { mx.x, mx.y, mx.z };
            distance = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i];
                float t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far)
                {
                    return false;
                }
            }
            distance = near;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
    }

    /// <summary>
    /// Hit-tested as a box like every collider here, where Unity uses the mesh's shape.
    /// </summary>
    public class MeshCollider : Collider
    {
    }

    public class Collision
    {
        public Collision(Collider other)
        {
            collider = other;
            Rigidbody body = other.attachedRigidbody;
            gameObject = body != null ? body.gameObject : other.gameObject;
        }

        public Collider collider { get; private set; }
        public GameObject gameObject { get; private set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Vector3 point;

        public Transform transform
        {
            get { return collider == null ? null : collider.transform; }
        }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Engine.Raycast(origin, direction, out hitInfo, maxDistance);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            RaycastHit hit;
            return Engine.Raycast(origin, direction, out hit, maxDistance);
        }
    }

    // A real HTTP GET in the background; error holds the failure, text the body.
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<string> request;

        public WWW(string url)
        {
            this.url = url;
            request = client.GetStringAsync(url);
        }

        public string url { get; private set; }

        public bool isDone
        {
            get { return request.IsCompleted; }
        }

        public string error
        {
            get
            {
                if (!request.IsCompleted)
                {
                    return null;
                }
                return request.IsFaulted ? request.Exception.GetBaseException().Message : (request.IsCanceled ? "timed out" : null);
            }
        }

        public string text
        {
            get { return request.IsCompleted && !request.IsFaulted && !request.IsCanceled ? request.Result : string.Empty; }
        }

        /// <summary>
        /// Does nothing, where Unity's Dispose aborts a request that is still running.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public static class Social
    {
        static SocialPlatforms.ISocialPlatform active;

        // Until a platform is activated, the local one: nobody signed in.
        public static SocialPlatforms.ISocialPlatform Active
        {
            get { return active ?? (active = new LocalPlatform()); }
            set { active = value; }
        }

        public static SocialPlatforms.ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        class LocalPlatform : SocialPlatforms.ISocialPlatform, SocialPlatforms.ILocalUser
        {
            public SocialPlatforms.ILocalUser localUser { get { return this; } }
            public bool authenticated { get { return false; } }

            public void Authenticate(Action<bool> callback)
            {
                callback(false);
            }

            public void ReportScore(long score, string board, Action<bool> callback)
            {
                callback(false);
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
    }
}

namespace UnityEngine.UI
{
    // The game's scripts import this namespace but use none of its types.
    internal static class Namespace
    {
    }
}
