// Stand-in for the Unity engine (UnityEngine): Host - the frame loop that a host program drives (Unity's player loop).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal sealed class Invocation
        {
            public MonoBehaviour m_target;
            public string m_method;
            public double m_time;
            public float m_rate;
        }

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static readonly List<Invocation> s_invokes = new List<Invocation>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, double>> s_destroys = new List<KeyValuePair<Object, double>>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

        public static string ResourcesRoot { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string PlayerPrefsPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-standin-playerprefs.json");

        // Drops the scene (its objects then equal null), pending calls, time and input.
        public static void Reset()
        {
            foreach (GameObject go in s_objects)
            {
                go.m_destroyed = true;
                foreach (Component c in go.m_components)
                    c.m_destroyed = true;
            }
            s_objects.Clear();
            s_behaviours.Clear();
            s_invokes.Clear();
            s_coroutines.Clear();
            s_destroys.Clear();
            Time.s_time = Time.s_fixedTime = 0;
            Time.s_deltaTime = 0;
            Time.s_frameCount = 0;
            Input.Reset();
        }

        public static void RunFrames(int n, float dt = 0.02f)
        {
            for (int i = 0; i < n; i++)
                Frame(dt);
        }

        public static void Frame(float dt = 0.02f)
        {
            Time.s_frameCount++;
            Time.s_time += dt;
            Time.s_deltaTime = dt;
            for (bool any = true; any;)
            {
                any = false;
                foreach (MonoBehaviour b in s_behaviours.ToArray())
                {
                    if (!b.m_started && b.m_awoken && b.Live)
                    {
                        b.m_started = any = true;
                        Call(b, "Start");
                    }
                }
            }
            Time.s_deltaTime = Time.fixedDeltaTime;
            // Every fixed step that dt covers runs in this frame, so a large dt gives many
            // FixedUpdate calls, while Unity caps the time a frame may advance through
            // Time.maximumDeltaTime.
            while (Time.s_fixedTime + Time.fixedDeltaTime <= Time.s_time + 1e-5)
            {
                Time.s_fixedTime += Time.fixedDeltaTime;
                Each("FixedUpdate");
                Physics.Step();
            }
            Time.s_deltaTime = dt;
            Each("Update");
            foreach (Invocation inv in s_invokes.ToArray())
            {
                if (inv.m_target.m_destroyed || inv.m_time > Time.s_time + 1e-5)
                    continue;
                if (inv.m_rate > 0)
                    inv.m_time += inv.m_rate;
                else
                    s_invokes.Remove(inv);
                if (Method(inv.m_target.GetType(), inv.m_method) == null)
                    Debug.LogError("Trying to Invoke method: " + inv.m_target.GetType().Name + "." + inv.m_method + " couldn't be called.");
                else
                    Call(inv.m_target, inv.m_method);
            }
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (!c.m_done && !c.m_owner.m_destroyed && c.Ready)
                    c.Step();
            }
            Each("LateUpdate");
            // Rendering: the behaviours of an object whose renderer a camera sees get OnWillRenderObject.
            foreach (MonoBehaviour b in s_behaviours.ToArray())
            {
                if (b.m_started && b.Live && Method(b.GetType(), "OnWillRenderObject") != null && b.GetComponent<Renderer>() is Renderer r && r.isVisible)
                    Call(b, "OnWillRenderObject");
            }
            for (int i = 0; i < s_destroys.Count; i++)
            {
                if (s_destroys[i].Value > Time.s_time + 1e-5)
                    continue;
                Object obj = s_destroys[i].Key;
                s_destroys.RemoveAt(i--);
                if (obj != null)
                    obj.DestroyNow();
            }
            s_objects.RemoveAll(go => go.m_destroyed);
            s_behaviours.RemoveAll(b => b.m_destroyed);
            s_invokes.RemoveAll(inv => inv.m_target.m_destroyed);
            s_coroutines.RemoveAll(c => c.m_done || c.m_owner.m_destroyed);
            Input.EndFrame();
        }

        private static void Each(string message)
        {
            foreach (MonoBehaviour b in s_behaviours.ToArray())
            {
                if (b.m_started && b.Live)
                    Call(b, message);
            }
        }

        internal static void DestroyLater(Object obj, float t) => s_destroys.Add(new KeyValuePair<Object, double>(obj, Time.s_time + t));

        // A message to every MonoBehaviour of the object, enabled or not (trigger and collision messages).
        internal static void Send(GameObject go, string message, object arg)
        {
            foreach (MonoBehaviour b in go.m_components.OfType<MonoBehaviour>().ToArray())
                Call(b, message, arg);
        }

        // Calls a message method (private or public, none or one parameter) if the type has it; exceptions are logged.
        internal static object Call(object target, string message, object arg = null)
        {
            MethodInfo m = Method(target.GetType(), message);
            if (m == null)
                return null;
            try
            {
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        private static MethodInfo Method(Type type, string message)
        {
            if (s_methods.TryGetValue((type, message), out MethodInfo found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
            }
            s_methods[(type, message)] = found;
            return found;
        }
    }

    public static class Time
    {
        internal static double s_time, s_fixedTime;
        internal static float s_deltaTime;
        internal static int s_frameCount;

        /// <summary>
        /// This stays the frame time even inside FixedUpdate, while Unity returns Time.fixedTime
        /// when time is read from FixedUpdate.
        /// </summary>
        public static float time => (float)s_time;
        public static float deltaTime => s_deltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }
}
