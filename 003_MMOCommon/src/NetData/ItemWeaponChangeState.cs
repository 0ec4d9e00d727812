/*
 * Message data pairing an item and a one-byte slot with a one-byte state and a float power, tagged
 * by Type; the empty constructor leaves all fields zero.
 */
namespace MMO.Common.NetData
{
    public class ItemWeaponChangeState : Data
    {
        public int m_itemId;
        public byte m_slot;
        public byte m_state;
        public float m_power;

        public override EDataType Type { get { return EDataType.ItemWeaponChangeState; } }

        public ItemWeaponChangeState()
        {
        }

        public ItemWeaponChangeState( int itemId, byte slot, byte state, float power )
        {
            m_itemId = itemId;
            m_slot = slot;
            m_state = state;
            m_power = power;
        }
    }
}
