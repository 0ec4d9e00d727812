// Stand-in for the Unity engine (UnityEngine): Input - axes, buttons and keys that the host sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        private static readonly HashSet<string> s_buttons = new HashSet<string>(), s_lastButtons = new HashSet<string>();
        private static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>(), s_lastKeys = new HashSet<KeyCode>();

        /// <summary>
        /// An axis that was never set gives 0 here, while Unity throws an ArgumentException for an
        /// axis that is not set up in its input manager, and set values come back without Unity's
        /// smoothing.
        /// </summary>
        public static float GetAxis(string axisName) => s_axes.TryGetValue(axisName, out float value) ? value : 0f;
        public static bool GetButtonDown(string buttonName) => s_buttons.Contains(buttonName) && !s_lastButtons.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => s_keys.Contains(key) && !s_lastKeys.Contains(key);

        public static void SetAxis(string axisName, float value) => s_axes[axisName] = value;

        public static void SetButton(string buttonName, bool down)
        {
            if (down)
                s_buttons.Add(buttonName);
            else
                s_buttons.Remove(buttonName);
        }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
                s_keys.Add(key);
            else
                s_keys.Remove(key);
        }

        // "Down" means held now and not in the last frame.
        internal static void EndFrame()
        {
            s_lastButtons.Clear();
            s_lastButtons.UnionWith(s_buttons);
            s_lastKeys.Clear();
            s_lastKeys.UnionWith(s_keys);
        }

        internal static void Reset()
        {
            s_axes.Clear();
            s_buttons.Clear();
            s_keys.Clear();
            EndFrame();
        }
    }

    public enum KeyCode
    {
        U = 117,
    }
}
