/*
 * Client model of a replicated projectile, built from a replication snapshot: it looks up its
 * static bullet record and keeps caster, weapon, slot, start direction and an optional target.
 * Team and Caster look the caster up among the game's avatars on each access, so they reflect
 * whether that avatar is still known. Ownership is taken from the caster when it is found.
 */
using MMO.Client.Unity;
using MMO.Common;
using MMO.Common.NetData;
using MMO.Common.Operations;
using UnityEngine;

namespace MMO.Client.Unity.Items
{
    public class Bullet : ForeignItem
    {
        /// <summary>
        /// Bullet info
        /// </summary>
        private StaticData.bullet m_record;

        /// <summary>
        /// Team of object
        /// </summary>
        public override int Team
        {
            // Gives -1 when the caster avatar is not currently known to the game.
            get
            {
                Item caster;
                if (Game.TryGetItem(EItemType.Avatar, m_casterId, out caster))
                {
                    return caster.Team;
                }

                return -1;
            }
        }

        /// <summary>
        /// Caster item
        /// </summary>
        public Item Caster
        {
            get
            {
                Item caster;
                if (Game.TryGetItem(EItemType.Avatar, m_casterId, out caster))
                {
                    return caster;
                }

                return null;
            }
        }

        /// <summary>
        /// Bullet db record
        /// </summary>
        public StaticData.bullet DbRecord
        {
            get
            {
                return m_record;
            }
        }

        /// <summary>
        /// Weapon db id
        /// </summary>
        public int WeaponDbId
        {
            get;
            private set;
        }

        /// <summary>
        /// Weapon slot id
        /// </summary>
        public int SlotId
        {
            get;
            private set;
        }

        /// <summary>
        /// Id of target item (enemy for creating explossion)
        /// </summary>
        public int TargetItemId
        {
            get;
            private set;
        }

        /// <summary>
        /// Target item
        /// </summary>
        public Item Target
        {
            get;
            private set;
        }

        /// <summary>
        /// Start forward, need for creating bullet trail
        /// </summary>
        public Vector3 StartForward
        {
            get;
            private set;
        }

        private int m_casterId;

        /// <summary>
        /// The type argument is not used; the base always receives EItemType.Bullet.
        /// </summary>
        public Bullet(int id, EItemType type, NetGame game, int avatarItemId, ItemReplicationSnapshot replication)
            : base(id, EItemType.Bullet, game, avatarItemId, replication, null)
        {
            // -1 means no target, and it stays so when the snapshot's target id is negative.
            TargetItemId = -1;

            // The snapshot's m_id field selects the row in the static bullet table.
            m_record = StaticDb.Instance.bullet[replication.m_id];
            m_casterId = replication.m_casterId;

            WeaponDbId = replication.m_weaponId;
            SlotId = replication.m_slotId;

            StartForward = new Vector3(replication.m_forward.x, replication.m_forward.y, replication.m_forward.z);

            // ForeignItem's constructor has already set m_bIsMine by comparing against the game
            // avatar id; a found caster's IsMine overrides it, otherwise that earlier value stays.
            m_bIsMine = Caster == null ? m_bIsMine : Caster.IsMine;

            if (replication.m_targetId >= 0)
            {
                TargetItemId = replication.m_targetId;

                Item target;
                // If the id is not a known avatar, Target stays null while TargetItemId still
                // holds the id.
                if (Game.TryGetItem(EItemType.Avatar, TargetItemId, out target))
                {
                    Target = target;
                }
            }
        }
    }
}
