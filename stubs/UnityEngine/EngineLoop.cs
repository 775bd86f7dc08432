// Stand-in for the Unity player loop: Time, coroutines, Invoke, the messages Unity sends
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, application focus and pause,
// contacts) and motion of simulated Rigidbody2D without collisions. The host and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal IEnumerator routine;
        internal bool done;
        internal int readyFrame;
        internal float readyTime;
        internal Func<bool> waitFor;
    }

    public static class EngineLoop
    {
        /// <summary>Real time of one frame: the loop runs at 60 frames a second.</summary>
        public const float frameTime = 1f / 60f;

        /// <summary>The last exception a message, coroutine or invoke threw; Unity logs them and goes on.</summary>
        public static Exception lastException;

        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<float, Action>> invokes = new List<KeyValuePair<float, Action>>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void RunSeconds(float seconds)
        {
            RunFrames((int)Math.Round(seconds / frameTime));
        }

        public static void RunFrames(int frames)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        private static void Frame()
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = frameTime;
            Time.deltaTime = frameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += frameTime;

            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.started && Live(mb))
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
            // Bodies move once per frame by deltaTime and no FixedUpdate message is sent; Unity
            // steps physics on its own fixed timestep and calls FixedUpdate for each step.
            foreach (GameObject go in GameObject.all.ToArray())
            {
                Rigidbody2D body = go.GetComponent<Rigidbody2D>();
                if (body == null || !body.simulated || !go.activeInHierarchy) continue;
                // Gravity is fixed at 9.81 downward here, where Unity uses Physics2D.gravity,
                // which a game can change.
                body.velocity += Vector2.down * 9.81f * body.gravityScale * Time.deltaTime;
                go.transform.position += (Vector3)(body.velocity * Time.deltaTime);
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && Live(mb)) Send(mb, "Update");
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && Time.frameCount >= c.readyFrame && Time.time >= c.readyTime && (c.waitFor == null || c.waitFor())) Step(c);
            coroutines.RemoveAll(c => c.done);
            List<KeyValuePair<float, Action>> due = invokes.Where(i => i.Key <= Time.time).ToList();
            invokes.RemoveAll(due.Contains);
            foreach (KeyValuePair<float, Action> invoke in due) invoke.Value();
            DG.Tweening.DOTween.Tick(Time.deltaTime, Time.unscaledDeltaTime);
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && Live(mb)) Send(mb, "LateUpdate");
        }

        private static bool Live(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        /// <summary>Sends a message to every running behaviour, as the device's focus and pause events do.</summary>
        public static void SendToAll(string methodName, object value)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (Live(mb)) Send(mb, methodName, value);
        }

        /// <summary>
        /// Reports a contact between two objects as the physics engine would: trigger messages when either
        /// collider is a trigger, else collision enter and exit; the normal points towards a.
        /// </summary>
        public static void Contact(GameObject a, GameObject b, Vector2 normal)
        {
            Collider2D ca = a.GetComponent<Collider2D>();
            Collider2D cb = b.GetComponent<Collider2D>();
            // Only OnTriggerEnter2D is sent, never a matching stay or exit; Unity also sends
            // OnTriggerStay2D while the overlap lasts and OnTriggerExit2D when it ends.
            if ((ca != null && ca.isTrigger) || (cb != null && cb.isTrigger))
            {
                a.SendMessage("OnTriggerEnter2D", cb);
                b.SendMessage("OnTriggerEnter2D", ca);
                return;
            }
            Collision2D toA = new Collision2D(b, normal);
            Collision2D toB = new Collision2D(a, -normal);
            // Enter and exit go out back to back in this one call, with no OnCollisionStay2D
            // between; Unity sends enter when contact begins, stay while it lasts and exit only
            // when the objects part.
            a.SendMessage("OnCollisionEnter2D", toA);
            b.SendMessage("OnCollisionEnter2D", toB);
            a.SendMessage("OnCollisionExit2D", toA);
            b.SendMessage("OnCollisionExit2D", toB);
        }

        /// <summary>Runs an action at the next frame, as an outside service's callbacks reach the game.</summary>
        public static void NextFrame(Action action)
        {
            invokes.Add(new KeyValuePair<float, Action>(Time.time, action));
        }

        /// <summary>Destroys every object and clears time, coroutines, invokes and tweens.</summary>
        public static void Reset()
        {
            foreach (GameObject go in GameObject.all.ToArray())
                if (go.transform.parent == null) DestroyObject(go);
            coroutines.Clear();
            invokes.Clear();
            DG.Tweening.DOTween.KillAll();
            Time.timeScale = 1f;
            Time.time = 0f;
            Time.frameCount = 0;
            lastException = null;
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (active) Wake(mb);
                else Sleep(mb);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) ActiveChanged(child.gameObject, active);
        }

        private static void Sleep(MonoBehaviour mb)
        {
            if (mb.awoken && mb.enabled) Send(mb, "OnDisable");
            foreach (Coroutine c in coroutines)
                if (c.owner == mb) c.done = true;
        }

        internal static void DestroyObject(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform child in go.transform.children.ToArray()) DestroyObject(child.gameObject);
            foreach (Component c in go.components.ToArray()) DestroyComponent(c);
            go.destroyed = true;
            GameObject.all.Remove(go);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.gameObject.activeInHierarchy) Sleep(mb);
                if (mb.awoken) Send(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            c.destroyed = true;
            if (!(c is Transform)) c.gameObject.components.Remove(c);
        }

        internal static void Step(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
                more = false;
            }
            if (!more)
            {
                c.done = true;
                return;
            }
            object yielded = c.routine.Current;
            c.readyFrame = Time.frameCount + 1;
            c.readyTime = float.MinValue;
            c.waitFor = null;
            if (yielded is WaitForSeconds wait) c.readyTime = Time.time + wait.seconds;
            else if (yielded is Coroutine inner) c.waitFor = () => inner.done;
            else if (yielded is WWW www) c.waitFor = () => www.isDone;
        }

        internal static MethodInfo Method(Type type, string name)
        {
            (Type, string) key = (type, name);
            if (!methods.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = type; found == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                methods[key] = found;
            }
            return found;
        }

        internal static void Send(MonoBehaviour mb, string methodName, object value = null)
        {
            MethodInfo m = Method(mb.GetType(), methodName);
            if (m == null || mb.destroyed) return;
            try
            {
                m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        private static void Report(Exception e)
        {
            lastException = e;
            Debug.LogException(e);
        }
    }
}
