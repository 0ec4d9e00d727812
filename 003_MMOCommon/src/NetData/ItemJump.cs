/*
 * Message data holding an item id and a one-byte item type.
 */
namespace MMO.Common.NetData
{
    public class ItemJump : Data
    {
        public int m_itemId;
        public byte m_itemType;

        public override EDataType Type { get { return EDataType.ItemJump; } }

        /// <summary>
        /// Arguments go type first, so this yields m_itemType 0 and m_itemId -1.
        /// </summary>
        public ItemJump()
            : this(0, -1)
        {
        }

        public ItemJump(byte itemType, int itemId)
        {
            m_itemId = itemId;
            m_itemType = itemType;
        }
    }
}
