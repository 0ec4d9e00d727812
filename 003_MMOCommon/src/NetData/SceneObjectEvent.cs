using System.Collections;

namespace MMO.Common.NetData
{
    /// <summary>
    /// Event of a scene object (or of the rules), with its parameters by name.
    /// </summary>
    public class SceneObjectEvent : Data
    {
        public int m_objectId;
        public int m_eventId;
        public Hashtable m_params;

        public override EDataType Type { get { return EDataType.SceneObjectEvent; } }
    }
}
