/*
 * Client-side inventory that ties the shared inventory and slot logic to an avatar and to weapon
 * instances. Slot creation is overridden so each slot this inventory makes is the client
 * InventorySlot, and that slot builds a fresh BaseWeapon whenever its value is set, using the
 * inventory's avatar as the weapon owner.
 */
using MMO.Common;
using MMO.Common.NetData;
using MMO.Client.Unity.Weapon;

namespace MMO.Client.Unity.Items
{
    /// <summary>
    /// Inventory
    /// </summary>
    public class Inventory : MMO.Common.Inventory
    {
        /// <summary>
        /// Item owner
        /// </summary>
        public AvatarItem Owner
        {
            get;
            private set;
        }

        /// <summary>
        /// Weapons instances
        /// </summary>
        public BaseWeapon[] WeaponsBySlots
        {
            get
            {
                // Weapons are listed in the enumeration order of Slots, not indexed by slot id;
                // slots without a weapon give null entries.
                int i = 0;
                BaseWeapon[] weapons = new BaseWeapon[Slots.Count];

                foreach (var s in Slots)
                {
                    // CreateSlot below makes each slot of this inventory an InventorySlot, so the
                    // cast yields one.
                    var slot = s.Value as InventorySlot;
                    weapons[i] = slot.Weapon;
                    ++i;
                }

                return weapons;
            }
        }

        public Inventory(AvatarItem owner)
        {
            Owner = owner;
        }


        protected override MMO.Common.InventorySlot CreateSlot(int slotId)
        {
            // The slot id is not used; the slot only records its owning inventory.
            return new InventorySlot(this);
        }
    }

    public class InventorySlot : MMO.Common.InventorySlot
    {
        /// <summary>
        /// Weapon instance
        /// </summary>
        public BaseWeapon Weapon
        {
            get;
            private set;
        }

        public InventorySlot(MMO.Common.Inventory owner)
            : base(owner)
        {

        }

        /// <summary>
        /// On weapon changed
        /// </summary>
        /// <param name="value"></param>
        public override void SetValue(ItemEquipmentSlotInfo value)
        {
            if (value != null)
            {
                // A weapon id of zero or below marks an empty slot, so default slot infos leave
                // Weapon null.
                if (value.m_weaponId <= 0)
                    Weapon = null;
                else
                {
                    Weapon = new BaseWeapon(
                       value.m_weaponId,
                       (Owner as Inventory).Owner,
                       value.m_params.m_armoredBullets,
                       value.m_params.m_storageBullets,
                       value.m_upgrades);
                }
            }
            else
            {
                Weapon = null;
            }

            // The base value is stored after Weapon is rebuilt, including when value is null.
            base.SetValue(value);
        }
    }
}
