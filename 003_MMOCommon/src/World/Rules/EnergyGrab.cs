namespace MMO.Common.World.Rules
{
    public static class EnergyGrab
    {
        /// <summary>
        /// Item property: the energy the item carries.
        /// </summary>
        public const string Property_Energy = "energy";
    }
}
