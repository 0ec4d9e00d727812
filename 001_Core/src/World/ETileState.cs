namespace World
{
    /// <summary>
    /// Shape a TileBrush shows. NONE is 0, the state of a brush that has no view yet, so the first
    /// UpdateTile always builds one.
    /// </summary>
    public enum ETileState
    {
        NONE,
        HOLE,
        FILL,
        CROSS,
        CROSS_T_UP,
        CROSS_T_DOWN,
        CROSS_T_LEFT,
        CROSS_T_RIGHT,
        END_UP,
        END_DOWN,
        END_LEFT,
        END_RIGHT,
        STRAIGHT_UP,
        STRAIGHT_LEFT,
        TURN_UP,
        TURN_DOWN,
        TURN_LEFT,
        TURN_RIGHT,
    }
}
