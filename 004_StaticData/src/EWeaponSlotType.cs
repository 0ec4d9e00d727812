namespace StaticData
{
    /// <summary>
    /// weapon.weapon_slot_type_id: the avatar's inventory slot a weapon goes in, and the tank
    /// view's WeaponSlot of that type. Slot 0 holds the primary gun fired with the attack stick,
    /// slot 7 the super weapon; Slot1 carries the CTF flag, Slot5 the hat.
    /// </summary>
    public enum EWeaponSlotType
    {
        SlotType0 = 0,
        PRIMARY = SlotType0,
        Slot1 = 1,
        MELEE = 2,
        Slot5 = 5,
        Slot6 = 6,
        SlotType7 = 7,
    }
}
