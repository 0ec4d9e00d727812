using System;
using System.Collections.Generic;

namespace MMO.Common.World
{
    /// <summary>
    /// A whole scene: its name and the snapshots of its objects.
    /// </summary>
    [Serializable]
    public class SceneSerializeWrapper
    {
        public string name;
        public List<SceneObjectSerializeWrapper> objects;
    }
}
