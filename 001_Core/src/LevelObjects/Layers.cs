namespace LevelObjects
{
    /// <summary>
    /// Physics layers that the code sets by number.
    /// </summary>
    public enum Layers
    {
        ForeignPlayer = 10,
    }
}
