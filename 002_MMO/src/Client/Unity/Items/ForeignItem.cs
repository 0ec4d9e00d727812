/*
 * Avatar item replicated from the server whose IsMine flag is stored rather than fixed. It keeps
 * the snapshot it was created from and decides ownership by comparing the game's current avatar id
 * with the given avatar item id.
 */
using MMO.Common;
using MMO.Common.NetData;
using UnityEngine;

namespace MMO.Client.Unity.Items
{
    public class ForeignItem : AvatarItem
    {
        public override bool IsMine
        {
            get
            {
                return m_bIsMine;
            }
            set
            {
                m_bIsMine = value;
            }
        }

        /// <summary>
        /// Replication data
        /// </summary>
        public ItemReplicationSnapshot Replication
        {
            get;
            private set;
        }

        protected bool m_bIsMine = false;

        public ForeignItem(int id, EItemType type, NetGame game, int avatarItemId, ItemReplicationSnapshot replication, 
            System.Collections.Generic.Dictionary<int, ItemEquipmentSlotInfo> equip)
            :base(id, type, game, equip)
        {
            
            Replication = replication;

            // With no local avatar yet, the flag keeps its default of false.
            if (game.Avatar != null)
                m_bIsMine = game.Avatar.Id == avatarItemId;
        }
    }
}
