namespace MMO.Common.NetData
{
    /// <summary>
    /// An item left the client's interest area.
    /// </summary>
    public class ItemUnsubscribed : Data
    {
        public int m_itemId;
        public byte m_itemType;

        public override EDataType Type { get { return EDataType.ItemUnsubscribed; } }
    }
}
