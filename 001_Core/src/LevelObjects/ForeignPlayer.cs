/*
 * Shows another player's tank on the client and drives it from the events of the networked item it
 * is attached to. OnAttachItem subscribes the handlers. Item_SetProperty then builds the label,
 * the tank view and the movement controller, marks the object as initialised, and replays the
 * current state and weapon setup. Each frame, Update feeds animation, move sounds, team colours
 * and hide-area concealment from the movement controller and the active weapon. Weapon controllers
 * sit in a slot-indexed array that Item_ChangeWepon reconciles with the inventory. Hide, Death and
 * Idle state changes switch the label, body, colliders, weapons and effects on or off.
 */
using System.Collections.Generic;
using UnityEngine;
using MMO.Client.Unity;
using MMO.Client.Unity.Items;
using MMO.Common;
using Core;
using Core.Weapon;
using MMO.Common.NetData;
using UI;

namespace LevelObjects
{
    public class ForeignPlayer : ItemView
    {
        #region Interface

        [SerializeField]
        public Utils.SoundLooper m_moveSounds;

        [SerializeField]
        public LayerMask m_weaponsRayMode;

        [SerializeField]
        public Transform m_lableAnchore;

        [SerializeField]
        public ObjectLable m_lablePref;      
        
        [SerializeField]
        public MeshRenderer m_circle;
    
        #endregion

        /// <summary>
        /// Becomes true only near the end of Item_SetProperty. Until then UpdateHpView and
        /// Item_LookingTo return without doing anything.
        /// </summary>
        private bool m_bInited = false;

        /// <summary>
        /// Created in Item_SetProperty, so it stays null until the item's properties arrive. Most
        /// handlers check it before use.
        /// </summary>
        private ObjectLable m_lable;

        public LevelObjects.AI.AiControll AiControll { get; private set; }

        /// <summary>
        /// The controller that MovementCtrl returns. Item_Moved, Item_OnJump and Item_LookingTo
        /// feed it, and Update, FixedUpdate and LateUpdate tick it.
        /// </summary>
        private ForeignMovement m_movement = new ForeignMovement();
        public override IMovementController MovementCtrl
        {
            get { return m_movement; }
        }

        public MMO.Common.EItemStates State
        {
            get { return Item.State; }
        }
        
        /// <summary>
        /// Indexed by inventory slot, the same index that bullet.SlotId and View.GetWeaponSlot use.
        /// Empty slots hold null.
        /// </summary>
        private Core.Weapon.WeaponController[] m_weaponControllers = new Core.Weapon.WeaponController[16];


        /// <summary>
        /// Normally changed through SetActiveWeapon, which unequips the previous controller before
        /// equipping the new one.
        /// </summary>
        public Core.Weapon.WeaponController ActiveWeapon { get; set; }

        public override WeaponController[] WeaponControllers
        {
            get
            {
                return m_weaponControllers;
            }
        }
        
        public void AnimateShoot(Bullet bullet)
        {
        }

        protected override void OnStart()
        {
            m_animController.Init(this);
        }

        protected override void OnEnd()
        {
            base.OnEnd();
        }
  
        /// <summary>
        /// Does nothing until Item_SetProperty has created m_view, and nothing once the game has
        /// ended.
        /// </summary>
        private void LateUpdate()
        {          
            if (m_view == null)
                return;

            if (Core.Game.Instance.IsEnd)
                return;
        
            m_movement.LateUpdate();
        }

        public override void OnEndGame()
        {
            if(m_moveSounds != null)
                m_moveSounds.StopLoop();
        }

        public void FixedUpdate()
        {
            if (Core.Game.Instance.IsEnd)
                return;
        
            if (MovementCtrl != null)
                MovementCtrl.FixedUpdate();
        }
        public void SetAiControll(LevelObjects.AI.AiControll controll)
        {
            AiControll = controll;
        }

