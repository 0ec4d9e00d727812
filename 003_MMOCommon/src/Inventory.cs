using System.Collections.Generic;

namespace MMO.Common
{
    /// <summary>
    /// Equipment slots by slot id, in slot order.
    /// </summary>
    public class Inventory
    {
        public SortedDictionary<int, InventorySlot> Slots { get; private set; }

        public Inventory()
        {
            Slots = new SortedDictionary<int, InventorySlot>();
        }

        /// <summary>
        /// False when the slot is already there.
        /// </summary>
        public bool TryAddSlot(int slotId)
        {
            if (Slots.ContainsKey(slotId))
                return false;
            Slots.Add(slotId, CreateSlot(slotId));
            return true;
        }

        /// <summary>
        /// Null when there is no such slot.
        /// </summary>
        public InventorySlot GetSlot(int slotId)
        {
            InventorySlot slot;
            Slots.TryGetValue(slotId, out slot);
            return slot;
        }

        protected virtual InventorySlot CreateSlot(int slotId)
        {
            return new InventorySlot(this);
        }
    }

    public class InventorySlot
    {
        public Inventory Owner { get; private set; }
        public ItemEquipmentSlotInfo Value { get; private set; }

        public InventorySlot(Inventory owner)
        {
            Owner = owner;
        }

        public virtual void SetValue(ItemEquipmentSlotInfo value)
        {
            Value = value;
        }
    }
}
