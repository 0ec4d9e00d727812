/*
 * Grid of ICell held in a three-dimensional array, with file Save and Load, point-to-cell lookup
 * and a neighbour test.
 */
using MMO.Common.Mathv;

namespace MMO.Common.World
{
    public interface IGrid
    {
        int Width {get;}
        int Height {get;}
        float CellSize {get;}
        Vec3 Pos {get;}
        ICell[,,] Cells {get;}

        bool Save(string strFileName);
        bool Load(string strFileName);
        ICell GetCell(Vec3 vPoint);
        bool IsNeighboring(ICell first, ICell second);
    }
}
