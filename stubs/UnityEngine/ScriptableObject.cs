// Stand-in for the Unity engine (UnityEngine): ScriptableObject and TextAsset.
using System.Text;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            ScriptableObject so = Create(typeof(T));
            so.Enable();
            return (T)so;
        }

        internal static ScriptableObject Create(System.Type type)
        {
            var so = (ScriptableObject)Serialization.New(type);
            Serialization.InitDefaults(so);
            return so;
        }

        // Called once the fields are set, as Unity does for created and loaded assets.
        internal void Enable()
        {
            Host.Call(this, "Awake");
            Host.Call(this, "OnEnable");
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_bytes;

        internal TextAsset(byte[] bytes)
        {
            m_bytes = bytes;
        }

        public string text => new UTF8Encoding(false).GetString(m_bytes).TrimStart('\uFEFF');
    }
}
