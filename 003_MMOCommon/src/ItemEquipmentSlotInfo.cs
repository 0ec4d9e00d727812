using System;

namespace MMO.Common
{
    /// <summary>
    /// What an equipment slot holds: the weapon, how many, its instance, ammo and upgrades.
    /// </summary>
    [Serializable]
    public class ItemEquipmentSlotInfo
    {
        public int m_weaponId;
        public int m_count;
        public int m_itemInstanceId;
        public ItemEquipmentWeaponParams m_params;
        public ItemEquipmentSlotUpgrades m_upgrades;
    }

    /// <summary>
    /// Bullets in the clip and in storage.
    /// </summary>
    [Serializable]
    public class ItemEquipmentWeaponParams
    {
        public int m_armoredBullets;
        public int m_storageBullets;
    }

    /// <summary>
    /// Upgrade level of each weapon parameter.
    /// </summary>
    [Serializable]
    public class ItemEquipmentSlotUpgrades
    {
        public int m_damage;
        public int m_range;
        public int m_reload;
        public int m_ammo;
        public int m_fireRate;
    }
}
