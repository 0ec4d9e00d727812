/*
 * Declares a data store made of one long-keyed dictionary per table, plus a row class per table
 * whose columns are Variant-wrapped values that start out null. Data holds one dictionary for each
 * of the 31 row classes declared here, all empty when a Data is created. ReplicateTables carries
 * nine of those tables with a version string; it can be turned into JSON or pushed into a Data
 * instance by swapping dictionary references. The other files read rows from StaticDb.Instance
 * tables with these names by key, then read columns through .Value, so a row and its columns must
 * be filled before they are read.
 */
using System;
using System.Collections.Generic;
using Sql2Cs;

namespace StaticData
{
    public partial class Data
    {
        /// <summary>
        /// Public, static and writable, so it can be replaced at run time; ReplicateTables copies
        /// it in a field initializer, so only objects created after a change carry the new value.
        /// </summary>
        public static string DATA_VERSION = "1/21/2019 1:45:37 PM";

        /// <summary>
        /// Groups nine of Data's tables (bullet, interactor, vehicle, weapon, exp_info, levelup,
        /// weapon_upgrade, box, bundles) with a version string; the bundle can be serialized with
        /// ToJSON or installed into a Data instance with OwerrideDbTables.
        /// </summary>
        public class ReplicateTables
        {
            /// <summary>
            /// Holds DATA_VERSION as it was when this object was created; reassigning it later
            /// changes only this instance.
            /// </summary>
            public string m_version = DATA_VERSION;

            /// <summary>
            /// Each field here has the same name and type as a Data field, which is what lets
            /// OwerrideDbTables pair them one to one; all start empty.
            /// </summary>
            public Dictionary<long, bullet> bullet = new Dictionary<long, bullet>();
            public Dictionary<long, interactor> interactor = new Dictionary<long, interactor>();
            public Dictionary<long, vehicle> vehicle = new Dictionary<long, vehicle>();
            public Dictionary<long, weapon> weapon = new Dictionary<long, weapon>();
            public Dictionary<long, exp_info> exp_info = new Dictionary<long, exp_info>();
            public Dictionary<long, levelup> levelup = new Dictionary<long, levelup>();
            public Dictionary<long, weapon_upgrade> weapon_upgrade = new Dictionary<long, weapon_upgrade>();
            public Dictionary<long, box> box = new Dictionary<long, box>();
            public Dictionary<long, bundles> bundles = new Dictionary<long, bundles>();

            /// <summary>
            /// Assigns dictionary references rather than copying entries: afterwards db and this
            /// object share the same nine dictionaries, so adding or removing rows through either
            /// shows in both. The dictionaries db held for these tables are dropped from db, and
            /// its other 22 tables are left as they were. A null db throws NullReferenceException
            /// on the first assignment.
            /// </summary>
            public void OwerrideDbTables(Data db)
            {
                db.bullet = bullet;
                db.interactor = interactor;
                db.vehicle = vehicle;
                db.weapon = weapon;
                db.exp_info = exp_info;
                db.levelup = levelup;
                db.weapon_upgrade = weapon_upgrade;
                db.box = box;
                db.bundles = bundles;
            }

            /// <summary>
            /// Passes this whole ReplicateTables object, not a single table, to JSON.Serialize and
            /// returns its result unchanged.
            /// </summary>
            public string ToJSON()
            {
                return JSON.Serialize(this);
            }
        } // class ReplicateTables

        /// <summary>
        /// Does nothing itself: every table is created empty by its field initializer, which runs
        /// before this body, so a new Data holds 31 empty dictionaries and no rows.
        /// </summary>
        public Data()
        {
        }

