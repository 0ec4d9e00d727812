using System;
using System.Collections.Generic;

namespace StaticData.Bonuses
{
    /// <summary>
    /// BonusGenerator.bonusType: which bonuses a generator draws from.
    /// </summary>
    public enum EBonusType
    {
        Weapon,
        SuperWeapon,
        Consumable,
        Any,
    }

    /// <summary>
    /// The weapons lying on the map, built from the weapon table on first use: every weapon with
    /// show_in_game, keyed by weapon id, listed under its type and under Any.
    /// </summary>
    public static class BonusDb
    {
        public static Dictionary<EBonusType, List<int>> m_type2bouse = new Dictionary<EBonusType, List<int>>();
        public static Dictionary<int, Bonus> m_bonuses = new Dictionary<int, Bonus>();

        static BonusDb()
        {
            foreach (EBonusType type in Enum.GetValues(typeof(EBonusType)))
                m_type2bouse[type] = new List<int>();

            foreach (weapon rec in StaticDb.Instance.weapon.Values)
            {
                if (rec.show_in_game.Value == 0)
                    continue;

                Bonus bonus = new Bonus();
                bonus.m_recordWeapon = rec;
                bonus.m_bulletStorage = rec.bullets_storage.Value;
                bonus.m_bAutoUse = rec.is_consumable.Value != 0;
                m_bonuses[rec.id.Value] = bonus;

                EBonusType bonusType = EBonusType.Weapon;
                if (bonus.m_bAutoUse)
                    bonusType = EBonusType.Consumable;
                else if (rec.weapon_slot_type_id.Value == (int)EWeaponSlotType.SlotType7)
                    bonusType = EBonusType.SuperWeapon;
                m_type2bouse[bonusType].Add(rec.id.Value);
                m_type2bouse[EBonusType.Any].Add(rec.id.Value);
            }
        }
    }
}
