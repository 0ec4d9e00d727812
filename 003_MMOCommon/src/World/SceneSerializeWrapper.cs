using System;

namespace MMO.Common.World
{
    /// <summary>
    /// A whole scene, as IScene writes and reads it.
    /// </summary>
    [Serializable]
    public class SceneSerializeWrapper
    {
    }
}
