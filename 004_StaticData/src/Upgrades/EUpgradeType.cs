namespace StaticData.Upgrades
{
    /// <summary>
    /// The five vehicle upgrades, one per UpgradesInfo.ApplyUpgrade method and item column.
    /// </summary>
    public enum EUpgradeType
    {
        TOWER,
        GUN,
        ARMOR,
        TRACK,
        ENGINE,
    }
}
