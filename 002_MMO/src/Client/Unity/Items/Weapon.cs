/*
 * Replicated weapon item in the world with no team, since Team always gives -1, and with its
 * static weapon record looked up by the snapshot's weapon id. No equipment is passed to the base,
 * so its Inventory stays null.
 */
using MMO.Common;
using MMO.Common.NetData;

namespace MMO.Client.Unity.Items
{
    /// <summary>
    /// Weapon info
    /// </summary>
    public class Weapon : ForeignItem
    {
        private StaticData.weapon m_record;

        /// <summary>
        /// Team of item
        /// </summary>
        public override int Team
        {
            get
            {
                return -1;
            }
        }

        /// <summary>
        /// DB record
        /// </summary>
        public StaticData.weapon DbRecord
        {
            get
            {
                return m_record;
            }
        }

        public Weapon(int id, EItemType type, NetGame game, int avatarItemId, ItemReplicationSnapshot replication)
            : base(id, type, game, avatarItemId, replication, null)
        {
            m_record = StaticDb.Instance.weapon[replication.m_weaponId];
        }
    }
}
