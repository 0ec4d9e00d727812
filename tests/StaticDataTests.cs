/*
 * Checks the static data layer against the shipped tables: loading through StaticDb.Instance, the
 * JSON round trip of the replicated tables, conversion between inventory items and DB rows, and
 * the level, reward and upgrade formulas in PlayerUtils, UpgradesInfo and WeaponUpgradesInfo.
 * Every test reads the shared StaticDb.Instance, so a test that adds a row removes it in a finally
 * block to keep later tests on the shipped data. The expected numbers depend on fixed rows, so
 * changing a shipped row means recomputing these expectations. Lookups of absent ids are expected
 * to throw KeyNotFoundException, not fall back to a default.
 */
using System;
using System.Collections.Generic;
using MMO.Common.Operations;
using Sql2Cs;
using StaticData;
using StaticData.Player;
using StaticData.Upgrades;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Static data. Expected values are worked out by hand from the shipped rows in
    /// 004_StaticData/Resources/StaticDb.json and the formulas in the code.
    /// </summary>
    public class StaticDataTests : EngineTest
    {
        // The shipped tables, as the game reads them (level2killxp keyed by caster_level).
        [Fact]
        public void StaticDb_LoadsShippedTables()
        {
            Data db = StaticDb.Instance;
            Assert.Equal(57, db.vehicle[0].armored_weapon_id.Value);
            Assert.Equal(8, db.weapon[14].bullet_id.Value);
            Assert.Equal(120f, db.bullet[8].power.Value);
            Assert.Equal(1.8f, db.level2killxp[3].target_level_11.Value);
            Assert.Equal(10800, db.box[2].open_time.Value);
            Assert.Equal(11, db.levelup.Count);
            // Weapon 57 has no level, and the field itself is null; this differs from a present
            // Variant flagged IsNull.
            Assert.Null(db.weapon[57].level);
        }

        // The replicated tables go to JSON and back, then become the Data's own tables.
        [Fact]
        public void ReplicateTables_ToJsonAndOverride_SharesTablesWithData()
        {
            var sent = new Data.ReplicateTables();
            sent.weapon = StaticDb.Instance.weapon;
            // The second constructor argument marks the value as null; the assertions below show
            // that mark surviving serialization, while id keeps its value.
            sent.vehicle[1] = new vehicle { id = new Variant<int>(1), price = new Variant<int>(0, true) };

            // The version read back must equal Data.DATA_VERSION, so ToJSON stamps it into the
            // payload.
            var got = JSON.Deserialize<Data.ReplicateTables>(sent.ToJSON());
            Assert.Equal(Data.DATA_VERSION, got.m_version);
            Assert.Equal(8, got.weapon[14].bullet_id.Value);
            Assert.Null(got.weapon[57].level);
            Assert.True(got.vehicle[1].price.IsNull);
            Assert.False(got.vehicle[1].id.IsNull);

            var data = new Data();
            data.account[1] = new account();
            // The tables are handed over by reference (Assert.Same), so later edits to got's
            // tables also show in data.
            got.OwerrideDbTables(data);
            Assert.Same(got.weapon, data.weapon);
            Assert.Same(got.bundles, data.bundles);
            // account is not a replicated table, so data's own row survives the override.
            Assert.Single(data.account);
        }

        // An inventory item to a DB row and back; negative ids are marked null.
        [Fact]
        public void SItemInfo_ToDbItemAndBack_MarksNegativeIdsNull()
        {
            // A vehicle id of 0 is valid and must stay non-null; only negative ids count as
            // absent.
            var info = new SItemInfo { m_vehicleId = 0, m_weaponId = -1, m_customItemId = -1, m_count = -1,
                m_upgradeArmor = 1, m_upgradeEngine = 2, m_upgradeTower = 3, m_upgradeTrack = 4, m_upgradeGun = 5 };

            // Weapon and custom-item ids of -1 become null columns, but a count of -1 is stored as
            // a value, because only the id columns get the null mark.
            item row = info.ToDbItem(7);
            Assert.Equal(7, row.id.Value);
            Assert.False(row.vehicle_id.IsNull);
            Assert.True(row.weapon_id.IsNull);
            Assert.True(row.custom_item_id.IsNull);
            Assert.False(row.count.IsNull);
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, new[] { row.upgrade_armor.Value, row.upgrade_engine.Value,
                row.upgrade_tower.Value, row.upgrade_track.Value, row.upgrade_gun.Value });

            // Reading the row back turns the null id columns into -1 again, and the sbyte upgrade
            // levels survive the int columns unchanged.
            var back = new SItemInfo(row);
            Assert.Equal((0, -1, -1, -1), (back.m_vehicleId, back.m_weaponId, back.m_customItemId, back.m_count));
            Assert.Equal(new sbyte[] { 1, 2, 3, 4, 5 }, new[] { back.m_upgradeArmor, back.m_upgradeEngine,
                back.m_upgradeTower, back.m_upgradeTrack, back.m_upgradeGun });
        }

        // Levelup thresholds 0, 100, 250 ... 4000 for levels 1 to 11.
        [Theory]
        [InlineData(-5, 1)]
        [InlineData(99, 1)]
        [InlineData(100, 2)]
        [InlineData(3999, 10)]
        [InlineData(4000, 11)]
        public void Xp2Level_LastThresholdReached(int xp, int level)
        {
            // The level is the highest one whose threshold xp has reached; xp below the first
            // threshold of 0 still gives level 1, and 3999 stops at level 10.
            Assert.Equal(level, PlayerUtils.Xp2Level(xp));
        }

        // exp_info row 3 holds winner 70 / looser 28 exp, winner 40 / looser 14 gold; row 3's gold is 3.
        [Fact]
        public void WinnerAndLooserRewards_FromOwnLevelRow()
        {
            Assert.Equal(70, PlayerUtils.CalcWinnerExp(3));
            Assert.Equal(28, PlayerUtils.CalcLooserExp(3));
            Assert.Equal(40, PlayerUtils.CalcWinnerGold(3));
            Assert.Equal(14, PlayerUtils.CalcLooserGold(3));
            // The expected 3 is the gold of exp_info row 3, as the comment above notes.
            Assert.Equal(3f, PlayerUtils.CalcRewardMultGold(9, 3));
            // Level 99 has no exp_info row, so the lookup throws instead of returning 0.
            Assert.Throws<KeyNotFoundException>(() => PlayerUtils.CalcWinnerExp(99));
        }

        // Target's exp (20, 25 ... 70) times level2killxp[myLevel].target_level_N; caster 1 has
        // 1.0 ... 2.0, caster 3 has 1.8 for target 11. Target 12 has no column: multiplier 1.
        [Theory]
        [InlineData(1, 1, 20f)]
        [InlineData(1, 2, 27.5f)]
        [InlineData(1, 3, 36f)]
        [InlineData(1, 4, 45.5f)]
        [InlineData(1, 5, 56f)]
        [InlineData(1, 6, 67.5f)]
        [InlineData(1, 7, 80f)]
        [InlineData(1, 8, 93.5f)]
        [InlineData(1, 9, 108f)]
        [InlineData(1, 10, 123.5f)]
        [InlineData(3, 11, 126f)]
        [InlineData(3, 12, 75f)]
        public void CalcRewardMult_TargetExpTimesKillMultiplier(int myLevel, int targetLvl, float expected)
        {
            var exp = StaticDb.Instance.exp_info;
            // Row 12 exists only for this test, so that target level 12 has an exp of 75 while
            // level2killxp has no column for it.
            exp[12] = new exp_info { exp = new Variant<int>(75) };
            try
            {
                // Worked example: caster 1 against target 2 gives 25 × 1.1 = 27.5; caster 3
                // against target 12 gives 75 × 1 = 75. The comparison allows 3 decimal places of
                // float error.
                Assert.Equal(expected, PlayerUtils.CalcRewardMult(myLevel, targetLvl), 3);
            }
            finally
            {
                // Runs even when the assertion fails, since the shared table outlives this test.
                exp.Remove(12);
            }
        }

        // Level 3 of 5 adds 60% of the bonus: tower damage +20%, gun attackspeed +10%, armor
        // hardness +20%, track hardness +10% and speed +5%, engine speed +10%.
        [Theory]
        [InlineData(EUpgradeType.TOWER, 100, 400, 1000, 112)]
        [InlineData(EUpgradeType.GUN, 100, 400, 1060, 100)]
        [InlineData(EUpgradeType.ARMOR, 100, 448, 1000, 100)]
        [InlineData(EUpgradeType.TRACK, 103, 424, 1000, 100)]
        [InlineData(EUpgradeType.ENGINE, 106, 400, 1000, 100)]
        public void ApplyUpgrade_RaisesItsFields(EUpgradeType type, int speed, int hardness, int attackspeed, int damage)
        {
            // Worked example: tower level 3 gives 60% of +20% = +12%, so damage goes from 100 to
            // 112; armor gives 400 × 1.12 = 448; every field an upgrade does not name must keep
            // its starting value.
            var rec = new vehicle { speed = new Variant<int>(100), hardness = new Variant<int>(400),
                attackspeed = new Variant<int>(1000), damage = new Variant<int>(100) };
            // The default arm covers ENGINE and any other enum value.
            Action<vehicle, int> apply = type switch
            {
                EUpgradeType.TOWER => UpgradesInfo.ApplyUpgradeTower,
                EUpgradeType.GUN => UpgradesInfo.ApplyUpgradeGun,
                EUpgradeType.ARMOR => UpgradesInfo.ApplyUpgradeArmor,
                EUpgradeType.TRACK => UpgradesInfo.ApplyUpgradeTrack,
                _ => UpgradesInfo.ApplyUpgradeEngine,
            };
            apply(rec, 3);
            Assert.Equal(new[] { speed, hardness, attackspeed, damage },
                new[] { rec.speed.Value, rec.hardness.Value, rec.attackspeed.Value, rec.damage.Value });
        }

        // Vehicle 0 has price 1000, price mult 1.5, time mult 1.0. Level 2: start price
        // 100 * 4 * 1.5 = 600, time 200 * 4 = 800 s, end price sqrt(800) = 28; level 0 ends at 1.
        [Fact]
        public void VehicleUpgradeCosts_FromVehicleRow()
        {
            Assert.Equal(600, UpgradesInfo.CalcStartPrice(2, 0));
            Assert.Equal(800, UpgradesInfo.CalcTimeSeconds(2, 0));
            // sqrt(800) is about 28.28, and the expected whole price is 28.
            Assert.Equal(28, UpgradesInfo.CalcEndPrice(2, 0));
            // At level 0 the price to finish is still 1, not 0.
            Assert.Equal(1, UpgradesInfo.CalcEndPrice(0, 0));
            // Vehicle 99 has no row, so the price lookup throws.
            Assert.Throws<KeyNotFoundException>(() => UpgradesInfo.CalcStartPrice(1, 99));
        }

        // Tower = damage, gun = range, armor = reload, track = ammo, engine = fire rate.
        [Theory]
        [InlineData(EWeaponUpgradeType.DAMAGE, 1)]
        [InlineData(EWeaponUpgradeType.RANGE, 2)]
        [InlineData(EWeaponUpgradeType.RELOAD, 3)]
        [InlineData(EWeaponUpgradeType.AMMO, 4)]
        [InlineData(EWeaponUpgradeType.FIRE_RATE, 5)]
        [InlineData((EWeaponUpgradeType)99, -1)]
        public void GetUpgradeLevel_ReadsItsColumn(EWeaponUpgradeType type, int level)
        {
            var it = new item { upgrade_tower = new Variant<int>(1), upgrade_gun = new Variant<int>(2),
                upgrade_armor = new Variant<int>(3), upgrade_track = new Variant<int>(4), upgrade_engine = new Variant<int>(5) };
            // An enum value with no column gives -1 rather than throwing.
            Assert.Equal(level, WeaponUpgradesInfo.GetUpgradeLevel(it, type));
        }

        // As BaseWeapon calls it. Weapon 14: cooldown 1.0, reload 3.0, storage 12; bullet 8:
        // speed 15, power 120. Damage 2: 120 + 7.2 * 2; range -3 (counts as 3): 15 + 2 * 3;
        // reload 4: 3.0 - 0.2 * 4; ammo 1: 12 + ceil(2.4); fire rate 5: 1.0 - 0.03 * 5.
        [Fact]
        public void ApplyUpgrades_GivesUpgradedCopies_OriginalsUnchanged()
        {
            weapon w = StaticDb.Instance.weapon[14];
            bullet b = StaticDb.Instance.bullet[8];
            // w and b go in by ref and come back as upgraded copies, so the shipped rows still
            // hold the base values checked below.
            WeaponUpgradesInfo.ApplyUpgrades(14, 2, -3, 4, 1, 5, ref w, ref b);

            Assert.Equal(134.4f, b.power.Value, 3);
            // The negative range level counts as 3: 15 + 2 × 3 = 21.
            Assert.Equal(21f, b.speed.Value, 3);
            Assert.Equal(2.2f, w.reload_time.Value, 3);
            // The ammo bonus 2.4 is rounded up: 12 + 3 = 15.
            Assert.Equal(15, w.bullets_storage.Value);
            Assert.Equal(0.85f, w.cooldown.Value, 3);
            // Fields that no upgrade changes are carried over into the copy.
            Assert.Equal(8, w.bullet_id.Value);

            Assert.Equal((1f, 3f, 12), (StaticDb.Instance.weapon[14].cooldown.Value,
                StaticDb.Instance.weapon[14].reload_time.Value, StaticDb.Instance.weapon[14].bullets_storage.Value));
            Assert.Equal((15f, 120f), (StaticDb.Instance.bullet[8].speed.Value, StaticDb.Instance.bullet[8].power.Value));

            // Weapon 999 has no row, so ApplyUpgrades throws before producing copies.
            Assert.Throws<KeyNotFoundException>(() => WeaponUpgradesInfo.ApplyUpgrades(999, 1, 1, 1, 1, 1, ref w, ref b));
        }
    }
}
