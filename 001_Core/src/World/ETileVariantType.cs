namespace World
{
    /// <summary>
    /// Shape family a VariantTile replaces; NONE stands for the fill.
    /// </summary>
    public enum ETileVariantType
    {
        NONE,
        HOLE,
        STRAIGHT,
        CROSS,
        CROSS_T,
        END,
        TURN,
    }
}
