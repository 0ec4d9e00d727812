using System;

namespace MMO.Common.Mathv
{
    /// <summary>
    /// Engine-free 4d vector (colours in item properties).
    /// </summary>
    [Serializable]
    public class Vec4
    {
        public float x;
        public float y;
        public float z;
        public float w;
    }
}
