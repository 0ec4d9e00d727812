/*
 * Computes upgraded weapon and bullet stats, and the price and duration of weapon upgrades. Levels
 * come from an item row's upgrade_* columns; GetCurrValue adds or subtracts
 * GetAdditionValuePerLevel times that level from base values in StaticDb.Instance's weapon and
 * bullet tables, and ApplyUpgrades writes those results into copies of the records it is given.
 * Prices and times come from weapon_upgrade rows, and CalcEndPrice turns time left into a price
 * through TimePriceFunc.POINTS.
 */
using System;
using System.Reflection;
using Sql2Cs;

namespace StaticData.Upgrades
{
    public static class WeaponUpgradesInfo
    {
        /// <summary>
        /// MemberwiseClone is protected on object, so it is fetched once through reflection with
        /// NonPublic binding, letting static CloneRecord shallow-copy any object.
        /// </summary>
        private static readonly MethodInfo s_memberwiseClone =
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// Maps each upgrade type to its item column; an enum value outside these five returns -1.
        /// </summary>
        public static int GetUpgradeLevel(item weaponItem, EWeaponUpgradeType type)
        {
            switch (type)
            {
                case EWeaponUpgradeType.DAMAGE: return weaponItem.upgrade_tower.Value;
                case EWeaponUpgradeType.RANGE: return weaponItem.upgrade_gun.Value;
                case EWeaponUpgradeType.RELOAD: return weaponItem.upgrade_armor.Value;
                case EWeaponUpgradeType.AMMO: return weaponItem.upgrade_track.Value;
                case EWeaponUpgradeType.FIRE_RATE: return weaponItem.upgrade_engine.Value;
            }
            return -1;
        }
        /// <summary>
        /// Wraps loose levels in a throwaway item so the item-based overload can run; ammo goes to
        /// upgrade_track and fireRate to upgrade_engine, matching GetUpgradeLevel.
        /// </summary>
        public static void ApplyUpgrades(int weaponId, int damage, int range, int reload, int ammo, int fireRate, ref weapon weaponRec, ref bullet bulletRec)
        {
            item wpnItem = new item();
            wpnItem.weapon_id = new Variant<Int32> (weaponId, false);
            wpnItem.upgrade_tower = new Variant<Int32>(damage, false);
            wpnItem.upgrade_gun = new Variant<Int32>(range, false);
            wpnItem.upgrade_armor = new Variant<Int32>(reload, false);
            wpnItem.upgrade_engine = new Variant<Int32>(fireRate, false);
            wpnItem.upgrade_track = new Variant<Int32>(ammo, false);
            ApplyUpgrades(wpnItem, ref weaponRec, ref bulletRec);
        }
        /// <summary>
        /// Every written value is computed from the stored rows for weaponItem.weapon_id, not from
        /// the records passed in, so running this again on its own output gives the same stats
        /// rather than stacking. The caller's references are replaced by the copies and the
        /// original objects stay unchanged; bullets_storage is cast to int, dropping any fraction.
        /// </summary>
        public static void ApplyUpgrades(item weaponItem, ref weapon weaponRec, ref bullet bulletRec)
        {
            // Without copies, writing through .Value would change the Variant objects owned by the
            // passed records. A null record yields a null copy, and the assignments below then
            // throw NullReferenceException.
            var wcopy = WeaponRecCopy(weaponRec);
            var bcopy = BulletRecCopy(bulletRec);

            bcopy.power.Value = GetCurrValue(weaponItem,EWeaponUpgradeType.DAMAGE);
            bcopy.speed.Value = GetCurrValue(weaponItem, EWeaponUpgradeType.RANGE);
            wcopy.reload_time.Value = GetCurrValue(weaponItem, EWeaponUpgradeType.RELOAD);
            wcopy.bullets_storage.Value = (int)GetCurrValue(weaponItem, EWeaponUpgradeType.AMMO);
            
            wcopy.cooldown.Value = GetCurrValue(weaponItem, EWeaponUpgradeType.FIRE_RATE);
            
            // ---------------------------------------------
            // Copy back
            // ---------------------------------------------
            weaponRec = wcopy;
            bulletRec = bcopy;
        }

        public static weapon WeaponRecCopy(weapon source)
        {
            if (!typeof(weapon).IsSerializable)
            {
                throw new ArgumentException("The type must be serializable.", "source");
            }

            // Don't copy a null object, simply return the default for that object
            if (Object.ReferenceEquals(source, null))
            {
                return null;
            }

            return CloneRecord(source);
        }
        public static bullet BulletRecCopy(bullet source)
        {
            if (!typeof(bullet).IsSerializable)
            {
                throw new ArgumentException("The type must be serializable.", "source");
            }

            // Don't copy a null object, simply return the default for that object
            if (Object.ReferenceEquals(source, null))
            {
                return null;
            }

            return CloneRecord(source);
        }

        // Copies the record and each of its field objects, so the copy shares no mutable state with the source
        private static T CloneRecord<T>(T source) where T : class
        {
            // The shallow copy's fields still point at the source's Variant objects; the loop
            // gives the copy its own clone of each one so writes through .Value stay in the copy.
            var copy = (T)s_memberwiseClone.Invoke(source, null);
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                object value = field.GetValue(source);
                // Value types are already copied by the shallow clone and strings cannot be
                // changed, so only other reference fields are cloned, one level deep: anything
                // those objects reference stays shared.
                if (value != null && !field.FieldType.IsValueType && field.FieldType != typeof(string))
                    field.SetValue(copy, s_memberwiseClone.Invoke(value, null));
            }
            return copy;
        }

