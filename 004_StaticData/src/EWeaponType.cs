namespace StaticData
{
    /// <summary>
    /// weapon.weapon_type_id. BaseWeapon.TryAttack sends a bullet for types 1 and 3, a ray for 2
    /// and a client bullet for 5; a throwing weapon never fires through WeaponController and melee
    /// sends nothing, so they take other values.
    /// </summary>
    public enum EWeaponType
    {
        Throwing = 4,
        MELEE = 6,
    }
}
