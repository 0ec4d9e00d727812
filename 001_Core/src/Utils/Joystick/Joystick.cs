using System;
using System.Collections.Generic;
using UnityEngine;

namespace Utils.Joystick
{
    /// <summary>
    /// On-screen stick. Every input has a named value that game code reads and clears:
    /// x, y the stick direction, z its tilt from 0 to 1, w 1 while held. Buttons use x only.
    /// </summary>
    public class Joystick : MonoBehaviour
    {
        public string m_name;

        public Action onPointerUp;

        private static Dictionary<string, Vector4> s_values = new Dictionary<string, Vector4>();
        private static Dictionary<string, Joystick> s_joysticks = new Dictionary<string, Joystick>();

        /// <summary>
        /// A stick that no screen has put up yet is created empty, so its user can subscribe
        /// before the HUD exists.
        /// </summary>
        public static Joystick GetJoystick(string name)
        {
            Joystick joystick;
            if (!s_joysticks.TryGetValue(name, out joystick) || joystick == null)
            {
                joystick = new GameObject(name).AddComponent<Joystick>();
                joystick.m_name = name;
                s_joysticks[name] = joystick;
            }
            return joystick;
        }

        public static Vector4 GetValue(string name)
        {
            Vector4 value;
            s_values.TryGetValue(name, out value);
            return value;
        }

        public static void SetValue(string name, Vector4 value)
        {
            s_values[name] = value;
        }

        /// <summary>
        /// A stick placed in the HUD registers under its name (before the player attaches).
        /// </summary>
        private void Awake()
        {
            if (!string.IsNullOrEmpty(m_name))
            {
                s_joysticks[m_name] = this;
            }
        }

        public void OnPointerUp()
        {
            SetValue(m_name, Vector4.zero);
            if (onPointerUp != null)
            {
                onPointerUp();
            }
        }
    }
}
