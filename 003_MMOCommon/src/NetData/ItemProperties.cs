namespace MMO.Common.NetData
{
    /// <summary>
    /// The full property set of an item at the given revision.
    /// </summary>
    public class ItemProperties : Data
    {
        public int m_itemId;
        public byte m_itemType;
        public int m_revisionId;
        public ItemCustomProperties m_properties;

        public override EDataType Type { get { return EDataType.ItemProperties; } }
    }
}
