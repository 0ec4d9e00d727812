// Stand-in for the Unity engine (UnityEngine): audio and animation holders (nothing is heard or animated).
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    public static class AudioListener
    {
        public static float volume = 1f;
        public static bool pause;
    }

    public class AudioSource : Behaviour
    {
        float m_startTime = float.NegativeInfinity;

        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;

        // Playing from Play() until the clip's length has passed (at this pitch) or Stop().
        public bool isPlaying => clip != null && (loop ? m_startTime > float.NegativeInfinity : Time.time - m_startTime < clip.length / System.Math.Abs(pitch));

        public void Play() { m_startTime = Time.time; }
        public void Stop() { m_startTime = float.NegativeInfinity; }
    }

    public enum AnimatorCullingMode { AlwaysAnimate }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_params = new Dictionary<string, object>();

        string m_state;

        public AnimatorCullingMode cullingMode;

        public void SetFloat(string name, float value) { m_params[name] = value; }
        public void SetBool(string name, bool value) { m_params[name] = value; }
        public void SetInteger(string name, int value) { m_params[name] = value; }
        /// <summary>
        /// The trigger stays set until overwritten; Unity resets a trigger once a transition
        /// consumes it.
        /// </summary>
        public void SetTrigger(string name) { m_params[name] = true; }
        public bool GetBool(string name) => m_params.TryGetValue(name, out object v) && (bool)v;

        public void Play(string stateName) { m_state = stateName; }
        /// <summary>
        /// layerIndex is ignored, so every layer reports the name given to the last Play.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { m_name = m_state };
    }

    public struct AnimatorStateInfo
    {
        internal string m_name;

        public bool IsName(string name) => name == m_name;
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Always true and playing until Stop, with no clip needed; Unity returns false when there
        /// is no default clip.
        /// </summary>
        public bool Play() { isPlaying = true; return true; }
        public void Stop() { isPlaying = false; }
    }
}
