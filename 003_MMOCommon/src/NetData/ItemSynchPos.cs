/*
 * Message data holding a position as three floats plus a rotation value kept in m_r; the empty
 * constructor sets all four to zero.
 */
using MMO.Common.Mathv;
namespace MMO.Common.NetData
{
    public class ItemSynchPos : Data
    {
        public float m_x;
        public float m_y;
        public float m_z;
        public float m_r;

        public override EDataType Type { get { return EDataType.ItemSynchPos; } }

        public ItemSynchPos()
            : this(0, 0, 0, 0)
        {
        }

        public ItemSynchPos(float x, float y, float z, float fRotate)
        {
            m_x = x;
            m_y = y;
            m_z = z;
            m_r = fRotate;
        }
    }
}