        /// <summary>
        /// Tables are keyed by long; callers that look up with an int, as PlayerUtils and the
        /// upgrade classes do, get an implicit widening, and the indexer throws
        /// KeyNotFoundException for an absent key.
        /// </summary>
        public Dictionary<long, account> account = new Dictionary<long, account>();
        public Dictionary<long, account_event_types> account_event_types = new Dictionary<long, account_event_types>();
        public Dictionary<long, account_settings> account_settings = new Dictionary<long, account_settings>();
        public Dictionary<long, bans> bans = new Dictionary<long, bans>();
        public Dictionary<long, box> box = new Dictionary<long, box>();
        public Dictionary<long, box_drop> box_drop = new Dictionary<long, box_drop>();
        public Dictionary<long, bullet> bullet = new Dictionary<long, bullet>();
        public Dictionary<long, bullet_trajectory> bullet_trajectory = new Dictionary<long, bullet_trajectory>();
        public Dictionary<long, bullet_type> bullet_type = new Dictionary<long, bullet_type>();
        public Dictionary<long, bundles> bundles = new Dictionary<long, bundles>();
        public Dictionary<long, bundles_purchased> bundles_purchased = new Dictionary<long, bundles_purchased>();
        public Dictionary<long, clan> clan = new Dictionary<long, clan>();
        public Dictionary<long, custom_item> custom_item = new Dictionary<long, custom_item>();
        public Dictionary<long, events_log> events_log = new Dictionary<long, events_log>();
        public Dictionary<long, exp_info> exp_info = new Dictionary<long, exp_info>();
        public Dictionary<long, friends> friends = new Dictionary<long, friends>();
        public Dictionary<long, inapp> inapp = new Dictionary<long, inapp>();
        public Dictionary<long, interactor> interactor = new Dictionary<long, interactor>();
        public Dictionary<long, item> item = new Dictionary<long, item>();
        public Dictionary<long, level2killxp> level2killxp = new Dictionary<long, level2killxp>();
        public Dictionary<long, levelup> levelup = new Dictionary<long, levelup>();
        public Dictionary<long, sales> sales = new Dictionary<long, sales>();
        public Dictionary<long, special_offers> special_offers = new Dictionary<long, special_offers>();
        public Dictionary<long, storage> storage = new Dictionary<long, storage>();
        public Dictionary<long, text> text = new Dictionary<long, text>();
        public Dictionary<long, vehicle> vehicle = new Dictionary<long, vehicle>();
        public Dictionary<long, weapon> weapon = new Dictionary<long, weapon>();
        public Dictionary<long, weapon_slot_type> weapon_slot_type = new Dictionary<long, weapon_slot_type>();
        public Dictionary<long, weapon_type> weapon_type = new Dictionary<long, weapon_type>();
        public Dictionary<long, weapon_upgrade> weapon_upgrade = new Dictionary<long, weapon_upgrade>();
        public Dictionary<long, week_xp_event> week_xp_event = new Dictionary<long, week_xp_event>();
    } // class

    /// <summary>
    /// Like every row class in this file, marked [Serializable] and made of Variant fields that
    /// start null; a column that was never assigned is a null reference, so reading its .Value
    /// throws NullReferenceException.
    /// </summary>
    [Serializable]
    public class events_log
    {
        public Variant<Int32> id = null;
        public Variant<Int32> event_id = null;
        public Variant<DateTime> time = null;
        public Variant<Int32> account_id = null;
    } // class events_log

    /// <summary>
    /// Looked up by level in PlayerUtils: exp_winner, exp_looser, gold_winner and gold_looser are
    /// returned directly for the player's own level, while exp and gold are read at the target's
    /// level by CalcRewardMult and CalcRewardMultGold.
    /// </summary>
    [Serializable]
    public class exp_info
    {
        public Variant<Int32> id = null;
        public Variant<Int32> exp = null;
        public Variant<Int32> gold = null;
        public Variant<Int32> exp_winner = null;
        public Variant<Int32> exp_looser = null;
        public Variant<Int32> gold_winner = null;
        public Variant<Int32> gold_looser = null;
    } // class exp_info

