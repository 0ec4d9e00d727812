/*
 * Locally controlled avatar whose IsMine is always true. Look, move, jump and explosion requests
 * are sent straight to the server as operations with no completion callback, and each returns true
 * without waiting for a reply. Attacks are checked locally first and handed to the weapon in the
 * chosen slot.
 */
using MMO.Client.Unity;
using MMO.Client.Unity.Operations;
using MMO.Common;
using System.Collections.Generic;
using UnityEngine;

namespace MMO.Client.Unity.Items
{
    public class MyItem : AvatarItem
    {
        public override bool IsMine
        {
            get
            {
                return true;
            }
        }

        public MyItem(int id, EItemType type, NetGame game, System.Collections.Generic.Dictionary<int, ItemEquipmentSlotInfo> equip)
            : base(id, type, game, equip)
        {

        }

        public override bool RequestLookToPoint(Vector3 vTargetPos)
        {
            LookToPoint.SendRequest(Game, this, vTargetPos, null);
            return true;
        }

        public override bool RequestMove(float movePower, float rotatePower, Vector3 pos)
        {
            Move.SendRequest(Game, movePower, rotatePower, pos, null);
            return true;
        }

        public override bool RequestJump()
        {
            Cl2Sv_Jump.SendRequest(Game, null);
            return true;
        }

        public bool TryAttack(int iSlotId, Vector3 vSpawnPos, Vector3 vDir)
        {
            // Returns false if the slot id is unknown or the slot holds no weapon; otherwise the
            // weapon's own TryAttack result decides.
            var slot = Inventory.GetSlot(iSlotId) as InventorySlot;
            if (slot == null)
                return false;

            if (slot.Weapon == null)
                return false;

            return slot.Weapon.TryAttack(vSpawnPos, vDir, iSlotId, true, -1, 0);
        }

        /// <summary>
        /// Create explosion
        /// </summary>
        /// <param name="vPos"></param>
        /// <param name="bulletId"></param>
        /// <returns></returns>
        public bool TryCreateExplosion(Vector3 vPos, int bulletId, int targetItemId = -1, int weaponId = -1)
        {
            // The optional target and weapon ids default to -1 and are passed on unchanged.
            CreateExplosion.SendRequest(Game, this, vPos, bulletId, targetItemId, weaponId, null);
            return true;
        }
    }
}
