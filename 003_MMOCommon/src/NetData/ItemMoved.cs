using MMO.Common.Mathv;

namespace MMO.Common.NetData
{
    /// <summary>
    /// Server position of an item and the time step that brought it there.
    /// </summary>
    public class ItemMoved : Data
    {
        public int m_itemId;
        public byte m_itemType;
        public Vec3 m_position;
        public float m_dt;

        public override EDataType Type { get { return EDataType.ItemMoved; } }
    }
}
