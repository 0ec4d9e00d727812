namespace StaticData
{
    /// <summary>
    /// weapon.weapon_type_id. BaseWeapon.TryAttack sends a bullet for types 1 and 3, a ray for 2
    /// and a client bullet for 5; melee sends nothing.
    /// </summary>
    public enum EWeaponType
    {
        Throwing = 3,
        MELEE = 4,
    }
}