    [Serializable]
    public class friends
    {
        public Variant<Int32> id = null;
        public Variant<Int32> first = null;
        public Variant<Int32> second = null;
    } // class friends

    /// <summary>
    /// Declares no columns, as do account, account_event_types, account_settings, bans, box_drop,
    /// bullet_trajectory, bullet_type, bundles, bundles_purchased, clan and custom_item; their
    /// tables can only hold rows with no data.
    /// </summary>
    [Serializable]
    public class inapp
    {
    } // class inapp

    [Serializable]
    public class interactor
    {
        public Variant<Int32> id = null;
        public Variant<String> name = null;
        public Variant<Int32> max_stack = null;
        public Variant<Int32> is_damage = null;
    } // class interactor

    /// <summary>
    /// WeaponUpgradesInfo reuses the five upgrade_* columns for weapon upgrade levels:
    /// upgrade_tower holds DAMAGE, upgrade_gun RANGE, upgrade_armor RELOAD, upgrade_track AMMO and
    /// upgrade_engine FIRE_RATE, with weapon_id naming the weapon row to upgrade. GetUpgradeLevel
    /// and the int overload of ApplyUpgrades both encode this mapping, so they must change
    /// together.
    /// </summary>
    [Serializable]
    public class item
    {
        public Variant<Int32> id = null;
        public Variant<Int32> storage_id = null;
        public Variant<Int32> vehicle_id = null;
        public Variant<Int32> upgrade_tower = null;
        public Variant<Int32> upgrade_gun = null;
        public Variant<Int32> upgrade_armor = null;
        public Variant<Int32> upgrade_engine = null;
        public Variant<Int32> upgrade_track = null;
        public Variant<Int32> weapon_id = null;
        public Variant<Int32> custom_item_id = null;
        public Variant<Int32> count = null;
    } // class item

    /// <summary>
    /// Has no id column: CalcRewardMult uses the caster's level as the dictionary key and then
    /// picks one of the eleven target_level_N columns by the target's level, so the table needs a
    /// row for each caster level that can occur.
    /// </summary>
    [Serializable]
    public class level2killxp
    {
        public Variant<Int32> caster_level = null;
        public Variant<Single> target_level_1 = null;
        public Variant<Single> target_level_2 = null;
        public Variant<Single> target_level_3 = null;
        public Variant<Single> target_level_4 = null;
        public Variant<Single> target_level_5 = null;
        public Variant<Single> target_level_6 = null;
        public Variant<Single> target_level_7 = null;
        public Variant<Single> target_level_8 = null;
        public Variant<Single> target_level_9 = null;
        public Variant<Single> target_level_10 = null;
        public Variant<Single> target_level_11 = null;
    } // class level2killxp

    /// <summary>
    /// Xp2Level treats xp as the threshold for reaching a row and returns that row's id column, so
    /// id is the level number it reports; the dictionary key and id need not match.
    /// </summary>
    [Serializable]
    public class levelup
    {
        public Variant<Int32> id = null;
        public Variant<String> name = null;
        public Variant<Int32> xp = null;
        public Variant<Single> box_gold_mult = null;
        public Variant<Int32> reward_gold = null;
        public Variant<Int32> reward_money = null;
        public Variant<Int32> reward_weapon_1 = null;
        public Variant<Int32> reward_weapon_2 = null;
        public Variant<Int32> reward_weapon_3 = null;
        public Variant<Int32> reward_weapon_4 = null;
        public Variant<Int32> reward_weapon_1_count = null;
        public Variant<Int32> reward_weapon_2_count = null;
        public Variant<Int32> reward_vip_add = null;
    } // class levelup

    [Serializable]
    public class sales
    {
        public Variant<Int32> id = null;
        public Variant<Int32> user_id = null;
        public Variant<Int32> small_x15 = null;
        public Variant<Int32> small_x20 = null;
        public Variant<Int32> medium_x15 = null;
        public Variant<Int32> medium_x20 = null;
        public Variant<Int32> big_x15 = null;
        public Variant<Int32> big_x20 = null;
        public Variant<Int32> big2_x15 = null;
        public Variant<Int32> big2_x20 = null;
        public Variant<Int32> ultra_x15 = null;
        public Variant<Int32> ultra_x20 = null;
    } // class sales

