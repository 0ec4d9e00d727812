/*
 * A grid cell with a center, a world position, an index and an ECellType; IsInside tests whether a
 * point lies in the cell.
 */
using System;
using MMO.Common.Mathv;

namespace MMO.Common.World
{
    public enum ECellType
    {
        FREE,
        NOT_PASS
    }

    public interface ICell
    {
        Vec3      Center     {get;}
        Vec3      WorldPos   {get;}
        Vector    Index      {get;}
        ECellType Type       {get;}

        bool IsInside(Vec3 vPoint);
    }
}
