using Core;
using Core.Weapon;
using MMO.Client.Unity;
using MMO.Client.Unity.Items;
using UnityEngine;

namespace LevelObjects
{
    /// <summary>
    /// Scene view of a net item: Game attaches the item, the subclass subscribes to it in
    /// OnAttachItem and unsubscribes in OnDetachItem. The body model (m_view) is built by the
    /// subclass once the item's properties are known.
    /// </summary>
    public class ItemView : MMO.Client.Unity.Items.ItemView
    {
        private static readonly WeaponController[] s_noWeapons = new WeaponController[0];

        protected TankView m_view;
        protected AnimController m_animController = new AnimController();
        protected int m_hideAreaCount = 0;

        public TankView View { get { return m_view; } }

        public AnimController AnimController { get { return m_animController; } }

        public virtual WeaponController[] WeaponControllers { get { return s_noWeapons; } }

        public virtual IMovementController MovementCtrl { get { return null; } }

        public float MoveSpeed { get; set; }

        public float DamageMult { get; set; } = 1f;

        /// <summary>
        /// In fly mode the body hovers: the lift of BaseVehicleMovement keeps it about 10 units
        /// above the ground.
        /// </summary>
        public float FlyHeigth
        {
            get { return MovementCtrl != null && MovementCtrl.FlyMode ? 10f : 0f; }
        }

        /// <summary>
        /// Cover (TransparentTile) triggers can overlap, so cover is counted.
        /// </summary>
        public bool IsInHideArea { get { return m_hideAreaCount > 0; } }

        public void OnEnterToHideArea()
        {
            m_hideAreaCount++;
        }

        public void OnExitFromHideArea()
        {
            m_hideAreaCount = Mathf.Max(0, m_hideAreaCount - 1);
        }

        /// <summary>
        /// Links the item and this view both ways (the item's UserData points back at the
        /// transform), then lets the subclass subscribe.
        /// </summary>
        public void AttachItem(Item item)
        {
            Item = item;
            item.UserData = new ItemUserData() { m_unityObject = transform };
            OnAttachItem();
        }

        public void DetachItem()
        {
            if (Item == null)
                return;

            OnDetachItem();
            Item = null;
        }

        public void SetParachuteMode(bool enable)
        {
            MovementCtrl.SetParachuteMode(enable);
        }

        public virtual void OnCastBullet(Bullet bullet)
        {
        }

        protected virtual void OnAttachItem()
        {
        }

        protected virtual void OnDetachItem()
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnEnd()
        {
            DetachItem();
        }

        private void Start()
        {
            OnStart();
        }

        private void OnDestroy()
        {
            OnEnd();
        }
    }
}
