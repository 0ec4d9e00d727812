// Stand-in for the Unity engine (UnityEngine): MonoBehaviour messages, Invoke and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_started;

        internal bool Live => !m_destroyed && m_enabled && m_gameObject.activeInHierarchy;

        public void Invoke(string methodName, float time) => Host.s_invokes.Add(new Host.Invocation { m_target = this, m_method = methodName, m_time = Time.s_time + time });

        /// <summary>
        /// A repeatRate of 0 or less makes this a single call here, because Host.Frame drops the
        /// invocation after one run, while Unity rejects such a rate with an exception.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Host.s_invokes.Add(new Host.Invocation { m_target = this, m_method = methodName, m_time = Time.s_time + time, m_rate = repeatRate });

        // Runs to the first yield now; the rest runs in the frame loop.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            Host.s_coroutines.Add(c);
            c.Step();
            return c;
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Host.Call(this, methodName));

        public void StopCoroutine(Coroutine routine) => routine.m_done = true;

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Host.s_coroutines)
            {
                if (c.m_owner == this)
                    c.m_done = true;
            }
        }

        internal void Activated()
        {
            if (!m_awoken)
            {
                m_awoken = true;
                Host.Call(this, "Awake");
            }
            if (m_enabled && !m_destroyed && m_gameObject.activeInHierarchy)
                Host.Call(this, "OnEnable");
        }

        internal void Deactivated()
        {
            if (m_awoken && m_enabled)
                Host.Call(this, "OnDisable");
            StopAllCoroutines();
        }

        internal void EnabledChanged()
        {
            if (m_awoken && !m_destroyed && m_gameObject.activeInHierarchy)
                Host.Call(this, m_enabled ? "OnEnable" : "OnDisable");
        }

        internal void Destroyed()
        {
            if (!m_awoken)
                return;
            if (m_enabled && m_gameObject.activeInHierarchy)
                Host.Call(this, "OnDisable");
            Host.Call(this, "OnDestroy");
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    // A running coroutine: a stack of nested IEnumerators and what the top one waits for.
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour m_owner;
        private readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        private object m_wait;
        private double m_until;
        private int m_frame;
        internal bool m_done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_stack.Push(routine);
        }

        internal bool Ready => m_frame != Time.s_frameCount &&
            (m_wait is WaitForSeconds ? Time.s_time + 1e-5 >= m_until : !(m_wait is Coroutine c) || c.m_done);

        internal void Step()
        {
            m_frame = Time.s_frameCount;
            try
            {
                while (m_stack.Count > 0)
                {
                    IEnumerator e = m_stack.Peek();
                    if (!e.MoveNext())
                    {
                        m_stack.Pop();
                        continue;
                    }
                    if (e.Current is IEnumerator nested)
                    {
                        m_stack.Push(nested);
                        continue;
                    }
                    m_wait = e.Current;
                    if (m_wait is WaitForSeconds w)
                        m_until = Time.s_time + w.m_seconds;
                    return;
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
            m_done = true;
        }
    }
}
