/*
 * Message data reporting a bullet count for an item's one-byte slot, tagged by Type.
 */
namespace MMO.Common.NetData
{
    public class Sv2Cl_WeaponChangeBulletsCount : Data
    {
        public int m_itemId;
        public byte m_slot;
        public int m_bullectsCount;

        public override EDataType Type { get { return EDataType.Sv2Cl_WeaponChangeBulletsCount; } }

        public Sv2Cl_WeaponChangeBulletsCount()
        { }

        public Sv2Cl_WeaponChangeBulletsCount(int itemId, byte slot, int bulletsCount)
        {
            m_itemId = itemId;
            m_slot = slot;
            // The field is spelled m_bullectsCount, so code reading it must use that name.
            m_bullectsCount = bulletsCount;
        }
    }
}
