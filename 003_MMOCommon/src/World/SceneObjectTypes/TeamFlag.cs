namespace MMO.Common.World.SceneObjectTypes
{
    /// <summary>
    /// Parameter keys of the flag's events: where the flag is and the item that holds it (-1 for
    /// none).
    /// </summary>
    public static class TeamFlag
    {
        public const string Pos = "pos";
        public const string Owner = "owner";
    }
}
