// Stand-in for the Unity engine: objects, components and transforms, written from the callers in
// src/. Only the members that the scripts call are here; EngineHost runs them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FindObjectsSortMode
    {
        None
    }

    public class Object
    {
        private static int _nextId;

        internal readonly int id = ++_nextId;
        internal bool destroyed;

        public string name { get; set; }

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;

            if (aNull || bNull)
                return aNull && bNull;

            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return id;
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (!ReferenceEquals(obj, null))
                EngineHost.pendingDestroys.Add((obj, Time.time + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;

            // Marks the root of whatever object is passed, so a child keeps its whole hierarchy in
            // this stub, unlike Unity, which applies this only to root objects and warns
            // otherwise.
            if (go != null)
                go.transform.root.gameObject.keptOnLoad = true;
        }

        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Component
        {
            List<T> found = new List<T>();

            foreach (GameObject go in EngineHost.objects)
            {
                if (!go.activeInHierarchy)
                    continue;

                foreach (Component component in go.components)
                {
                    if (component is T match)
                        found.Add(match);
                }
            }

            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad;

        /// <summary>
        /// Any string can be set as a tag in this stub, unlike Unity, which throws for a tag that
        /// is not defined.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy =>
            !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            EngineHost.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            EngineHost.AwakeReadyComponents();
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T match)
                    return match;
            }

            return null;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            if (!activeInHierarchy)
                return null;

            T own = GetComponent<T>();

            if (own != null)
                return own;

            foreach (Transform child in transform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>();

                if (found != null)
                    return found;
            }

            return null;
        }

        public void SetActive(bool value)
        {
            // This stub sends no OnEnable or OnDisable when the object is switched, unlike Unity,
            // which sends them to its enabled behaviours.
            activeSelf = value;

            if (value)
                EngineHost.AwakeReadyComponents();
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineHost.objects)
            {
                if (go.activeInHierarchy && go.name == name)
                    return go;
            }

            return null;
        }
    }

    public class Component : Object
    {
        internal bool awoken;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public bool CompareTag(string tag)
        {
            return gameObject.CompareTag(tag);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            EngineHost.StartCoroutine(this, routine);
        }

        /// <summary>
        /// Starts the method of that name on this object, private ones included.
        /// </summary>
        public void StartCoroutine(string methodName)
        {
            EngineHost.StartCoroutine(this, (IEnumerator)EngineHost.SendTo(this, methodName, null), methodName);
        }

        /// <summary>
        /// Stops only coroutines that were started by name.
        /// </summary>
        public void StopCoroutine(string methodName)
        {
            EngineHost.coroutines.RemoveAll(c => c.owner == this && c.methodName == methodName);
        }

        public void StopAllCoroutines()
        {
            EngineHost.coroutines.RemoveAll(c => c.owner == this);
        }
    }

    /// <summary>
    /// Position only: a child keeps its offset from its parent. No rotation or scale.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition;

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        /// <summary>
        /// Setting the parent keeps the world position, as in the engine.
        /// </summary>
        public Transform parent
        {
            get { return _parent; }
            set
            {
                Vector3 world = position;
                _parent?.children.Remove(this);
                _parent = value;
                _parent?.children.Add(this);
                position = world;
            }
        }

        public Transform root => _parent == null ? this : _parent.root;

        public void Translate(Vector3 translation)
        {
            position += translation;
        }
    }
}
