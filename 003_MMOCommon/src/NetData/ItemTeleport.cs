using MMO.Common.Mathv;

namespace MMO.Common.NetData
{
    public class ItemTeleport : Data
    {
        public int m_itemId;
        public byte m_itemType;
        public Vec3 m_position;

        public override EDataType Type { get { return EDataType.ItemTeleport; } }
    }
}
