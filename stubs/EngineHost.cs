// Stand-in for the Unity engine: the frame loop, messages, coroutines, destruction and scene
// loading. The public members are the host's own calls, which the engine itself does not offer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal class Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public string methodName;
            public float resumeAt;
            public int lastFrame;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object target, float at)> pendingDestroys = new List<(Object, float)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();

        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        private static bool _loading;
        private static int _frame;
        private static float _fixedTime;

        /// <summary>
        /// Set by Application.Quit.
        /// </summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>
        /// The builder makes the scene's objects when SceneManager.LoadScene loads that name.
        /// </summary>
        public static void RegisterScene(string sceneName, Action build)
        {
            sceneBuilders[sceneName] = build;
        }

        /// <summary>
        /// The keys held in the coming frame.
        /// </summary>
        public static void SetKeys(IEnumerable<KeyCode> keys)
        {
            Input.held = new HashSet<KeyCode>(keys);
        }

        /// <summary>
        /// Sets a field, private ones included, as the engine's scene loader sets [SerializeField]
        /// fields.
        /// </summary>
        public static void SetField(object target, string fieldName, object value)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

                if (field != null)
                {
                    field.SetValue(target, value);
                    return;
                }
            }

            throw new ArgumentException(target.GetType().Name + " has no field " + fieldName);
        }

        /// <summary>
        /// Destroys every object, kept ones included, and starts time, input and timeScale anew.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                DestroyNow(go);

            pendingDestroys.Clear();
            coroutines.Clear();
            SceneManager.pendingScene = null;
            SceneManager.activeScene = null;
            Input.held.Clear();
            Input.heldBefore.Clear();
            Time.time = 0f;
            Time.timeScale = 1f;
            _fixedTime = 0f;
            QuitRequested = false;
        }

        /// <summary>
        /// One frame: Start, FixedUpdate and physics at fixed steps of scaled time, Update,
        /// coroutines, then destruction and scene loading at the end of the frame.
        /// </summary>
        public static void RunFrame(float unscaledDeltaTime = 1f / 60f)
        {
            _frame++;
            Time.deltaTime = unscaledDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (MonoBehaviour behaviour in LiveBehaviours())
            {
                // An earlier Start may have deactivated this one's object.
                if (!behaviour.started && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.started = true;
                    SendTo(behaviour, "Start", null);
                }
            }

            while (_fixedTime + Time.fixedDeltaTime <= Time.time + 0.0001f)
            {
                _fixedTime += Time.fixedDeltaTime;
                SendToLive("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
            }

            SendToLive("Update");
            RunCoroutines();
            EndFrame();

            Input.heldBefore = new HashSet<KeyCode>(Input.held);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName = null)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(coroutine);
            Step(coroutine);
        }

        /// <summary>
        /// Sends a message by name to every MonoBehaviour on the object, private methods included.
        /// </summary>
        internal static void SendMessage(GameObject go, string methodName, object argument)
        {
            foreach (Component component in go.components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.destroyed)
                    SendTo(behaviour, methodName, argument);
            }
        }

        /// <summary>
        /// Awake for each component whose object is active, once, unless a scene is being built.
        /// </summary>
        internal static void AwakeReadyComponents()
        {
            if (_loading)
                return;

            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy)
                    continue;

                foreach (Component component in go.components.ToArray())
                {
                    if (component.awoken)
                        continue;

                    component.awoken = true;

                    if (component is MonoBehaviour behaviour)
                        SendTo(behaviour, "Awake", null);
                }
            }
        }

        internal static object SendTo(MonoBehaviour behaviour, string methodName, object argument)
        {
            Type type = behaviour.GetType();

            if (!_methods.TryGetValue((type, methodName), out MethodInfo method))
            {
                method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                _methods[(type, methodName)] = method;
            }

            return method?.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { argument });
        }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> live = new List<MonoBehaviour>();

            foreach (MonoBehaviour behaviour in Object.FindObjectsByType<MonoBehaviour>(FindObjectsSortMode.None))
            {
                if (behaviour.enabled && behaviour.awoken)
                    live.Add(behaviour);
            }

            return live;
        }

        private static void SendToLive(string methodName)
        {
            foreach (MonoBehaviour behaviour in LiveBehaviours())
            {
                if (behaviour.started && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                    SendTo(behaviour, methodName, null);
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                // A coroutine ends with its object's destruction or deactivation.
                if (!coroutine.owner.gameObject.activeInHierarchy)
                    coroutines.Remove(coroutine);
                else if (coroutines.Contains(coroutine) && coroutine.lastFrame < _frame && Time.time >= coroutine.resumeAt)
                    Step(coroutine);
            }
        }

        private static void Step(Coroutine coroutine)
        {
            coroutine.lastFrame = _frame;

            if (!coroutine.routine.MoveNext())
            {
                coroutines.Remove(coroutine);
                return;
            }

            // WaitForSeconds counts scaled time; anything else waits one frame.
            coroutine.resumeAt = coroutine.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
        }

        private static void EndFrame()
        {
            DestroyDue();

            string sceneName = SceneManager.pendingScene;

            if (sceneName == null)
                return;

            SceneManager.pendingScene = null;

            foreach (GameObject go in objects.ToArray())
            {
                if (!go.transform.root.gameObject.keptOnLoad)
                    DestroyNow(go);
            }

            SceneManager.activeScene = sceneName;
            SceneManager.activeHandle++;
            _loading = true;
            sceneBuilders[sceneName]();
            _loading = false;
            AwakeReadyComponents();

            // A copy that destroyed itself in Awake is gone before the scene's first frame.
            DestroyDue();
        }

        private static void DestroyDue()
        {
            foreach ((Object target, float at) in pendingDestroys.ToArray())
            {
                if (at > Time.time)
                    continue;

                pendingDestroys.Remove((target, at));

                if (target is GameObject go)
                    DestroyNow(go);
                else if (target is Component component)
                {
                    component.destroyed = true;
                    component.gameObject.components.Remove(component);
                }
            }
        }

        private static void DestroyNow(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
                DestroyNow(child.gameObject);

            go.destroyed = true;
            go.transform.destroyed = true;
            objects.Remove(go);

            foreach (Component component in go.components)
                component.destroyed = true;
        }
    }
}
