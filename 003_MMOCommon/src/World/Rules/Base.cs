namespace MMO.Common.World.Rules
{
    /// <summary>
    /// Item properties that every rule set keeps.
    /// </summary>
    public static class Base
    {
        public const string Property_ItemKills = "kills";
        public const string Property_ItemDeads = "deads";
    }
}
