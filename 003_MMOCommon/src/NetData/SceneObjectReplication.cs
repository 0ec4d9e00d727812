using System.Collections;

namespace MMO.Common.NetData
{
    /// <summary>
    /// Changed synced fields of a scene object (or of the rules), by name.
    /// </summary>
    public class SceneObjectReplication : Data
    {
        public int m_objectId;
        public Hashtable m_properties;

        public override EDataType Type { get { return EDataType.SceneObjectReplication; } }
    }
}
