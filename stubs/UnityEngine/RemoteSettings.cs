// Stand-in for the Unity engine (UnityEngine): RemoteSettings, values the host sets (no service is asked).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class RemoteSettings
    {
        static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();

        // Host side: what the remote service would have delivered.
        public static void Set(string key, object value) { s_values[key] = value; }

        public static int GetInt(string key, int defaultValue = 0) => s_values.TryGetValue(key, out object v) ? Convert.ToInt32(v) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => s_values.TryGetValue(key, out object v) ? Convert.ToSingle(v) : defaultValue;
    }
}