        /// <summary>
        /// The guards leave a dead, inactive or not-yet-built avatar with its last animation and
        /// sound state.
        /// </summary>
        public void Update()
        {
            if (Core.Game.Instance.IsEnd)
                return;

            if (!gameObject.activeInHierarchy)
                return;

            if (m_view == null)
                return;

            if(State == MMO.Common.EItemStates.Death)
                return;

            m_movement.Update();

            if (ActiveWeapon != null)
            {
                m_animController.SetItemId(ActiveWeapon.AnimationItemId);
                // The reload pose shows only while the weapon is reloading and still has stored
                // bullets. With 0 stored bullets the reload pose is not shown, even during a
                // reload.
                m_animController.SetReload(ActiveWeapon.IsInReload && ActiveWeapon.BaseWeapon.StorageBulletsCount > 0);
                m_animController.SetFire(ActiveWeapon.IsInFire);
            }

            m_animController.UpdateSpeed(m_movement.CurrSpeed.magnitude);

            // The move loop plays only on the ground at a speed above 1. For example, a speed
            // magnitude of 0.5 stops the loop.
            if(m_movement.IsGrounded && m_movement.CurrSpeed.magnitude > 1)
            {
                m_moveSounds.StartLoop();
            }
            else
            {
                m_moveSounds.StopLoop();
            }

            if (m_movement.IsGrounded)
                m_animController.SetGrounded(true);
            else
                m_animController.SetGrounded(false);

            bool bLockPos = false;

            // A last move request above 0.7 counts as locked. The weapon is then unequipped and
            // the animation item id is forced to 0, overriding the value set above, and move
            // sounds play at pitch 1.2.
            if(MovementCtrl != null && MovementCtrl.OldRequestMove > 0.7f)
            {
                bLockPos = true;
            }
        
            if(bLockPos)
            {
                m_animController.SetItemId(0);

                if (ActiveWeapon != null && ActiveWeapon.IsEquipped)
                    ActiveWeapon.UnEquipped();

                m_moveSounds.Audio.pitch = 1.2f;
            }
            else
            {
                m_moveSounds.Audio.pitch = 1f;

                if (ActiveWeapon != null)
                    m_animController.SetItemId(ActiveWeapon.AnimationItemId);

                // Re-equips the active weapon on the view's active-weapon transform once the lock
                // ends.
                if (ActiveWeapon != null && !ActiveWeapon.IsEquipped)
				    ActiveWeapon.Equipped(View.m_activeWeapon.transform, m_weaponsRayMode.value);
            }       
        
            // The avatar counts as an enemy only when the local player and its item exist and
            // their teams differ. In every other case, including before the local player exists,
            // it gets the friendly label and own-team colour.
            if (m_lable != null && Game.Instance.Rules.LocalPlayer != null && Game.Instance.Rules.LocalPlayer.Item != null &&
                Game.Instance.Rules.LocalPlayer.Item.Team != Item.Team)
            {
                m_lable.IsEnemy = true;
                m_circle.material.color = Factory.Instance.m_enemyTeamColor;           
            }else
            { 
                if (m_lable != null)
                    m_lable.IsEnemy = false;
                m_circle.material.color = Factory.Instance.m_myTeamColor;    
            }

            // Concealment applies only in Idle, while m_hideAreaCount is above 0 and the local
            // player's item is known. Avatars on the local player's team are never hidden here.
            if (State == EItemStates.Idle && m_hideAreaCount > 0 && Game.Instance.Rules.LocalPlayer != null && Game.Instance.Rules.LocalPlayer.Item != null)
            {
                if (Item.Team != Game.Instance.Rules.LocalPlayer.Item.Team)
                {                
                    bool bHide = true;

                    // The enemy is hidden unless some avatar of another team, the local player
                    // included, is within 25 units. For example, at 30 units from every opposing
                    // avatar it is hidden; at 24 units from one of them it is shown.
                    foreach (KeyValuePair<int, MMO.Client.Unity.Item> pair in NetGame.Instance.Items[EItemType.Avatar])
                    {
                        if (pair.Value.Team == Item.Team)
                            continue;

                        Vector3 targetPos = pair.Value.Position;

                        // For the local player's own avatar, the distance uses the local player's
                        // transform position instead of the item's Position.
                        if(pair.Value.IsMine)
                            targetPos = Game.Instance.Rules.LocalPlayer.transform.position;

                        if(Vector3.Distance(transform.position, targetPos) < 25)
                        { 
                            bHide = false;
                            break;
                        }
                    }
                  
                    if(bHide)
                    {
                        m_lable.SetHide(true);
                        m_view.HideBody(true);
                        m_circle.gameObject.SetActive(false);
                    }
                    else
                    {
                        m_lable.SetHide(false);
                        m_view.HideBody(false);
                        m_circle.gameObject.SetActive(true);
                    }                
                }     
            }
            else if (State == EItemStates.Idle)
            {
                // In Idle and outside any hide area, the label, body and circle are always shown
                // again.
                m_lable.SetHide(false);
                m_view.HideBody(false);
                m_circle.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Assumes the item is both an AvatarItem and a ForeignItem. After subscribing, it applies
        /// the replicated state with the current State as the old one. OnDetachItem must remove
        /// exactly these handlers.
        /// </summary>
        protected override void OnAttachItem()
        {
            Item.Moved += Item_Moved;
            Item.LookingTo += Item_LookingTo;
            Item.StateChanged += Item_StateChanged;
            Item.Teleported += Item_Teleported;
            Item.SetProperty += Item_SetProperty;
            Item.VisibilityChanged += Item_VisibilityChanged;
            Item.PropertyChanged += Item_PropertyChanged;
            Item.OnShowEmoji += Item_OnShowEmoji;
            Item.onJump += Item_OnJump;
            (Item as AvatarItem).onChangeWeapon += Item_ChangeWepon;
            (Item as AvatarItem).onChangeActiveWeapon += Item_ChangeActiveWeapon;
            var replication = (Item as ForeignItem).Replication;
            var st = replication.m_state;
            // Passes the replicated state as the new state and the item's current State as the old
            // state.
            Item_StateChanged((EItemStates)st, State);
        }

        /// <summary>
        /// Mirrors OnAttachItem, so handlers do not pile up when an item is attached again.
        /// </summary>
        protected override void OnDetachItem()
        {
            Item.Moved -= Item_Moved;
            Item.LookingTo -= Item_LookingTo;
            Item.StateChanged -= Item_StateChanged;
            Item.Teleported -= Item_Teleported;
            Item.SetProperty -= Item_SetProperty;
            Item.VisibilityChanged -= Item_VisibilityChanged;
            Item.PropertyChanged -= Item_PropertyChanged;
            Item.OnShowEmoji -= Item_OnShowEmoji;
            Item.onJump -= Item_OnJump;
            (Item as AvatarItem).onChangeWeapon -= Item_ChangeWepon;
            (Item as AvatarItem).onChangeActiveWeapon -= Item_ChangeActiveWeapon;
        }

        /// <summary>
        /// move_speed is copied as is. damage_mult is a percentage, so 150 becomes a multiplier of
        /// 1.5. Both use .Value, so a missing or non-int value throws.
        /// </summary>
        private void Item_PropertyChanged(Item item, string strName, object value)
        {
            if (strName == "hp")
                UpdateHpView();
            else if (strName == MMO.Common.World.Rules.EnergyGrab.Property_Energy)
                UpdateEnergyLable();
            else if(strName == "move_speed")
            {
                var speed = Item.Property["move_speed"] as int?;
                MoveSpeed = speed.Value;
            }
            else if(strName == "damage_mult")
            {
                var mult = Item.Property["damage_mult"] as int?;
                DamageMult = mult.Value / 100f;
            }
        }

        /// <summary>
        /// A negative slot id skips both the weapon callback and the spawn animation.
        /// </summary>
        public override void OnCastBullet(Bullet bullet)
        {
            if (bullet.SlotId < 0)
                return;

            if (m_weaponControllers[bullet.SlotId] != null)
                m_weaponControllers[bullet.SlotId].OnCastBullet();

            m_animController.OnBulletSpawn();
        }

        /// <summary>
        /// Brings each slot controller in line with the inventory. An empty slot with a weapon gets
        /// a new controller from the Factory prefab for that weapon id, parented to the view's slot
        /// at zero local offset. A slot whose weapon is gone is destroyed. A slot with the same
        /// record id is refreshed in place. A slot with a different record id is destroyed and
        /// rebuilt. Any controller whose Id matches ActiveWeaponId (when 0 or more) becomes active.
        /// </summary>
        private void Item_ChangeWepon()
        {
            if (View == null)
                return;

            var itemId = (Item as AvatarItem).ActiveWeaponId;
            // Because this is cleared first, SetActiveWeapon below unequips nothing. ActiveWeapon
            // stays null if no slot matches.
            ActiveWeapon = null;

            var inventory = (Item as ForeignItem).Inventory;
            var weapons = inventory.WeaponsBySlots;
            for (int i = 0; i < weapons.Length; ++i)
            {
                if (m_weaponControllers[i] == null && weapons[i] != null)
                {
                    m_weaponControllers[i] = Instantiate(Factory.Instance.m_weapons[weapons[i].Id]);
                    m_weaponControllers[i].Init(weapons[i], View.GetWeaponSlot(i), this);
                    m_weaponControllers[i].transform.parent = View.GetWeaponSlot(i).transform;
                    m_weaponControllers[i].transform.localPosition = Vector3.zero;
                    m_weaponControllers[i].transform.localRotation = Quaternion.identity;

                    if (itemId >= 0 && m_weaponControllers[i].Id == itemId)
                        SetActiveWeapon(m_weaponControllers[i]);
                }
                else if (m_weaponControllers[i] != null)
                {
                    if (weapons[i] == null)
                    {
                        GameObject.Destroy(m_weaponControllers[i].gameObject);
                        m_weaponControllers[i] = null;
                    }
                    else if (m_weaponControllers[i].WeaponRecord.id.Value == weapons[i].Record.id.Value)
                    {
                        m_weaponControllers[i].RefrashInstance(weapons[i], View.GetWeaponSlot(i), this);

                        if (itemId >= 0 && m_weaponControllers[i].Id == itemId)
                            SetActiveWeapon(m_weaponControllers[i]);
                    }
                    else if (m_weaponControllers[i].WeaponRecord.id.Value != weapons[i].Record.id.Value)
                    {
                        GameObject.Destroy(m_weaponControllers[i].gameObject);
                        m_weaponControllers[i] = null;
                        m_weaponControllers[i] = Instantiate(Factory.Instance.m_weapons[weapons[i].Id]);
                        m_weaponControllers[i].Init(weapons[i], View.GetWeaponSlot(i), this);
                        m_weaponControllers[i].transform.parent = View.GetWeaponSlot(i).transform;
                        m_weaponControllers[i].transform.localPosition = Vector3.zero;
                        m_weaponControllers[i].transform.localRotation = Quaternion.identity;

                        if (itemId >= 0 && m_weaponControllers[i].Id == itemId)
                            SetActiveWeapon(m_weaponControllers[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Ignored until the local avatar exists and an item is attached.
        /// </summary>
        private void Item_OnShowEmoji(string emoji)
        {
            if (NetGame.Instance.Avatar == null || Item == null)
                return;

            if (m_lable != null)
                m_lable.OnShowEmoji(emoji);  
        }

        /// <summary>
        /// Toggles the whole GameObject. Unity does not call Update or LateUpdate on an inactive
        /// object, so all per-frame work stops with it.
        /// </summary>
        private void Item_VisibilityChanged(Item item, bool bIsVisible)
        {
            gameObject.SetActive(bIsVisible);
        }

        /// <summary>
        /// Builds everything that depends on the item's properties. The label goes under the rules'
        /// label root with its reload indicator hidden. The tank view is instantiated from
        /// vehicleId under this transform on the ForeignPlayer layer. Movement is bound to this
        /// object's CharacterController.
        /// </summary>
        private void Item_SetProperty(Item item)
        {
            m_lable = Instantiate(m_lablePref);
            m_lable.Anchore = m_lableAnchore;
            m_lable.transform.SetParent(Game.Instance.Rules.m_lablesRoot.transform, false);
            m_lable.m_bulletsRelod.gameObject.SetActive(false);
	
            if(m_lable != null)
            {
                // AI users get an empty name. Other players get their localised name property.
                if (!item.IsAiUser)
                    m_lable.m_name.text = Game.Instance.LocalizeString(item.Property[ItemPropertiesName.Name] as string);
                else
                    m_lable.m_name.text = string.Empty;

                m_lable.Level = StaticData.Player.PlayerUtils.Xp2Level(item.Xp);
            }
        
            // vehicleId must be present as an int, otherwise .Value throws.
            var vehicleId = Item.Property["vehicleId"] as int?;
            m_view = Factory.Instance.InstanceTankView(vehicleId.Value, transform);
            m_view.gameObject.layer = (int)Layers.ForeignPlayer;
            m_movement.Init(this, GetComponent<CharacterController>());

            // Set before the state replay below. Idle handling calls UpdateHpView, which returns
            // early while this is false.
            m_bInited = true;

            // The old and new states are equal here, so the drop-weapons-after-Death branch of
            // Hide cannot run.
            Item_StateChanged(State, State);

            // Builds the weapon controllers here, because Item_ChangeWepon returns early while
            // View is null.
            Item_ChangeWepon();

            if (item.Property.ContainsKey("hatId"))
            {
                var id = Item.Property["hatId"] as int?;
                m_view.SetHat(id.Value);
            }

            if (item.Property.ContainsKey("move_speed"))
            {
                var speed = Item.Property["move_speed"] as int?;
                MoveSpeed = speed.Value;
            }

            if (item.Property.ContainsKey("damage_mult"))
            {
                var mult = Item.Property["damage_mult"] as int?;
                DamageMult = mult.Value / 100f;
            }

            UpdateHpView();
            UpdateEnergyLable();
        }

        private void Item_Teleported(Item item)
        {
            // Places the body 0.25 plus FlyHeigth above the item's position.
            transform.position = item.Position + new Vector3(0f, 0.25f + FlyHeigth, 0f);
        }

        private void Item_Moved(Item item, ItemMoved moved)
        {
            // Moves that arrive before the view exists are dropped.
            if (m_view != null)
                m_movement.OnItemMoved(moved);
        }

        private void Item_OnJump()
        {
            m_movement.OnItemJump();
        }

        private void Item_LookingTo(Item item, Vector3 point)
        {
            if (!m_bInited)
                return;

            if (ActiveWeapon != null)
            {
                // The range multiplier is the bullet's life_time times its speed. For example,
                // life_time 2 and speed 30 give 60, so the ray target is point scaled by 60.
                var mag = StaticDb.Instance.bullet[ActiveWeapon.BaseWeapon.BulletId].life_time.Value * StaticDb.Instance.bullet[ActiveWeapon.BaseWeapon.BulletId].speed.Value;
                ActiveWeapon.SetRayTargetPoint(point * mag);
            }

            // The AI controller can take the look request. Only when it declines does the movement
            // controller turn the body.
            if (AiControll != null && AiControll.RequestLoock(point))
                return;

            m_movement.RequestLoock(point);
        }

        /// <summary>
        /// Unity calls this while the CharacterController moves. It is passed on to the movement
        /// controller.
        /// </summary>
        private void OnControllerColliderHit(ControllerColliderHit hit)
        {
            m_movement.OnControllerColliderHit(hit);
        }

        /// <summary>
        /// Activates the first controller whose Id matches. If none matches, the current active
        /// weapon stays as it is.
        /// </summary>
        private void Item_ChangeActiveWeapon(int newWeaponId)
        {
            for(int i = 0; i < m_weaponControllers.Length; ++i)
            {
                if (m_weaponControllers[i] != null && m_weaponControllers[i].Id == newWeaponId)
                {
                    SetActiveWeapon(m_weaponControllers[i]);
                    break;
                }
            }
        }

        /// <summary>
        /// Requires a non-null newWeapon. It is equipped on the view's active-weapon transform,
        /// using the ray layer mask.
        /// </summary>
        private void SetActiveWeapon(WeaponController newWeapon)
        {
            if (ActiveWeapon != null)
                ActiveWeapon.UnEquipped();

            ActiveWeapon = newWeapon;
            ActiveWeapon.Equipped(View.m_activeWeapon.transform, m_weaponsRayMode.value);
        }

        /// <summary>
        /// Hide hides the label, body and colliders. Hide directly after Death also drops all weapons
        /// and leaves the hide effect on the ground. Death plays the death effect. Idle is a respawn
        /// that restores everything.
        /// </summary>
        private void Item_StateChanged(EItemStates newState, EItemStates oldState)
        {
            if (newState == EItemStates.Hide)
            {
                if (m_lable != null)
                {
                    m_lable.gameObject.SetActive(false);
                    m_lable.Level = StaticData.Player.PlayerUtils.Xp2Level(Item.Xp);
                }

                if (m_view != null)
                    m_view.gameObject.SetActive(false);

                var ccs = GetComponents<Collider>();
                foreach (var cc in ccs)
                    cc.enabled = false;

                // Only a Hide that directly follows Death destroys every weapon controller and
                // leaves the hide effect at ground height 0.1 for 10 seconds.
                if (oldState == EItemStates.Death)
                {
                    for (int i = 0; i < m_weaponControllers.Length; ++i)
                    {
                        if (m_weaponControllers[i] != null)
                            GameObject.Destroy(m_weaponControllers[i].gameObject);

                        m_weaponControllers[i] = null;
                    }

                    if(Factory.Instance.m_hideDeathEffect)
                    { 
                        var hideEffect = Instantiate(Factory.Instance.m_hideDeathEffect, new Vector3(transform.position.x, 0.1f, transform.position.z), m_view.transform.rotation);
                        EntryPoint.AppEntry.DestroyGameObject(hideEffect.gameObject, 10f);
                    }
                }

                m_moveSounds.StopLoop();

                m_circle.gameObject.SetActive(false);
            }

            // The death effect lasts 4 seconds. NukeEffect is invoked by name 3 seconds later to
            // remove the body.
            if (newState == EItemStates.Death && m_view != null)
            {           
                m_circle.gameObject.SetActive(false);

                if (m_lable != null)
                    m_lable.OnDeath();

                m_animController.SetDead(true);

                for(int i = 0; i < m_weaponControllers.Length; ++i)
                {
                    if (m_weaponControllers[i] != null)
                        m_weaponControllers[i].OnDeath();
                }

                var deathEffect = Instantiate(Factory.Instance.m_deadEffect, transform.position, transform.rotation);
                Destroy(deathEffect.gameObject, 4f);

                Invoke("NukeEffect", 3f);
                m_circle.gameObject.SetActive(false);
            }

            // A respawn resets the hide-area count and rebuilds the weapons destroyed on Hide. It
            // re-enables the colliders and parents a respawn shield effect that is removed after 5
            // seconds.
            if (newState == EItemStates.Idle && m_view != null)
            {
                m_hideAreaCount = 0;
                m_circle.gameObject.SetActive(true);

                if (m_lable != null)
                    m_lable.OnIdle();

                m_movement.OnSpawn();
                m_animController.SetDead(false);
                m_view.gameObject.SetActive(true);

                UpdateHpView();
                Item_ChangeWepon();
                UpdateEnergyLable();

                var ccs = GetComponents<Collider>();
                foreach (var cc in ccs)
                    cc.enabled = true;

                var respShild = Instantiate(Factory.Instance.m_respShieldEffect, transform.position, transform.rotation);
                respShild.parent = transform;
                EntryPoint.AppEntry.DestroyGameObject(respShild.gameObject , 5f);
                m_circle.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Runs 3 seconds after Death. It hides the body and leaves the hide effect at height 0.2.
        /// </summary>
        private void NukeEffect()
        {
            m_view.gameObject.SetActive(false);
            var hideEffect = Instantiate(Factory.Instance.m_hideDeathEffect, new Vector3(transform.position.x, 0.2f, transform.position.z), Quaternion.identity);
            EntryPoint.AppEntry.DestroyGameObject(hideEffect.gameObject, 10f);
        }

        private void UpdateEnergyLable()
        {
            // Changes nothing when there is no label or no energy property.
            if (m_lable != null && Item.Property.ContainsKey(MMO.Common.World.Rules.EnergyGrab.Property_Energy))
            {
                var energy = Item.Property[MMO.Common.World.Rules.EnergyGrab.Property_Energy] as int?;
                m_lable.SetEnergyCount(energy.Value);
            }
        }

        /// <summary>
        /// Needs both initialisation and a label. The bar shows hp divided by hp.max, so hp 30 with
        /// max 120 gives 0.25. Both properties must be ints, otherwise .Value throws.
        /// </summary>
        private void UpdateHpView()
        {
            if (!m_bInited)
                return;

            if (m_lable == null)
                return;

            var maxHp = Item.Property["hp.max"] as int?;
            var hp = Item.Property["hp"] as int?;
            m_lable.SetHp(hp.Value);
            m_lable.SetHpProgress((float)hp.Value / (float)maxHp.Value);

            if (Item.Property.ContainsKey(MMO.Common.World.Rules.EnergyGrab.Property_Energy))
            {
                var energy = Item.Property[MMO.Common.World.Rules.EnergyGrab.Property_Energy] as int?;
                m_lable.SetEnergyCount(energy.Value);
            }
        }
    }

    /// <summary>
    /// Data-only component holding two flags and an icon sprite, with no behaviour of its own.
    /// </summary>
    public class HatView : MonoBehaviour
    {
        public bool m_isHat;
        public bool m_isMask;
        public Sprite m_icon;
    }
}
