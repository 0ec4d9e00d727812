using System.Collections.Generic;

namespace MMO.Common.NetData
{
    /// <summary>
    /// An item came into the client's interest area.
    /// </summary>
    public class ItemSubscribed : Data
    {
        public byte m_interestAreaId;
        public int m_itemId;
        public byte m_itemType;
        public float m_positionX;
        public float m_positionY;
        public float m_positionZ;
        public float m_rotation;
        public int m_propertiesRevision;
        /// <summary>
        /// Id of the avatar the item belongs to.
        /// </summary>
        public int m_avatarsItemId;
        public ItemReplicationSnapshot m_replication;
        /// <summary>
        /// The equipment of an avatar, by slot (ForeignItem builds its inventory from it).
        /// </summary>
        public Dictionary<int, ItemEquipmentSlotInfo> m_equip;

        public override EDataType Type { get { return EDataType.ItemSubscribed; } }
    }
}
