using System;
using System.Collections.Generic;
using MMO.Common.Mathv;

namespace MMO.Common.World
{
    /// <summary>
    /// Flat snapshot of one scene object: placement, hierarchy, sibling objects and synced fields.
    /// </summary>
    [Serializable]
    public class SceneObjectSerializeWrapper
    {
        public int id;
        public int rulesType;
        public int parentId;
        public bool enabled;
        public bool updatable;
        public Vec3 pos;
        public Vec3 rot;
        public string type;
        public List<int> brothers;
        public List<SOPropertyWrapper> properties;
    }

    /// <summary>
    /// One synced field by name.
    /// </summary>
    [Serializable]
    public class SOPropertyWrapper
    {
        public string name;
        public object value;
    }

    /// <summary>
    /// A reference to another scene object by its id; -1 is none.
    /// </summary>
    [Serializable]
    public class SceneObjectId
    {
        public int id;
    }
}
