using System;

namespace MMO.Common.Mathv
{
    /// <summary>
    /// Integer index of a grid cell.
    /// </summary>
    [Serializable]
    public class Vector
    {
    }
}