    [Serializable]
    public class special_offers
    {
        public Variant<Int32> id = null;
        public Variant<String> name = null;
        public Variant<String> ui_lable = null;
        public Variant<Int32> type = null;
        public Variant<String> place = null;
        public Variant<Int32> priority = null;
        public Variant<Int32> level_start = null;
        public Variant<Int32> level_end = null;
        public Variant<DateTime> begin_time = null;
        public Variant<DateTime> end_time = null;
        public Variant<String> value = null;
    } // class special_offers

    [Serializable]
    public class storage
    {
        public Variant<Int32> id = null;
        public Variant<Int32> auto1 = null;
        public Variant<Int32> auto2 = null;
        public Variant<Int32> pistol = null;
        public Variant<Int32> head = null;
        public Variant<Int32> body = null;
        public Variant<Int32> support = null;
        public Variant<Int32> grenade = null;
        public Variant<Int32> box_slot1 = null;
        public Variant<Int32> box_slot2 = null;
        public Variant<Int32> box_slot3 = null;
        public Variant<Int32> box_slot4 = null;
    } // class storage

    [Serializable]
    public class text
    {
        public Variant<Int32> id = null;
        public Variant<String> key = null;
        public Variant<String> ru = null;
        public Variant<String> en = null;
        public Variant<String> pl = null;
    } // class text

    /// <summary>
    /// UpgradesInfo reads price, upgrade_price_mult and upgrade_time_mult to cost vehicle upgrades,
    /// and its ApplyUpgrade methods change damage, attackspeed, hardness and speed in place on
    /// whichever row object they are given.
    /// </summary>
    [Serializable]
    public class vehicle
    {
        public Variant<Int32> id = null;
        public Variant<String> name = null;
        public Variant<Int32> price = null;
        public Variant<Int32> is_hard_price = null;
        public Variant<Int32> show_in_game = null;
        public Variant<Int32> speed = null;
        public Variant<Int32> hardness = null;
        public Variant<Int32> attackspeed = null;
        public Variant<Int32> damage = null;
        public Variant<Single> upgrade_price_mult = null;
        public Variant<Single> upgrade_time_mult = null;
        public Variant<Single> gold_mult = null;
        public Variant<Int32> level = null;
        public Variant<Int32> type = null;
        public Variant<Int32> grade = null;
        public Variant<Int32> parts_to_craft = null;
        public Variant<Int32> can_buy = null;
        public Variant<Int32> enable = null;
        public Variant<Int32> view_id = null;
        public Variant<Int32> armored_weapon_id = null;
        public Variant<Int32> armored_sec_weapon_id = null;
    } // class vehicle

