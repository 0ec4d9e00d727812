namespace MMO.Common.NetData
{
    /// <summary>
    /// New EItemStates value of an item, as a byte.
    /// </summary>
    public class ItemChangeState : Data
    {
        public int m_itemId;
        public byte m_itemType;
        public byte m_state;

        public override EDataType Type { get { return EDataType.ItemChangeState; } }
    }
}
