using System;

namespace MMO.Common.Mathv
{
    /// <summary>
    /// Engine-free 4d vector (colours in item properties).
    /// </summary>
    [Serializable]
    public class Vec4
    {
    }
}
