/*
 * Message data naming an item, a slot number and slot equipment info; Type returns its EDataType
 * tag, and the empty constructor leaves every field at its default.
 */
using MMO.Common.Mathv;
using System;
namespace MMO.Common.NetData
{
    public class ItemChangeWeaponInSlot : Data
    {
        public int m_itemId;
        public int m_slot;

        public ItemEquipmentSlotInfo m_value;

        public override EDataType Type { get { return EDataType.ItemChangeWeaponInSlot; } }

        public ItemChangeWeaponInSlot()
        {
        }

        public ItemChangeWeaponInSlot(int itemId, int slot, ItemEquipmentSlotInfo value)
        {
            m_itemId = itemId;
            m_slot = slot;
            m_value = value;
        }
    }
}