    /// <summary>
    /// WeaponUpgradesInfo reads cooldown, reload_time and bullets_storage as base values for the
    /// FIRE_RATE, RELOAD and AMMO upgrades, and ApplyUpgrades writes the upgraded results into a
    /// copy of a weapon row rather than into the row passed in.
    /// </summary>
    [Serializable]
    public class weapon
    {
        public Variant<Int32> id = null;
        public Variant<String> name = null;
        public Variant<Single> cooldown = null;
        public Variant<Single> reload_time = null;
        public Variant<Int32> bullets_per_attack = null;
        public Variant<Single> bullets_spawn_delay = null;
        public Variant<Int32> bullets_count = null;
        public Variant<Int32> bullets_storage = null;
        public Variant<Single> bullets_regen_time = null;
        public Variant<Int32> energy_cost = null;
        /// <summary>
        /// Key into the bullet table; GetCurrValue and GetAdditionValuePerLevel follow it to the
        /// bullet row that supplies base power and speed.
        /// </summary>
        public Variant<Int32> bullet_id = null;
        public Variant<Int32> weapon_type_id = null;
        public Variant<Single> scatter = null;
        public Variant<Single> scatter_in_move = null;
        public Variant<Int32> weapon_slot_type_id = null;
        public Variant<Int32> show_in_game = null;
        public Variant<Single> shoot_delay = null;
        public Variant<Single> reticle_zoom = null;
        public Variant<Int32> can_move = null;
        public Variant<Int32> can_rotate = null;
        public Variant<Single> move_speed_mult = null;
        public Variant<Int32> price = null;
        public Variant<Int32> is_hard_price = null;
        public Variant<Int32> buy_count = null;
        public Variant<String> description = null;
        public Variant<Int32> level = null;
        public Variant<Int32> upgrade_time = null;
        public Variant<Int32> upgrade_time_add = null;
        public Variant<Single> upgrade_price_mult = null;
        public Variant<Int32> is_consumable = null;
        public Variant<Int32> is_upgradable = null;
    } // class weapon

    [Serializable]
    public class weapon_slot_type
    {
        public Variant<Int32> id = null;
        public Variant<String> name = null;
    } // class weapon_slot_type

    [Serializable]
    public class weapon_type
    {
        public Variant<Int32> id = null;
        public Variant<String> name = null;
    } // class weapon_type

    /// <summary>
    /// GetWeaponUpgradeDbRow finds a row by weapon_id and upgrade_level together, ignoring the
    /// dictionary key, and the weapon pricing methods read price and time from it; if two rows
    /// share a pair, the first one enumerated wins.
    /// </summary>
    [Serializable]
    public class weapon_upgrade
    {
        public Variant<Int32> id = null;
        public Variant<Int32> weapon_id = null;
        public Variant<Int32> upgrade_level = null;
        public Variant<Int32> price = null;
        public Variant<Int32> time = null;
    } // class weapon_upgrade

    [Serializable]
    public class week_xp_event
    {
        public Variant<Int32> id = null;
        public Variant<Int32> account_id = null;
        public Variant<Int32> xp = null;
        public Variant<String> name = null;
    } // class week_xp_event

    [Serializable]
    public class account
    {
    } // class account

    [Serializable]
    public class account_event_types
    {
    } // class account_event_types

    [Serializable]
    public class account_settings
    {
    } // class account_settings

    [Serializable]
    public class bans
    {
    } // class bans

    /// <summary>
    /// open_time is in seconds.
    /// </summary>
    [Serializable]
    public class box
    {
        public Variant<Int32> open_time = null;
    } // class box

    [Serializable]
    public class box_drop
    {
    } // class box_drop

    /// <summary>
    /// speed times life_time is the bullet's range. power is the damage, raised by the DAMAGE
    /// weapon upgrade, and speed by the RANGE upgrade.
    /// </summary>
    [Serializable]
    public class bullet
    {
        /// <summary>
        /// GetAdditionValuePerLevel compares speed against 100 to choose the RANGE step: above 100
        /// each level adds 4, otherwise 2.
        /// </summary>
        public Variant<Single> speed = null;
        public Variant<Single> life_time = null;
        public Variant<Single> explosion_radius = null;
        /// <summary>
        /// Base for DAMAGE: each upgrade level adds 6% of this stored value, so power 50 gains 3
        /// per level.
        /// </summary>
        public Variant<Single> power = null;
    } // class bullet

    [Serializable]
    public class bullet_trajectory
    {
    } // class bullet_trajectory

    [Serializable]
    public class bullet_type
    {
    } // class bullet_type

    [Serializable]
    public class bundles
    {
    } // class bundles

    [Serializable]
    public class bundles_purchased
    {
    } // class bundles_purchased

    [Serializable]
    public class clan
    {
    } // class clan

    [Serializable]
    public class custom_item
    {
    } // class custom_item
} // namespace StaticData
