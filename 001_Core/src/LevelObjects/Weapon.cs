/*
 * Represents a weapon pickup in the level: when an item is attached, the matching weapon model is
 * built under m_pivot. Its trigger collider tells any Player that enters or leaves it about the
 * pickup. Leaving the area is also reported to the local player when the item detaches or the
 * object is destroyed, so the player is not left pointing at a pickup that is gone.
 */
using UnityEngine;
using MMO.Client.Unity.Items;
using Core;
using Core.Weapon;

namespace LevelObjects
{
    public class Weapon : ItemView
    {
        public Transform m_pivot;

        public StaticData.weapon Record
        {
            get
            {
                MMO.Client.Unity.Items.Weapon item = Item as MMO.Client.Unity.Items.Weapon;
                return item.DbRecord;
            }
        }

        protected override void OnAttachItem()
        {
            MMO.Client.Unity.Items.Weapon item = Item as MMO.Client.Unity.Items.Weapon;


            // The model prefab is looked up in Factory.Instance.m_weapons by the item's database
            // id, and its m_spawnElerAngles give the resting rotation relative to the pivot.
            WeaponView view = Instantiate(Factory.Instance.m_weapons[item.DbRecord.id.Value].m_viewPref);

            view.transform.parent = m_pivot;
            view.transform.localPosition = Vector3.zero;
            view.transform.localRotation = Quaternion.Euler(view.m_spawnElerAngles.x, view.m_spawnElerAngles.y, view.m_spawnElerAngles.z);
            view.transform.localScale = Vector3.one;
        }

        protected override void OnDetachItem()
        {
            if (Game.Instance.Rules == null || Game.Instance.Rules.LocalPlayer == null)
            {
                return;
            }

            Game.Instance.Rules.LocalPlayer.OnExitFromPickUpArea(this);
        }

        /// <summary>
        /// These null checks matter during scene teardown, when GameRules.OnDestroy may already
        /// have cleared Game.Instance.Rules.
        /// </summary>
        private void OnDestroy()
        {
            if (Game.Instance.Rules == null)
            {
                return;
            }

            if (Game.Instance.Rules.LocalPlayer == null)
            {
                return;
            }

            Game.Instance.Rules.LocalPlayer.OnExitFromPickUpArea(this);
        }

        private void OnTriggerEnter(Collider col)
        {
            if (col == null)
            {
                return;
            }
            Player p = col.GetComponent<Player>();
            if (p == null)
            {
                return;
            }

            p.OnEnterToPickUpArea(this);
        }

        private void OnTriggerExit(Collider col)
        {
            if (col == null)
            {
                return;
            }
            Player p = col.GetComponent<Player>();
            if (p == null)
            {
                return;
            }
            p.OnExitFromPickUpArea(this);
        }
    }
}
