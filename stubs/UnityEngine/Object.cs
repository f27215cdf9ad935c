// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform, with just the members the game's scripts call. Engine.cs drives them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        // Unity's "fake null": a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public override bool Equals(object other)
        {
            return this == other as Object;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            // Unity's ToString adds the type after the name, as "Cube (UnityEngine.GameObject)".
            // This stub gives only the name.
            return name;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Passing a component or a scene object leaves prefab null, and Spawn then throws.
            // Unity can clone any Object; for a component it returns the matching component of the
            // copy.
            GameObject prefab = original as GameObject;
            return Spawn(prefab, Vector3.zero, Quaternion.identity, null) as T;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject prefab = original as GameObject;
            return Spawn(prefab, position, rotation, null) as T;
        }

        // Builds an instance of a prefab asset (Resources.AddPrefab), places it, lets the caller
        // prepare it, then runs its Awake and OnEnable messages.
        internal static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, Action<GameObject> beforeAwake)
        {
            if (ReferenceEquals(prefab, null) || prefab.factory == null)
            {
                throw new ArgumentException("Only prefabs from Resources can be instantiated");
            }
            List<GameObject> built = Engine.BeginBuild();
            GameObject go;
            try
            {
                go = prefab.factory();
            }
            finally
            {
                Engine.EndBuild();
            }
            go.name = prefab.name + "(Clone)";
            go.transform.position = position;
            go.transform.rotation = rotation;
            if (beforeAwake != null)
            {
                beforeAwake(go);
            }
            Engine.AwakeAll(built);
            return go;
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj != null)
            {
                Engine.ScheduleDestroy(obj, t);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component).gameObject;
            go.transform.root.gameObject.persistent = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Engine.Objects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T)
                {
                    found.Add(go as T);
                }
                foreach (Component c in go.components)
                {
                    if (c is T && !c.destroyed)
                    {
                        found.Add(c as T);
                    }
                }
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Func<GameObject> factory;
        internal bool isAsset;
        internal bool persistent;
        bool active = true;
        readonly Transform ownTransform;

        /// <summary>
        /// Any string can be assigned here. Unity throws when the tag is not defined in the
        /// project.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            ownTransform = new Transform();
            ownTransform.gameObject = this;
            components.Add(ownTransform);
            if (!asset)
            {
                Engine.Register(this);
            }
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!active || destroyed)
                {
                    return false;
                }
                Transform parent = ownTransform.parent;
                return ReferenceEquals(parent, null) || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only the first two required types are added here. Unity's RequireComponent can
                // name three.
                foreach (Type needed in new[] { require.m_Type0, require.m_Type1 })
                {
                    if (needed != null && GetComponent(needed) == null)
                    {
                        AddComponent(needed);
                    }
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T && !c.destroyed)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        }

        // Self first, then the active children, depth first.
        public T GetComponentInChildren<T>()
        {
            // The object's own component is returned even when the object is inactive. Unity's
            // default search finds components only on active GameObjects.
            T own = GetComponent<T>();
            if (own != null)
            {
                return own;
            }
            for (int i = 0; i < ownTransform.childCount; i++)
            {
                GameObject child = ownTransform.GetChild(i).gameObject;
                if (child.activeInHierarchy)
                {
                    T found = child.GetComponentInChildren<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        public T GetComponentInParent<T>()
        {
            // Inactive parents are searched too. Unity's default search skips inactive
            // GameObjects.
            for (Transform t = ownTransform; !ReferenceEquals(t, null); t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
            {
                if (value == null)
                {
                    Engine.Send(mb, methodName);
                }
                else
                {
                    Engine.Send(mb, methodName, value);
                }
            }
        }

        public static GameObject Find(string name)
        {
            // This looks only for an exact name. Unity's GameObject.Find also accepts a path with
            // '/' separators.
            return Engine.Objects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.Objects().Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return gameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName, object value = null)
        {
            gameObject.SendMessage(methodName, value);
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    Engine.EnabledChanged(this);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return isEnabled && gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool onEnableSent;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return Engine.StartCoroutine(this, (IEnumerator)Engine.Call(this, methodName));
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            Engine.CancelInvoke(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            Engine.CancelInvoke(this, methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();
        Vector3 localPos = Vector3.zero;
        Quaternion localRot = Quaternion.identity;

        public Vector3 localScale = Vector3.one;

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Quaternion localRotation
        {
            get { return localRot; }
            set { localRot = value; }
        }

        public Vector3 position
        {
            // The parents' localScale plays no part in world position here. Unity scales the local
            // offset by the parent's scale.
            get { return ReferenceEquals(parentTransform, null) ? localPos : parentTransform.position + parentTransform.rotation * localPos; }
            set { localPos = ReferenceEquals(parentTransform, null) ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
        }

        public Quaternion rotation
        {
            get { return ReferenceEquals(parentTransform, null) ? localRot : parentTransform.rotation * localRot; }
            set { localRot = ReferenceEquals(parentTransform, null) ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get { return ReferenceEquals(parentTransform, null) ? this : parentTransform.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            if (!ReferenceEquals(parentTransform, null))
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if (!ReferenceEquals(newParent, null))
            {
                newParent.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform FindChild(string childName)
        {
            return children.FirstOrDefault(c => c.name == childName && !c.destroyed);
        }

        public Transform Find(string childName)
        {
            // Only direct children are matched by exact name. Unity's Transform.Find also follows
            // paths with '/' separators.
            return FindChild(childName);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRot = localRot * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public void Rotate(Vector3 eulers)
        {
            Rotate(eulers.x, eulers.y, eulers.z);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }
}