        /// <summary>
        /// Base value plus or minus the per-level step times the level: DAMAGE, RANGE and AMMO add,
        /// RELOAD and FIRE_RATE subtract with no lower bound. Power 50 at level 3 has step 3 and
        /// gives 59; reload_time 2.0 at level 3 gives 2.0 − 0.6 = 1.4.
        /// </summary>
        public static float GetCurrValue(item weaponItem, EWeaponUpgradeType type)
        {
            float level = Math.Abs(GetUpgradeLevel(weaponItem,type));
            float levelPlus = GetAdditionValuePerLevel(weaponItem, type);

            weapon weaponRec = StaticDb.Instance.weapon[weaponItem.weapon_id.Value];
            bullet bulletRec = StaticDb.Instance.bullet[weaponRec.bullet_id.Value];

            switch (type)
            {
                case EWeaponUpgradeType.DAMAGE: return bulletRec.power.Value + (levelPlus * level);
                case EWeaponUpgradeType.RANGE:
                    {
                        if (bulletRec.speed.Value > 100) //near
                            return bulletRec.speed.Value + (levelPlus * level);
                        else
                            return bulletRec.speed.Value + (levelPlus * level);
                    }
                case EWeaponUpgradeType.RELOAD: return weaponRec.reload_time.Value - (levelPlus * level);
                case EWeaponUpgradeType.AMMO: return weaponRec.bullets_storage.Value + (levelPlus * level);
                case EWeaponUpgradeType.FIRE_RATE: return weaponRec.cooldown.Value - (levelPlus * level);
                default: return -1;
            }
        }

        /// <summary>
        /// Size of one level's change: 6% of base power, 4 or 2 speed units depending on whether
        /// speed exceeds 100, a fixed 0.2 off reload_time, 20% of storage rounded up, and 3% of
        /// cooldown.
        /// </summary>
        public static float GetAdditionValuePerLevel(item weaponItem, EWeaponUpgradeType type)
        {
            weapon weaponRec = StaticDb.Instance.weapon[weaponItem.weapon_id.Value];
            bullet bulletRec = StaticDb.Instance.bullet[weaponRec.bullet_id.Value];

            switch (type)
            {
                case EWeaponUpgradeType.DAMAGE: return bulletRec.power.Value / 100f * 6f;
                case EWeaponUpgradeType.RANGE:
                    {
                        if (bulletRec.speed.Value > 100) //near
                            return 4f;
                        else
                            return 2f;
                    }
                case EWeaponUpgradeType.RELOAD: return 0.2f;
                // Storage 12 gives 2.4, rounded up to 3 bullets per level.
                case EWeaponUpgradeType.AMMO: return (float)Math.Ceiling(weaponRec.bullets_storage.Value * 0.2f);
                case EWeaponUpgradeType.FIRE_RATE: return weaponRec.cooldown.Value / 100f * 3f;
                default: return 0;
            }
        }

        /// <summary>
        /// Scans the whole weapon_upgrade table on each call and returns the first match in
        /// enumeration order, or null when the weapon has no row for that level.
        /// </summary>
        public static weapon_upgrade GetWeaponUpgradeDbRow(int weaponId, int level)
        {
            foreach (var weaponUpg in StaticDb.Instance.weapon_upgrade)
            {
                if (weaponUpg.Value.weapon_id.Value == weaponId &&
                    weaponUpg.Value.upgrade_level.Value == level)
                    return weaponUpg.Value;
            }
            return null;
        }
        public static int CalcStartPrice(item weaponItem, EWeaponUpgradeType type, int upgradeLevel = -1)
        {
            // A negative upgradeLevel, the default, means the level stored in the item; levels 0
            // and above 5 cost 0.
            if (upgradeLevel < 0)
                upgradeLevel = Math.Abs(GetUpgradeLevel(weaponItem,type));

            if (upgradeLevel == 0)
                return 0;

            if (upgradeLevel > 5)
                return 0;

            // With no matching row updateRow is null, and reading price throws
            // NullReferenceException.
            weapon_upgrade updateRow = GetWeaponUpgradeDbRow(weaponItem.weapon_id.Value, upgradeLevel);
            return updateRow.price.Value;
        }


        public static int CalcTimeSeconds(item weaponItem, EWeaponUpgradeType type)
        {
            var upgradeLevel = Math.Abs(GetUpgradeLevel(weaponItem, type));
            if (upgradeLevel == 0)
                return 0;

            weapon_upgrade updateRow = GetWeaponUpgradeDbRow(weaponItem.weapon_id.Value, upgradeLevel);
            return updateRow.time.Value;
        }

        /// <summary>
        /// Remaining time is interpolated linearly between the two POINTS around it: 1800 s left
        /// lies between 60 s (price 1) and 3600 s (price 20), so s = 1740 / 3540 ≈ 0.49 and the
        /// price 1 + 0.49 × 19 ≈ 10.3 is returned as 10. A finished or overdue upgrade costs 1.
        /// </summary>
        public static int CalcEndPrice(item weaponItem, EWeaponUpgradeType type, int timePassed)
        {
            var timeSeconds = CalcTimeSeconds(weaponItem, type);
            var timeStay = timeSeconds - timePassed;
            if (timeStay <= 0)
                return 1;

            for (int iCounter = 1; iCounter < TimePriceFunc.POINTS.Length; ++iCounter)
            {
                if (timeStay < TimePriceFunc.POINTS[iCounter].time)
                {
                    var from = TimePriceFunc.POINTS[iCounter-1];
                    var to = TimePriceFunc.POINTS[iCounter];

                    // Пропорция "насколько мы близки к границе?"
                    float s = (float)(timeStay - from.time) / (to.time - from.time);

                    // Выбрали диапазон и значения  "from" и "to"
                    return (int)(from.price + s * (to.price - from.price));
                }
            }
            // Reached when the remaining time is at or beyond the last point's time.
            return 100000;
        }
    }
}
