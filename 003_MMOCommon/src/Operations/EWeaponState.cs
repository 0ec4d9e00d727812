namespace MMO.Common.Operations
{
    /// <summary>
    /// Weapon states: IDLE = 0, FIRE = 1 and RELOAD = 2.
    /// </summary>
    public enum EWeaponState
    {
        IDLE,
        FIRE,
        RELOAD,
    }
}
