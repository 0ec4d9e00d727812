namespace StaticData.Upgrades
{
    /// <summary>
    /// The five weapon upgrades; WeaponUpgradesInfo.GetUpgradeLevel maps each to an item column.
    /// </summary>
    public enum EWeaponUpgradeType
    {
        DAMAGE,
        RANGE,
        RELOAD,
        AMMO,
        FIRE_RATE,
    }
}
