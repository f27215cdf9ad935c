// Stand-in for the Unity engine's player loop, for the host in example/: scenes built in code,
// Unity's message order (every Awake and OnEnable before any Start, Start before the first Update,
// FixedUpdate in 0.02 s steps of scaled time, Update, coroutines and invokes, LateUpdate), scene
// loading a frame after it is asked, with DontDestroyOnLoad, and a plain box-overlap physics step.
// Single-threaded, 60 frames a simulated second.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly Stack<List<GameObject>> building = new Stack<List<GameObject>>();
        static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static readonly HashSet<KeyValuePair<Collider, Collider>> contacts = new HashSet<KeyValuePair<Collider, Collider>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static int pendingScene = -1;
        static AsyncOperation pendingLoad;
        static int requestFrame;
        static float fixedClock;

        internal static int loadedLevel = -1;
        internal static string loadedLevelName = string.Empty;

        class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object wait;
            public float resumeAt;
            public int frame;
            public Coroutine handle;
        }

        class PendingInvoke
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
            public float rate;
        }

        // Drops every object and all engine state, as a fresh launch of the player does.
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            objects.Clear();
            behaviours.Clear();
            building.Clear();
            scenes.Clear();
            routines.Clear();
            invokes.Clear();
            doomed.Clear();
            contacts.Clear();
            pendingScene = -1;
            pendingLoad = null;
            fixedClock = 0;
            loadedLevel = -1;
            loadedLevelName = string.Empty;
            Time.Reset();
            AudioListener.volume = 1f;
            Resources.Clear();
            PlayerPrefs.Reload();
            Social.Active = null;
            ChartboostSDK.Chartboost.Reset();
            GooglePlayGames.PlayGamesPlatform.Reset();
            Facebook.Unity.FB.Reset();
            CrossPlatformInput.Reset();
            PhotonServer.Reset();
        }

        public static void AddScene(int index, string name, Action build)
        {
            scenes[index] = new KeyValuePair<string, Action>(name, build);
        }

        public static void LoadScene(int index)
        {
            RequestLoad(index);
            DoLoad();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        public static void Step()
        {
            // As in Unity, the old scene runs one more frame after an asynchronous load is asked.
            if (pendingScene >= 0 && Time.frameCount > requestFrame)
            {
                DoLoad();
            }
            Time.frameCount++;
            Time.unscaledDeltaTime = FrameTime;
            Time.realtimeSinceStartup += FrameTime;
            Time.frameDelta = FrameTime * Time.timeScale;
            Time.time += Time.frameDelta;

            RunStarts();
            fixedClock += Time.frameDelta;
            while (fixedClock >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedClock -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                foreach (MonoBehaviour mb in Running())
                {
                    Send(mb, "FixedUpdate");
                }
                PhysicsStep();
                Time.inFixedStep = false;
            }
            RunStarts();
            foreach (MonoBehaviour mb in Running())
            {
                Send(mb, "Update");
            }
            ChartboostSDK.Chartboost.Update();
            RunInvokes();
            RunRoutines();
            foreach (MonoBehaviour mb in Running())
            {
                Send(mb, "LateUpdate");
            }
            RunDestroys();
        }

        // ---- objects and their messages

        internal static IEnumerable<GameObject> Objects()
        {
            return objects.Where(go => !go.destroyed).ToList();
        }

        internal static IEnumerable<MonoBehaviour> Behaviours()
        {
            return behaviours.Where(mb => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy).ToList();
        }

        static List<MonoBehaviour> Running()
        {
            return behaviours.Where(mb => mb.started && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy).ToList();
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (building.Count > 0)
            {
                building.Peek().Add(go);
            }
        }

        internal static List<GameObject> BeginBuild()
        {
            List<GameObject> list = new List<GameObject>();
            building.Push(list);
            return list;
        }

        internal static void EndBuild()
        {
            building.Pop();
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
            {
                return;
            }
            behaviours.Add(mb);
            if (building.Count == 0 && !c.gameObject.isAsset && c.gameObject.activeInHierarchy)
            {
                Wake(mb);
            }
        }

        internal static void AwakeAll(List<GameObject> built)
        {
            foreach (GameObject go in built.ToList())
            {
                if (go.activeInHierarchy)
                {
                    foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                    {
                        Wake(mb);
                    }
                }
            }
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.onEnableSent && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.onEnableSent = true;
                Send(mb, "OnEnable");
            }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (mb.onEnableSent)
            {
                mb.onEnableSent = false;
                Send(mb, "OnDisable");
            }
        }

        static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            for (int i = 0; i < go.transform.childCount; i++)
            {
                foreach (GameObject child in Subtree(go.transform.GetChild(i).gameObject))
                {
                    yield return child;
                }
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (go.isAsset || building.Count > 0 || wasActive == go.activeInHierarchy)
            {
                return;
            }
            foreach (GameObject member in Subtree(go).ToList())
            {
                foreach (MonoBehaviour mb in member.GetComponents<MonoBehaviour>())
                {
                    if (go.activeInHierarchy)
                    {
                        if (member.activeInHierarchy)
                        {
                            Wake(mb);
                        }
                    }
                    else
                    {
                        Sleep(mb);
                        StopCoroutines(mb);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || !mb.awoken || !mb.gameObject.activeInHierarchy)
            {
                return;
            }
            if (mb.enabled)
            {
                Wake(mb);
            }
            else
            {
                Sleep(mb);
            }
        }

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in Behaviours())
                {
                    if (mb.awoken && !mb.started && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
                    {
                        mb.started = true;
                        any = true;
                        IEnumerator routine = Call(mb, "Start") as IEnumerator;
                        if (routine != null)
                        {
                            StartCoroutine(mb, routine);
                        }
                    }
                }
            }
        }

        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.FullName + ":" + name + ":" + argCount;
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                MethodInfo[] candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name).ToArray();
                found = candidates.FirstOrDefault(m => m.GetParameters().Length == argCount)
                    ?? candidates.FirstOrDefault(m => m.GetParameters().Length == 0);
            }
            methods[key] = found;
            return found;
        }

        internal static void PrintException(Exception e, object target, string method)
        {
            while (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            // Only the exception's type and message are written, and they go to the console rather
            // than to Unity's log. No stack trace is printed, though Unity's exception log
            // includes one.
            Console.WriteLine(e.GetType().Name + ": " + e.Message + " (in " + target.GetType().Name + "." + method + ")");
        }

        // Calls a method by name, private ones too, and returns its result; an exception inside is
        // printed and the caller goes on, as in Unity.
        internal static object Call(MonoBehaviour target, string method, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), method, args.Length);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
            }
            catch (Exception e)
            {
                PrintException(e, target, method);
                return null;
            }
        }

        internal static void Send(MonoBehaviour target, string method, params object[] args)
        {
            Call(target, method, args);
        }

        internal static void Broadcast(string method, params object[] args)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                Send(mb, method, args);
            }
        }

        // ---- destroying and loading

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> entry in doomed.ToList())
            {
                if (Time.time >= entry.Value)
                {
                    doomed.Remove(entry);
                    DestroyNow(entry.Key);
                }
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    Sleep(mb);
                    if (mb.awoken)
                    {
                        Send(mb, "OnDestroy");
                    }
                    StopCoroutines(mb);
                    CancelInvoke(mb, null);
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            List<GameObject> members = Subtree(go).ToList();
            foreach (GameObject member in members)
            {
                foreach (MonoBehaviour mb in member.GetComponents<MonoBehaviour>())
                {
                    Sleep(mb);
                }
            }
            foreach (GameObject member in members)
            {
                foreach (MonoBehaviour mb in member.GetComponents<MonoBehaviour>())
                {
                    if (mb.awoken)
                    {
                        Send(mb, "OnDestroy");
                    }
                    StopCoroutines(mb);
                    CancelInvoke(mb, null);
                }
            }
            foreach (GameObject member in members)
            {
                member.destroyed = true;
                foreach (Component c in member.components)
                {
                    c.destroyed = true;
                }
                objects.Remove(member);
            }
            behaviours.RemoveAll(mb => mb.destroyed);
            if (!ReferenceEquals(go.transform.parent, null))
            {
                go.transform.SetParent(null, false);
            }
        }

        internal static AsyncOperation RequestLoad(int index)
        {
            pendingScene = index;
            requestFrame = Time.frameCount;
            pendingLoad = new AsyncOperation();
            return pendingLoad;
        }

        internal static AsyncOperation RequestLoad(string name)
        {
            // A name that no AddScene call gave makes First throw InvalidOperationException,
            // whereas Unity logs an error and loads nothing.
            return RequestLoad(scenes.First(s => s.Value.Key == name).Key);
        }

        static void DoLoad()
        {
            int index = pendingScene;
            AsyncOperation op = pendingLoad;
            pendingScene = -1;
            foreach (GameObject go in objects.Where(o => ReferenceEquals(o.transform.parent, null) && !o.persistent).ToList())
            {
                DestroyNow(go);
            }
            doomed.RemoveAll(d => d.Key.destroyed);
            contacts.Clear();
            loadedLevel = index;
            // An index with no added scene throws KeyNotFoundException here, after the old scene's
            // objects are already destroyed. Unity instead logs an error and keeps the current
            // scene.
            loadedLevelName = scenes[index].Key;
            List<GameObject> built = BeginBuild();
            try
            {
                scenes[index].Value();
            }
            finally
            {
                EndBuild();
            }
            AwakeAll(built);
            op.isDone = true;
        }

        // ---- coroutines and invokes

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Routine r = new Routine { owner = owner, handle = new Coroutine() };
            if (routine == null)
            {
                r.handle.done = true;
                return r.handle;
            }
            r.stack.Push(routine);
            Advance(r);
            if (!r.handle.done)
            {
                routines.Add(r);
            }
            return r.handle;
        }

        static void Advance(Routine r)
        {
            r.frame = Time.frameCount;
            while (r.stack.Count > 0)
            {
                IEnumerator top = r.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    PrintException(e, r.owner, "coroutine");
                    r.stack.Clear();
                    break;
                }
                if (!moved)
                {
                    r.stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    r.stack.Push((IEnumerator)y);
                    continue;
                }
                r.wait = y;
                if (y is WaitForSeconds)
                {
                    r.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
                }
                return;
            }
            r.handle.done = true;
        }

        static bool Ready(Routine r)
        {
            object w = r.wait;
            if (w is WaitForSeconds)
            {
                return Time.time >= r.resumeAt - 1e-5f;
            }
            if (w is WaitUntil)
            {
                return ((WaitUntil)w).predicate();
            }
            if (w is AsyncOperation)
            {
                return ((AsyncOperation)w).isDone;
            }
            if (w is WWW)
            {
                return ((WWW)w).isDone;
            }
            if (w is Coroutine)
            {
                return ((Coroutine)w).done;
            }
            // Every other yielded value, null included, resumes in a later frame's coroutine pass
            // after Update. Unity resumes WaitForFixedUpdate after a fixed step and
            // WaitForEndOfFrame at the end of the same frame.
            return r.frame < Time.frameCount;
        }

        static void RunRoutines()
        {
            foreach (Routine r in routines.ToList())
            {
                if (r.handle.done || r.owner.destroyed)
                {
                    routines.Remove(r);
                    continue;
                }
                bool ready;
                try
                {
                    ready = Ready(r);
                }
                catch (Exception e)
                {
                    PrintException(e, r.owner, "coroutine");
                    ready = false;
                    r.handle.done = true;
                }
                if (ready)
                {
                    Advance(r);
                }
                if (r.handle.done)
                {
                    routines.Remove(r);
                }
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Routine r in routines.Where(x => x.owner == owner).ToList())
            {
                r.handle.done = true;
                routines.Remove(r);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
        {
            invokes.Add(new PendingInvoke { owner = owner, method = method, at = Time.time + delay, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (PendingInvoke i in invokes.ToList())
            {
                if (!invokes.Contains(i) || Time.time < i.at - 1e-5f)
                {
                    continue;
                }
                if (i.owner.destroyed)
                {
                    invokes.Remove(i);
                    continue;
                }
                if (i.rate > 0)
                {
                    i.at += i.rate;
                }
                else
                {
                    invokes.Remove(i);
                }
                Send(i.owner, i.method);
            }
        }

        // ---- physics: boxes that touch raise OnCollisionEnter once and OnCollisionExit on parting

        static List<Collider> LiveColliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in objects)
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    Collider col = c as Collider;
                    // Trigger colliders are left out of every physics step and raycast, so
                    // OnTriggerEnter and OnTriggerExit are never sent. Unity sends those messages
                    // and by default lets raycasts hit triggers.
                    if (col != null && col.enabled && !col.isTrigger && !col.destroyed)
                    {
                        list.Add(col);
                    }
                }
            }
            return list;
        }

        static bool Moves(Rigidbody body)
        {
            return body != null && !body.isKinematic;
        }

        static void PhysicsStep()
        {
            List<Collider> live = LiveColliders();
            HashSet<Collider> liveSet = new HashSet<Collider>(live);
            contacts.RemoveWhere(p => !liveSet.Contains(p.Key) || !liveSet.Contains(p.Value));
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i];
                    Collider b = live[j];
                    Rigidbody ra = a.attachedRigidbody;
                    Rigidbody rb = b.attachedRigidbody;
                    if ((!Moves(ra) && !Moves(rb)) || (ra != null && ReferenceEquals(ra, rb)))
                    {
                        continue;
                    }
                    KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(a, b);
                    bool touching = a.Overlaps(b);
                    // Only the enter and exit messages are sent. Unity also sends OnCollisionStay
                    // in every fixed step while the pair keeps touching.
                    if (touching && contacts.Add(pair))
                    {
                        Notify(a, b, "OnCollisionEnter");
                        Notify(b, a, "OnCollisionEnter");
                    }
                    else if (!touching && contacts.Remove(pair))
                    {
                        Notify(a, b, "OnCollisionExit");
                        Notify(b, a, "OnCollisionExit");
                    }
                }
            }
        }

        static void Notify(Collider self, Collider other, string message)
        {
            Collision collision = new Collision(other);
            List<GameObject> targets = new List<GameObject> { self.gameObject };
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
            {
                targets.Add(body.gameObject);
            }
            foreach (GameObject go in targets)
            {
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                {
                    if (!mb.destroyed)
                    {
                        Send(mb, message, collision);
                    }
                }
            }
        }

        internal static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            Vector3 dir = direction.normalized;
            float best = float.PositiveInfinity;
            foreach (Collider col in LiveColliders())
            {
                if (col.Contains(origin))
                {
                    continue;
                }
                float distance;
                if (col.Intersect(origin, dir, out distance) && distance <= maxDistance && distance < best)
                {
                    best = distance;
                    hit = new RaycastHit { collider = col, distance = distance, point = origin + dir * distance };
                }
            }
            return hit.collider != null;
        }
    }
}
