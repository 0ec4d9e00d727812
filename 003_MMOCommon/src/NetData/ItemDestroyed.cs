namespace MMO.Common.NetData
{
    public class ItemDestroyed : Data
    {
        public int m_itemId;
        public byte m_itemType;

        public override EDataType Type { get { return EDataType.ItemDestroyed; } }
    }
}
