// Stand-in for the Unity engine's player loop, which the real engine runs by itself: the host's
// part calls Engine.Frame once a frame. A frame runs Start (once, before a script's first Update),
// Update, the due Invoke calls, the coroutines, LateUpdate and OnGUI, then destroys what Destroy
// asked for. A press of the pointer's button sends OnMouseDown to the object whose collider is under
// the pointer, as the engine's physics would. Also Time and Debug, which the loop keeps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(MonoBehaviour owner, string method, float time, int frame)> invokes = new List<(MonoBehaviour, string, float, int)>();
        private static readonly List<(Object target, float time)> toDestroy = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Runs one frame of the given length in seconds (scaled by Time.timeScale).
        /// </summary>
        public static void Frame(float seconds = 1f / 60f)
        {
            Time.frameCount++;
            // Time.deltaTime takes the frame length as given. Unity caps deltaTime at
            // Time.maximumDeltaTime, but this stub has no cap, so one long frame gives an equally
            // long deltaTime and step of Time.time.
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.BeginFrame();
            if (Input.GetMouseButtonDown(0) && Camera.main != null)
            {
                Vector3 pointer = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // The stub tests only BoxColliders, by plain containment of the pointer's world
                // point, and takes the first object in the order the objects were made. Unity
                // casts a ray from the camera and sends OnMouseDown to the nearest collider it
                // hits. Where boxes overlap, the stub may pick a different object than the engine
                // would.
                GameObject hit = objects.Find(go => go.activeInHierarchy && go.GetComponent<BoxCollider>() != null && go.GetComponent<BoxCollider>().Contains(pointer));
                if (hit != null)
                {
                    hit.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
                }
            }
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.destroyed && !b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    if (CallMethod(b, "Start", null) is IEnumerator routine)
                    {
                        StartCoroutine(b, routine, null);
                    }
                }
            }
            Send("Update");
            RunInvokes();
            RunCoroutines();
            Send("LateUpdate");
            // OnGUI runs once per frame here. Unity calls it several times a frame, once per GUI
            // event (layout, repaint and each input event), so OnGUI code that changes state on
            // each call behaves differently in the engine.
            Send("OnGUI");
            foreach (var pending in toDestroy.ToArray())
            {
                if (pending.time <= Time.time)
                {
                    toDestroy.Remove(pending);
                    DestroyNow(pending.target);
                }
            }
        }

        /// <summary>
        /// Destroys every object and starts the clock again, as a new scene would.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            toDestroy.Clear();
            Time.time = 0;
            Time.frameCount = 0;
            Time.timeScale = 1;
            GUI.Reset();
        }

        private static void Send(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.destroyed && b.started && b.isActiveAndEnabled)
                {
                    Call(b, message, null);
                }
            }
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void Add(MonoBehaviour behaviour)
        {
            behaviours.Add(behaviour);
        }

        internal static void Awake(MonoBehaviour b)
        {
            b.awoken = true;
            Call(b, "Awake", null);
            if (b.enabledField && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                Call(b, "OnEnable", null);
            }
        }

        internal static void OnActivated(GameObject go, bool nowActive)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour b) || b.destroyed)
                {
                    continue;
                }
                if (nowActive)
                {
                    if (!b.awoken)
                    {
                        Awake(b);
                    }
                    else if (b.enabledField)
                    {
                        Call(b, "OnEnable", null);
                    }
                }
                else
                {
                    if (b.awoken && b.enabledField)
                    {
                        Call(b, "OnDisable", null);
                    }
                    StopCoroutines(b, null);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    OnActivated(child.gameObject, nowActive);
                }
            }
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1)
                    .OrderBy(m => m.GetParameters().Length)
                    .FirstOrDefault();
            }
            methods[(type, name)] = found;
            return found;
        }

        /// <summary>
        /// Calls a message by name if the script has it; an exception is logged, as the engine
        /// does, and the frame goes on.
        /// </summary>
        internal static bool Call(MonoBehaviour b, string name, object argument)
        {
            MethodInfo method = Method(b.GetType(), name);
            if (method == null)
            {
                return false;
            }
            CallMethod(b, name, argument);
            return true;
        }

        private static object CallMethod(MonoBehaviour b, string name, object argument)
        {
            MethodInfo method = Method(b.GetType(), name);
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(b, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(owner, routine, methodName);
            Step(coroutine);
            if (!coroutine.finished)
            {
                coroutines.Add(coroutine);
            }
            return coroutine;
        }

        private static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.finished = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                c.finished = true;
                return;
            }
            c.resumeFrame = Time.frameCount + 1;
            c.resumeTime = 0;
            c.waitingFor = null;
            // WaitForSeconds, a Coroutine and a nested IEnumerator are the only values that get
            // their own wait. Any other yielded value, null included, resumes the routine next
            // frame. Unity resumes a routine that yields WaitForEndOfFrame at the end of the same
            // frame.
            switch (c.routine.Current)
            {
                case WaitForSeconds wait:
                    c.resumeTime = Time.time + wait.seconds;
                    break;
                case Coroutine other:
                    c.waitingFor = other;
                    break;
                case IEnumerator nested:
                    c.waitingFor = StartCoroutine(c.owner, nested, null);
                    break;
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.finished)
                {
                    continue;
                }
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    c.finished = true;
                    continue;
                }
                bool ready = c.waitingFor != null ? c.waitingFor.finished : Time.frameCount >= c.resumeFrame && Time.time >= c.resumeTime;
                if (ready)
                {
                    Step(c);
                }
            }
            coroutines.RemoveAll(c => c.finished);
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner == (object)owner && (methodName == null || c.methodName == methodName))
                {
                    c.finished = true;
                }
            }
        }

        internal static void Invoke(MonoBehaviour owner, string methodName, float time)
        {
            invokes.Add((owner, methodName, Time.time + time, Time.frameCount));
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && i.method == methodName);
        }

        private static void RunInvokes()
        {
            foreach (var pending in invokes.ToArray())
            {
                if (pending.time <= Time.time && pending.frame < Time.frameCount && invokes.Remove(pending) && !pending.owner.destroyed)
                {
                    Call(pending.owner, pending.method, null);
                }
            }
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            toDestroy.Add((target, Time.time + delay));
        }

        internal static void DestroyNow(Object target)
        {
            if (target.destroyed)
            {
                return;
            }
            if (target is GameObject go)
            {
                bool active = go.activeInHierarchy;
                DestroyTree(go, active);
                go.transform.SetParentRaw(null);
            }
            else if (target is Transform t)
            {
                // Unity refuses to destroy a Transform and logs an error. This stub destroys the
                // Transform's whole GameObject instead.
                DestroyNow(t.gameObject);
            }
            else if (target is Component c)
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else
            {
                target.destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go, bool active)
        {
            foreach (Component c in go.components.ToArray())
            {
                DestroyComponent(c, active);
            }
            go.destroyed = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject, active && child.gameObject.activeSelf);
            }
        }

        private static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour b)
            {
                if (active && b.awoken && b.enabledField)
                {
                    Call(b, "OnDisable", null);
                }
                if (b.awoken)
                {
                    Call(b, "OnDestroy", null);
                }
                StopCoroutines(b, null);
                invokes.RemoveAll(i => i.owner == (object)b);
                behaviours.Remove(b);
            }
            c.destroyed = true;
        }

        internal static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in objects)
            {
                if (go.activeInHierarchy)
                {
                    T found = go.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Debug
    {
        /// <summary>
        /// Unity's Debug writes to its own console and log. This stub writes all four kinds to
        /// standard error, with a text prefix for warnings, errors and exceptions.
        /// </summary>
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }
    }
}
