using MMO.Common.Mathv;

namespace MMO.Common.NetData
{
    public class ItemLookToPoint : Data
    {
        public int m_itemId;
        public byte m_itemType;
        public Vec3 m_point;

        public override EDataType Type { get { return EDataType.ItemLookToPoint; } }
    }
}
