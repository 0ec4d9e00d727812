/*
 * Serializable vehicle item record that converts to and from StaticData.item rows, plus a class of
 * sale flags. The item constructor reads the Value of each Variant column, and ToDbItem builds a
 * fresh item with each field wrapped back in a Variant.
 */
using System;
using MMO.Common.Mathv;
using MMO.Common.NetData;
using StaticData;
 
namespace MMO.Common.Operations
{
    [Serializable]
    public class SItemInfo
    {
        public int m_vehicleId;
        public sbyte m_upgradeArmor;
        public sbyte m_upgradeTower;
        public sbyte m_upgradeGun;
        public sbyte m_upgradeTrack;
        public sbyte m_upgradeEngine;
        public int m_weaponId; //--weapon_static_id
        public int m_customItemId; //--custom_item_id (-1 if empty)
        public int m_count; //--count for current custom item (or -1)

        public SItemInfo()
        {}

        /// <summary>
        /// The upgrade columns are ints cast to sbyte, so a level must lie in -128..127 to keep its
        /// value.
        /// </summary>
        public SItemInfo(StaticData.item item)
        {
            m_vehicleId = item.vehicle_id.Value;
            m_upgradeArmor = (sbyte)item.upgrade_armor.Value;
            m_upgradeEngine = (sbyte)item.upgrade_engine.Value;
            m_upgradeTower = (sbyte)item.upgrade_tower.Value;
            m_upgradeTrack = (sbyte)item.upgrade_track.Value;
            m_upgradeGun = (sbyte)item.upgrade_gun.Value;
            m_weaponId = item.weapon_id.Value;
            m_customItemId = item.custom_item_id.Value;
            m_count = item.count.Value;
        }

        

        /// <summary>
        /// id is stored with a false flag; the vehicle, weapon and custom item ids pass true when
        /// negative, so an m_customItemId of -1 passes true, while the upgrades and the count
        /// always pass false.
        /// </summary>
        public StaticData.item ToDbItem(int id)
        {
            StaticData.item item = new StaticData.item();
            item.id = new Sql2Cs.Variant<int>(id, false);
            item.vehicle_id = new Sql2Cs.Variant<int>(m_vehicleId, m_vehicleId < 0);
            item.upgrade_armor = new Sql2Cs.Variant<int>(m_upgradeArmor, false);
            item.upgrade_engine = new Sql2Cs.Variant<int>(m_upgradeEngine, false);
            item.upgrade_tower = new Sql2Cs.Variant<int>(m_upgradeTower, false);
            item.upgrade_track = new Sql2Cs.Variant<int>(m_upgradeTrack, false);
            item.upgrade_gun = new Sql2Cs.Variant<int>(m_upgradeGun, false);
            item.weapon_id = new Sql2Cs.Variant<int>(m_weaponId, m_weaponId < 0);
            item.custom_item_id = new Sql2Cs.Variant<int>(m_customItemId, m_customItemId < 0);
            item.count = new Sql2Cs.Variant<int>(m_count, false);
            return item;
        }
    }

    /// <summary>
    /// Ten independent bool flags with no behavior of their own.
    /// </summary>
    [Serializable]
    public class SalesInfo 
    {
        public bool small_x15;
        public bool small_x20;
        public bool medium_x15;
        public bool medium_x20;
        public bool big_x15;
        public bool big_x20;
        public bool big2_x15;
        public bool big2_x20;
        public bool ultra_x15;
        public bool ultra_x20;
    }

}
