/*
 * Client-side model of an avatar-like item that keeps an inventory of weapon slots and tracks
 * which weapon is active. The constructor wires two base-class events to one handler and, when
 * equipment is given, creates one slot per key and fills it. Server updates for a slot's contents,
 * weapon state or bullet count arrive through the overridden Change methods, which find the slot
 * by id and pass the data to its weapon. Listeners learn of slot changes and active-weapon changes
 * through the two public delegates.
 */
using MMO.Common;
using MMO.Common.NetData;
using MMO.Common.Operations;
using MMO.Common.World.Rules;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MMO.Client.Unity.Items
{
    public class AvatarItem : Item
    {
        /// <summary>
        /// Invoked after every slot content update from the server, even when the slot id was not
        /// found.
        /// </summary>
        public Action onChangeWeapon;
        /// <summary>
        /// Receives the new active weapon id whenever a property whose name contains "$wpn_atv"
        /// carries an int value.
        /// </summary>
        public Action<int> onChangeActiveWeapon;

        /// <summary>
        /// Player inventory
        /// </summary>
        public Inventory Inventory
        {
            get;
            private set;
        }

        /// <summary>
        /// Player is mine
        /// </summary>
        public override bool IsMine
        {
            get;
            set;
        }

        public int KillsStats
        {
            get
            {
                // Any value that is not a boxed int, including null, counts as 0; DeathStats below
                // follows the same rule.
                var kills = Property[Base.Property_ItemKills] as int?;
                if (kills != null)
                    return kills.Value;

                return 0;
            }
        }

        public int DeathStats
        {
            get
            {
                var deaths = Property[Base.Property_ItemDeads] as int?;
                if (deaths != null)
                    return deaths.Value;

                return 0;
            }
        }

        /// <summary>
        /// Active weapon id
        /// </summary>
        public int ActiveWeaponId
        {
            get;
            private set;
        }

        public AvatarItem(int id, EItemType type, NetGame game, Dictionary<int, ItemEquipmentSlotInfo> equip)
            : base(id, type, game)
        {
            PropertyChanged += OnPropChanged;
            SetProperty += OnSetProperty;

            // When equip is null no Inventory is created, and Inventory stays null for this item.
            if (equip != null)
            {
                Inventory = new Inventory(this);
                foreach (var e in equip)
                {
                    // The slot must exist before GetSlot can return it; setting its value is what
                    // builds the slot's weapon.
                    Inventory.TryAddSlot(e.Key);
                    var slot = Inventory.GetSlot(e.Key);
                    slot.SetValue(e.Value);
                }
            }
        }

        /// <summary>
        /// Replays every current property through OnPropChanged, so a full property set also
        /// refreshes ActiveWeaponId.
        /// </summary>
        void OnSetProperty(Item item)
        {
            foreach (var prop in Property.Keys)
            {
                OnPropChanged(item, prop as string, Property[prop]);
            }
        }

        public override void ChangeWeaponInSlot(ItemChangeWeaponInSlot data)
        {
            // An unknown slot id is skipped, but onChangeWeapon is still raised below.
            var slot = Inventory.GetSlot(data.m_slot);
            if (slot != null)
                slot.SetValue(data.m_value);

            // new weapons setup
            if (onChangeWeapon != null)
                onChangeWeapon();
        }

        public override void ChangeWeaponState(ItemWeaponChangeState data)
        {
            // The cast to the client InventorySlot exposes its Weapon; a missing slot or empty
            // weapon means the state change is dropped.
            var slot = Inventory.GetSlot(data.m_slot) as InventorySlot;
            if (slot != null)
            {
                if (slot.Weapon != null)
                {
                    slot.Weapon.ChangeState((EWeaponState)data.m_state, data.m_power);
                }
            }
        }

        public override void ChangeWeaponBullets(Sv2Cl_WeaponChangeBulletsCount data)
        {
            var slot = Inventory.GetSlot(data.m_slot) as InventorySlot;
            if (slot != null)
            {
                if (slot.Weapon != null)
                    slot.Weapon.ChangeBulletsFromSv(data.m_bullectsCount);
            }
        }

        /// <summary>
        /// Property changed
        /// </summary>
        /// <param name="item"></param>
        /// <param name="name"></param>
        private void OnPropChanged(Item item, string name, object val)
        {
            // This is a substring match, so any property name containing the marker counts;
            // non-int values leave ActiveWeaponId unchanged.
            if (name.Contains("$wpn_atv"))
            {
                var weaponId = val as int?;
                if (weaponId != null)
                {
                    ActiveWeaponId = weaponId.Value;

                    if (onChangeActiveWeapon != null)
                        onChangeActiveWeapon(ActiveWeaponId);
                }
            }
        }
    }
}
