namespace MMO.Common.NetData
{
    /// <summary>
    /// Only the properties that changed, with the new revision.
    /// </summary>
    public class ItemPropertiesChanged : Data
    {
        public int m_itemId;
        public byte m_itemType;
        public int m_revisionId;
        public ItemCustomProperties m_newValues;

        public override EDataType Type { get { return EDataType.ItemPropertiesChanged; } }
    }
}
