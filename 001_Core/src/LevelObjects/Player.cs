/*
 * Drives the local player's object from a server-side item and from player input. It reacts to the
 * item's property and state events by building the vehicle model, the weapons, a name label and
 * the hp and energy display, and each frame it turns joystick and keyboard input into movement,
 * cannon aim and firing. OnAttachItem subscribes the item and joystick handlers and OnDetachItem
 * removes the same ones. ChangeView rebuilds the model, then replays weapon sync and the current
 * state. The fixed 16-slot m_weaponControllers array is shared by weapon sync, death cleanup,
 * firing and the reload display.
 */
using System;
using System.Collections.Generic;
using Core;
using Core.Weapon;
using MMO.Client.Unity;
using MMO.Client.Unity.Items;
using MMO.Client.Unity.Weapon;
using MMO.Common;
using MMO.Common.World.Rules;
using StaticData;
using UI;
using UnityEngine;
using Utils;
using Utils.Joystick;

namespace LevelObjects
{
    public class Player : ItemView
    {
        public LayerMask m_cameraCullMode;
        public LayerMask m_weaponsRayMode;
        /// <summary>
        /// Null until OnStart runs, so the pick-up area handlers ignore events before then. It is a
        /// list, so entering the same area twice adds the weapon twice, and each exit removes only
        /// one copy.
        /// </summary>
        public List<Weapon> ActivePickUpBonuses { get; set; }
        /// <summary>
        /// Static and set by ChangeView to the first camera. LateUpdate uses it without a check, so
        /// a view must be built before the first LateUpdate in the Idle state.
        /// </summary>
        public static Camera ActiveCamera { get; set; }
        /// <summary>
        /// Ratio of hp to hp.max, set by UpdateHpView. For example, 30 hp out of 120 gives 0.25.
        /// </summary>
        public float HpProgress { get; private set; }

        public SoundLooper m_painSounds;
        public SoundLooper m_jumpSounds;
        public SoundLooper m_reloadSounds;
        public ObjectLable m_lablePref;
        public Transform m_lableAnchore;
        /// <summary>
        /// Layers searched by FindTarget's overlap sphere. A hit counts only if its collider has an
        /// attached rigidbody that carries a ForeignPlayer.
        /// </summary>
        public LayerMask m_targetsMask;
        public Action onChangeActiveWeapon;

        /// <summary>
        /// Returns false when the object has no Camera3d component.
        /// </summary>
        public bool FPSCamMode
        {
            get
            {
                var cam = this.GetComponent<Build3D.Camera3d>();
                if (cam == null) return false;
                return cam.FirstPersonMode;
            }
        }

        /// <summary>
        /// Exposes the array itself, so callers see every slot change, including null slots.
        /// </summary>
        public override WeaponController[] WeaponControllers { get { return m_weaponControllers; } }

        /// <summary>
        /// Read from the item on each access, so it changes as soon as the server state changes.
        /// </summary>
        public EItemStates State
        {
            get { return this.Item.State; }
        }
        /// <summary>
        /// Local position of the view as instantiated, captured in ChangeView.
        /// </summary>
        private Vector3 m_viewOffset;
        /// <summary>
        /// Time of the last hp drop that UpdateHpView recorded. A new drop is recorded only when
        /// more than 1.5 s have passed since this time.
        /// </summary>
        private float m_oldPainSountTime;
        /// <summary>
        /// Indexed by inventory slot. Item_ChangeWepon walks the inventory's slot array with the
        /// same index, so the inventory must not have more than 16 slots. Death swaps in a fresh
        /// empty array.
        /// </summary>
        private WeaponController[] m_weaponControllers = new WeaponController[16];
        private ObjectLable m_lable;

        /// <summary>
        /// Time of the last manual aim or auto-attack aim. UpdateFire waits 5 s after it before the
        /// cannon starts looking for targets by itself.
        /// </summary>
        private float m_fLastTargetingTime = 0.0f;

        /// <summary>
        /// Holds the last aim direction in world space as a unit vector, or zero before any aim,
        /// not a position. UpdateFire keeps the cannon on this direction until the idle timeout.
        /// </summary>
        private Vector3 m_vOldCannonTargetPos = Vector3.zero;
        private Joystick m_attackJoystick;
        private Joystick m_superJoystick;

        /// <summary>
        /// Given its owner and CharacterController in ChangeView. It is exposed through
        /// MovementCtrl.
        /// </summary>
        private PlayerMovement m_movement = new PlayerMovement();

        public override IMovementController MovementCtrl { get { return m_movement; } }

        /// <summary>
        /// Creates the pick-up list here, so pick-up area events that arrive before start are
        /// dropped.
        /// </summary>
        protected override void OnStart()
        {
            this.ActivePickUpBonuses = new List<Weapon>();
            this.m_animController.Init(this);
            base.OnStart();
        }

        /// <summary>
        /// Expects the item to be an AvatarItem. Releasing the attack or super_attack joystick
        /// calls UpdateWeaponState for slot 0 or slot 7.
        /// </summary>
        protected override void OnAttachItem()
        {
            Item.Moved += Item_Moved;
            Item.StateChanged += Item_StateChanged;
            Item.Teleported += Item_Teleported;
            Item.PropertyChanged += Item_PropertyChanged;
            Item.SetProperty += Item_SetProperty;
            Item.OnShowEmoji += Item_OnShowEmoji;
            Item.onItemSynchPos += Item_OnItemSynchPos;
            (Item as AvatarItem).onChangeWeapon += Item_ChangeWepon;
            Core.Game.Instance.Rules.OnCreatePlayer(this);

            m_attackJoystick = Joystick.GetJoystick("attack");
            m_attackJoystick.onPointerUp += OnAttackJoystickUp;
            m_superJoystick = Joystick.GetJoystick("super_attack");
            m_superJoystick.onPointerUp += OnSuperJoystickUp;

        }

        private void Item_OnItemSynchPos(MMO.Common.NetData.ItemSynchPos synchPos)
        {
        }

        /// <summary>
        /// Undoes everything OnAttachItem did and uses the joysticks fetched there, so it requires
        /// a prior attach.
        /// </summary>
        protected override void OnDetachItem()
        {
            Item.Moved -= Item_Moved;
            Item.StateChanged -= Item_StateChanged;
            Item.Teleported -= Item_Teleported;
            Item.PropertyChanged -= Item_PropertyChanged;
            Item.SetProperty -= Item_SetProperty;
            Item.OnShowEmoji -= Item_OnShowEmoji;
            Item.onItemSynchPos -= Item_OnItemSynchPos;
            (Item as AvatarItem).onChangeWeapon -= Item_ChangeWepon;
            m_attackJoystick.onPointerUp -= OnAttackJoystickUp;
            m_superJoystick.onPointerUp -= OnSuperJoystickUp;
        }

        void Item_OnShowEmoji(string emoji)
        {
        }

        /// <summary>
        /// Dispatches on the property name. Values are read as boxed ints through as int?. A value
        /// of any other type gives null and then fails at .Value, except for team, which logs an
        /// error instead. A change of vehicleId rebuilds the model, and the hat is then applied
        /// again because the new view starts without one.
        /// </summary>
        private void Item_PropertyChanged(Item item, string name, object value)
        {
            if (name == "vehicleId")
            {
                var iId = value as int?;
                this.ChangeView(iId.Value);
                if (this.Item.Property.ContainsKey("hatId") && m_view != null)
                {
                    var hatId = this.Item.Property["hatId"] as int?;
                    m_view.SetHat(hatId.Value);
                }
            }
            else if (name == "team")
            {
                var iTeam = value as int?;
                if (iTeam.HasValue)
                {
                    OnChangeTeam(iTeam.Value);
                }
                else
                {
                    Debug.LogError("Invalid type");
                }
            }
            else if (name == "hp")
            {
                UpdateHpView();
            }
            else if (name == EnergyGrab.Property_Energy)
            {
                this.UpdateEnergyLable();
            }
            else if (name == "move_speed")
            {
                var iSpeed = this.Item.Property["move_speed"] as int?;
                this.MoveSpeed = iSpeed.Value;
            }
            else if (name == "damage_mult")
            {
                var iMult = this.Item.Property["damage_mult"] as int?;
                // damage_mult is stored in percent. For example, 150 becomes 1.5.
                this.DamageMult = iMult.Value / 100f;
            }
            else if (name == "hatId")
            {
                if (m_view != null)
                {
                    var hatId = this.Item.Property["hatId"] as int?;
                    m_view.SetHat(hatId.Value);
                }
            }
        }

        /// <summary>
        /// Linear blend that is not clamped. For example, Lerp(10, 20, 0.25) gives 10 + 10 × 0.25 =
        /// 12.5, and a progress of 2 would give 30.
        /// </summary>
        private static float Lerp(float fMin, float fMax, float fProgress)
        {
            return fMin + (fMax - fMin) * fProgress;
        }

        /// <summary>
        /// Applies a full property set the same way single changes are applied, with team routed
        /// through Item_PropertyChanged. It then creates the label, so every call makes a new label
        /// object.
        /// </summary>
        private void Item_SetProperty(Item item)
        {
            if (item.Property.ContainsKey("vehicleId"))
            {
                var iId = this.Item.Property["vehicleId"] as int?;
                this.ChangeView(iId.Value);
                if (this.Item.Property.ContainsKey("hatId") && m_view != null)
                {
                    var hatId = this.Item.Property["hatId"] as int?;
                    m_view.SetHat(hatId.Value);
                }
            }
            if (item.Property.ContainsKey("team"))
            {
                this.Item_PropertyChanged(item, "team", item.Property["team"]);
            }
            if (item.Property.ContainsKey("move_speed"))
            {
                var iSpeed = this.Item.Property["move_speed"] as int?;
                this.MoveSpeed = iSpeed.Value;
            }
            if (item.Property.ContainsKey("damage_mult"))
            {
                var iMult = this.Item.Property["damage_mult"] as int?;
                this.DamageMult = iMult.Value / 100f;
            }

            // The label is placed under the rules' label root and follows m_lableAnchore. Its name
            // is localized and its level is derived from the item's Xp.
            m_lable = UnityEngine.Object.Instantiate(m_lablePref);
            m_lable.Anchore = m_lableAnchore;
            m_lable.transform.SetParent(Core.Game.Instance.Rules.m_lablesRoot.transform, false);
            m_lable.m_name.text = Core.Game.Instance.LocalizeString(item.Property[ItemPropertiesName.Name] as string);
            m_lable.Level = StaticData.Player.PlayerUtils.Xp2Level(item.Xp);
            m_lable.ColorizeLocalPlayer();

            // Runs after the label exists, because both updates skip their label output while
            // m_lable is null.
            UpdateHpView();
            this.UpdateEnergyLable();
        }

        /// <summary>
        /// Replaces the vehicle model with the one for iId. The old weapon controllers are
        /// destroyed with it because they are parented to the old view's slots. All slots end up
        /// null, so Item_ChangeWepon then rebuilds every weapon on the new view.
        /// </summary>
        private void ChangeView(int iId)
        {
            if (m_view != null)
            {
                GameObject.Destroy(m_view.gameObject);
                for (int i = 0; i < this.m_weaponControllers.Length; ++i)
                {
                    if (this.m_weaponControllers[i] != null)
                    {
                        GameObject.Destroy(this.m_weaponControllers[i].gameObject);
                    }
                    this.m_weaponControllers[i] = null;
                }
            }

            this.m_view = Factory.Instance.InstanceTankView(iId, transform);
            // Puts the new view on layer 11.
            this.m_view.gameObject.layer = 11;
            this.m_viewOffset = this.m_view.transform.localPosition;

            Item_ChangeWepon();
            // Replays the current state with the same value as both new and old, so visibility,
            // colliders and weapons match the state on the new model.
            Item_StateChanged(this.State, this.State);

            this.m_movement.Init(this, this.GetComponent<CharacterController>());

            ActiveCamera = Camera.allCameras[0];

            // Team 2 plays from the other side. The camera yaw is set to 180 here, and LateUpdate
            // places the camera on the +z side and Update flips the input to match.
            if (this.Item.Team == 2)
            {
                ActiveCamera.transform.rotation = Quaternion.Euler(ActiveCamera.transform.rotation.eulerAngles.x, 180f, ActiveCamera.transform.rotation.eulerAngles.z);
            }
        }

        /// <summary>
        /// Snaps the transform to the server position, then asks movement to look along the current
        /// forward.
        /// </summary>
        private void Item_Teleported(Item item)
        {
            transform.position = item.Position;
            m_movement.RequestLoock(transform.forward);
        }

        /// <summary>
        /// Brings each slot's controller in line with the inventory. It returns at once when there
        /// is no view, which is why ChangeView and the Idle state call it again. For example, if
        /// slot 0 holds record 5 and the inventory now has 7, the controller is destroyed and made
        /// again from the factory prefab for the new weapon.
        /// </summary>
        private void Item_ChangeWepon()
        {
            if (View == null) return;

            AvatarItem avatarItem = Item as AvatarItem;
            var weapons = avatarItem.Inventory.WeaponsBySlots;

            for (int i = 0; i < weapons.Length; ++i)
            {
                if (m_weaponControllers[i] == null && weapons[i] != null)
                {
                    // Looks up the factory's weapon prefabs by the inventory weapon's Id. New
                    // controllers are parented to the view's slot with a zero local pose.
                    m_weaponControllers[i] = UnityEngine.Object.Instantiate(Factory.Instance.m_weapons[weapons[i].Id]);
                    m_weaponControllers[i].Init(weapons[i], View.GetWeaponSlot(i), this);

                    m_weaponControllers[i].transform.parent = View.GetWeaponSlot(i).transform;
                    m_weaponControllers[i].transform.localPosition = Vector3.zero;
                    m_weaponControllers[i].transform.localRotation = Quaternion.identity;
                    m_weaponControllers[i].PlayPickupEffect();
                }
                else if (m_weaponControllers[i] != null)
                {
                    // A slot emptied in the inventory loses its controller.
                    if (weapons[i] == null)
                    {
                        GameObject.Destroy(m_weaponControllers[i].gameObject);
                        m_weaponControllers[i] = null;
                    }
                    else if (m_weaponControllers[i].WeaponRecord.id.Value == weapons[i].Record.id.Value)
                    {
                        m_weaponControllers[i].RefrashInstance(weapons[i], View.GetWeaponSlot(i), this);
                    }
                    else if (m_weaponControllers[i].WeaponRecord.id.Value != weapons[i].Record.id.Value)
                    {
                        int iOldWppnID = m_weaponControllers[i].WeaponRecord.id.Value;
                        GameObject.Destroy(m_weaponControllers[i].gameObject);
                        m_weaponControllers[i] = null;
                        m_weaponControllers[i] = UnityEngine.Object.Instantiate(Factory.Instance.m_weapons[weapons[i].Id]);
                        m_weaponControllers[i].Init(weapons[i], View.GetWeaponSlot(i), this);
                        m_weaponControllers[i].transform.parent = View.GetWeaponSlot(i).transform;
                        m_weaponControllers[i].transform.localPosition = Vector3.zero;
                        m_weaponControllers[i].transform.localRotation = Quaternion.identity;
                        if (m_weaponControllers[i].WeaponRecord.id.Value != iOldWppnID)
                        {
                            m_weaponControllers[i].PlayPickupEffect();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A negative SlotId skips everything, including the animation. An empty slot still plays
        /// the spawn animation.
        /// </summary>
        public override void OnCastBullet(Bullet bullet)
        {
            if (bullet.SlotId < 0) return;
            if (m_weaponControllers[bullet.SlotId] != null)
            {
                m_weaponControllers[bullet.SlotId].OnCastBullet();
            }
            m_animController.OnBulletSpawn();
        }

        private void Item_Moved(Item item, MMO.Common.NetData.ItemMoved moved)
        {
        }

        /// <summary>
        /// Passes the team change to the game rules.
        /// </summary>
        private void OnChangeTeam(int iTeam)
        {
            Core.Game.Instance.Rules.OnCangePlayerTeam(this, iTeam);
        }

        /// <summary>
        /// Hide hides the model and disables the colliders. Death drops all weapons and
        /// schedules a ground effect after 3 s. Idle restores everything at the server's position
        /// and re-arms the player.
        /// </summary>
        private void Item_StateChanged(EItemStates newState, EItemStates oldState)
        {
            if (newState == EItemStates.Hide)
            {
                this.m_animController.SetDead(false);
                this.m_view.gameObject.SetActive(false);
                // Turns off every collider on this object, so the hidden player takes part in no
                // collisions.
                Collider[] components = base.GetComponents<Collider>();
                foreach (Collider collider in components)
                {
                    collider.enabled = false;
                }

                // When a player goes straight from Death to Hide, leftover weapons are also
                // cleared and the hide effect is shown at once.
                if (oldState == EItemStates.Death)
                {
                    for (int i = 0; i < m_weaponControllers.Length; ++i)
                    {
                        if (m_weaponControllers[i] != null)
                        {
                            UnityEngine.Object.Destroy(m_weaponControllers[i].gameObject);
                        }
                        m_weaponControllers[i] = null;
                    }

                    if (Factory.Instance.m_hideDeathEffect != null)
                    {
                        Transform hideInst = UnityEngine.Object.Instantiate(Factory.Instance.m_hideDeathEffect, new Vector3(transform.position.x, 0.2f, transform.position.z), Quaternion.identity);
                        EntryPoint.AppEntry.DestroyGameObject(hideInst.gameObject, 10f);
                    }
                }
            }

            // Calls OnDeath on each controller before it is destroyed.
            if (newState == EItemStates.Death)
            {
                this.m_animController.SetDead(true);
                Core.Game.Instance.OnDeathLocalPlayer();

                for (int i = 0; i < m_weaponControllers.Length; ++i)
                {
                    if (m_weaponControllers[i] != null)
                    {
                        m_weaponControllers[i].OnDeath();
                        UnityEngine.Object.Destroy(m_weaponControllers[i].gameObject);
                        m_weaponControllers[i] = null;
                    }
                }

                // Replaces the array with an empty one, so the Idle state rebuilds every weapon
                // from the inventory.
                m_weaponControllers = new WeaponController[16];

                Transform inst = UnityEngine.Object.Instantiate(Factory.Instance.m_deadEffect, transform.position, transform.rotation);
                UnityEngine.Object.Destroy(inst.gameObject, 4);

                // Invoke looks the method up by name, so renaming NukeEffect breaks this call
                // without any compile error.
                Invoke("NukeEffect", 3.0f);
            }

            // Places the player at the server position and turns the model and colliders back on.
            if (newState == EItemStates.Idle) //Player spawned
            {
                this.m_movement.OnSpawn();
                this.m_animController.SetDead(false);
                this.m_view.gameObject.SetActive(true);

                transform.position = this.Item.Position;
                Collider[] components = base.GetComponents<Collider>();
                foreach (Collider collider in components)
                {
                    collider.enabled = true;
                }
                // The shield effect is parented to the player so it moves along, and it is
                // destroyed after 5 s.
                Transform inst = UnityEngine.Object.Instantiate(Factory.Instance.m_respShieldEffect, transform.position, transform.rotation);

                inst.parent = transform;
                EntryPoint.AppEntry.DestroyGameObject(inst.gameObject, 5f);

                Item_ChangeWepon();
            }
        }

        /// <summary>
        /// Hides the model and leaves a ground effect at y 0.1 with the model's rotation, which is
        /// removed after 10 s.
        /// </summary>
        private void NukeEffect()
        {
            this.m_view.gameObject.SetActive(false);

            Transform inst = UnityEngine.Object.Instantiate(Factory.Instance.m_hideDeathEffect, new Vector3(transform.position.x, 0.1f, transform.position.z), this.m_view.transform.rotation);
            EntryPoint.AppEntry.DestroyGameObject(inst.gameObject, 10f);
        }

        /// <summary>
        /// Shows slot 0's reload as three charges of bullets_per_attack each. The bullet count is
        /// the server count plus the bullets regenerated since the last sync. For example, with 2
        /// per attack, 3 bullets, 1 s elapsed and a regen time of 2, the count is 3.5, so the ratio
        /// is 3.5/6 ≈ 0.58. That falls between the 1/3 and 2/3 bands: the first charge is shown as
        /// ready and the second is filled to (3.5 − 2)/2 = 0.75.
        /// </summary>
        private void UpdateWeaponProgressView()
        {
            if (m_lable == null)
                return;

            // Expects slot 0 to hold a controller.
            BaseWeapon bs = m_weaponControllers[(int)EWeaponSlotType.SlotType0].BaseWeapon;
            if (bs != null)
            {
                float fTotalBullets = bs.Record.bullets_per_attack.Value * 3;
                // The count is not capped. Any value at or above the total lands in the final
                // branch, which shows all three charges as ready.
                float fCurrBullets = bs.CurrBulletsCount + (Time.time - bs.OldSvSynchResponceTime) * ((1.0f / bs.Record.bullets_regen_time.Value));
                float fPcnt = fCurrBullets / fTotalBullets;
                if(fPcnt < ((float)bs.Record.bullets_per_attack.Value/ fTotalBullets))
                {
                    m_lable.m_weaponReloadSuccess[0].gameObject.SetActive(false);
                    m_lable.m_weaponReloadSuccess[1].gameObject.SetActive(false);
                    m_lable.m_weaponReloadSuccess[2].gameObject.SetActive(false);
                    m_lable.m_weaponReloadProgress[0].fillAmount = fCurrBullets / bs.Record.bullets_per_attack.Value;
                    m_lable.m_weaponReloadProgress[1].fillAmount = 0;
                    m_lable.m_weaponReloadProgress[2].fillAmount = 0;
                }
                else if(fPcnt < ((float)bs.Record.bullets_per_attack.Value/ fTotalBullets)*2.0f)
                {
                    m_lable.m_weaponReloadSuccess[0].gameObject.SetActive(true);
                    m_lable.m_weaponReloadSuccess[1].gameObject.SetActive(false);
                    m_lable.m_weaponReloadSuccess[2].gameObject.SetActive(false);
                    m_lable.m_weaponReloadProgress[0].fillAmount = 0;
                    m_lable.m_weaponReloadProgress[1].fillAmount = (fCurrBullets - bs.Record.bullets_per_attack.Value)/bs.Record.bullets_per_attack.Value;
                    m_lable.m_weaponReloadProgress[2].fillAmount = 0;
                }
                else if(fPcnt < ((float)bs.Record.bullets_per_attack.Value/ fTotalBullets)*3.0f)
                {
                    m_lable.m_weaponReloadSuccess[0].gameObject.SetActive(true);
                    m_lable.m_weaponReloadSuccess[1].gameObject.SetActive(true);
                    m_lable.m_weaponReloadSuccess[2].gameObject.SetActive(false);
                    m_lable.m_weaponReloadProgress[0].fillAmount = 0;
                    m_lable.m_weaponReloadProgress[1].fillAmount = 0;
                    m_lable.m_weaponReloadProgress[2].fillAmount = (fCurrBullets - bs.Record.bullets_per_attack.Value*2.0f)/bs.Record.bullets_per_attack.Value;
                }
                else
                {
                    m_lable.m_weaponReloadSuccess[0].gameObject.SetActive(true);
                    m_lable.m_weaponReloadSuccess[1].gameObject.SetActive(true);
                    m_lable.m_weaponReloadSuccess[2].gameObject.SetActive(true);
                    m_lable.m_weaponReloadProgress[0].fillAmount = 0;
                    m_lable.m_weaponReloadProgress[1].fillAmount = 0;
                    m_lable.m_weaponReloadProgress[2].fillAmount = 0;
                }
            }
        }

        /// <summary>
        /// Needs both the label and the energy property. Otherwise nothing happens.
        /// </summary>
        private void UpdateEnergyLable()
        {
            if (this.m_lable != null && this.Item.Property.ContainsKey(EnergyGrab.Property_Energy))
            {
                var iEnergy = this.Item.Property[EnergyGrab.Property_Energy] as int?;
                this.m_lable.SetEnergyCount(iEnergy.Value);
            }
        }

        /// <summary>
        /// Needs both hp and hp.max. For example, 45 out of 90 sets HpProgress to 0.5 and the label
        /// shows 45.
        /// </summary>
        private void UpdateHpView()
        {
            if (!this.Item.Property.ContainsKey("hp.max") || !this.Item.Property.ContainsKey("hp"))
                return;

            float fOldPgs = this.HpProgress;

            var iMax = this.Item.Property["hp.max"] as int?;
            var iHp = this.Item.Property["hp"] as int?;

            this.HpProgress = ((float)iHp.Value) / iMax.Value;

            if (this.m_lable != null)
            {
                this.m_lable.SetHpProgress(this.HpProgress);
                this.m_lable.SetHp(iHp.Value);
            }

            // Records the time of an hp drop only when more than 1.5 s have passed since the last
            // recorded drop.
            if (Time.time - m_oldPainSountTime > 1.5f)
            {
                if (fOldPgs > this.HpProgress)
                {
                    m_oldPainSountTime = Time.time;
                }
            }
        }

        public override void OnEndGame()
        {
        }

        /// <summary>
        /// Unity sends this while the CharacterController moves, and it is passed on to movement.
        /// </summary>
        private void OnControllerColliderHit(ControllerColliderHit hit)
        {
            m_movement.OnControllerColliderHit(hit);
        }

        public void OnEnterToPickUpArea(Weapon weapon)
        {
            if (this.ActivePickUpBonuses != null)
            {
                this.ActivePickUpBonuses.Add(weapon);
            }
        }

        public void OnExitFromPickUpArea(Weapon weapon)
        {
            if (this.ActivePickUpBonuses != null)
            {
                this.ActivePickUpBonuses.Remove(weapon);
            }
        }

        /// <summary>
        /// Skipped while hidden or dead. After movement's late step, only the camera's z changes:
        /// it is locked 160 units behind the player along z, or in front of it for team 2. For
        /// example, a player at z 20 puts the camera at z −140, or at 180 for team 2.
        /// </summary>
        void LateUpdate()
        {
            if (State == EItemStates.Hide) return;
            if (this.State == EItemStates.Death) return;

            this.m_movement.LateUpdate();

            if (this.Item.Team == 2)
            {
                ActiveCamera.transform.position = new Vector3(ActiveCamera.transform.position.x, ActiveCamera.transform.position.y, transform.position.z + 160f);
            }
            else
            {
                ActiveCamera.transform.position = new Vector3(ActiveCamera.transform.position.x, ActiveCamera.transform.position.y, transform.position.z - 160f);
            }
        }

        /// <summary>
        /// Runs each frame in this order: read input, request and apply movement, update the
        /// animation speed, aim and fire, update the reload display, then look along the cannon.
        /// </summary>
        public void Update()
        {
            if (m_view == null)
                return;

            if (Core.Game.Instance.IsEnd)
                return;

            if (this.State == EItemStates.Hide)
            {
                Joystick.SetValue("sprint", Vector4.zero);
                Joystick.SetValue("jump", Vector4.zero);
                return;
            }

            if (this.State == EItemStates.Death)
            {
                return;
            }

            bool bIsJump = Input.GetButtonDown("Jump");
            bIsJump = false;

            // The move joystick and keyboard axes add together. The x and y of the attack and
            // super joysticks aim the cannon, and their z values are the attack strengths.
            float x = Joystick.GetValue("move").x;
            float z = Joystick.GetValue("move").y;

            float fAttackAxis = Joystick.GetValue("attack").x;
            float fTowerVerticalAxis = Joystick.GetValue("attack").y;
            float attack = Joystick.GetValue("attack").z;

            fAttackAxis += Joystick.GetValue("super_attack").x;
            fTowerVerticalAxis += Joystick.GetValue("super_attack").y;
            float super_attack = Joystick.GetValue("super_attack").z;

            bIsJump |= Joystick.GetValue("jump").x > 0.0f;

            // Sprint and jump are zeroed once read, so a single jump press counts for one frame
            // only.
            Joystick.SetValue("sprint", Vector4.zero);
            Joystick.SetValue("jump", Vector4.zero);

            Vector3 moveDir = new Vector3(UnityEngine.Input.GetAxis("Horizontal") + x, 0, UnityEngine.Input.GetAxis("Vertical") + z);

            // Team 2 looks from the opposite side, so the input is mirrored on both axes.
            if (this.Item.Team == 2)
            {
                moveDir.x = -moveDir.x;
                moveDir.z = -moveDir.z;
            }

            // The length of a normalized vector is 1 for any nonzero input and 0 for none, so the
            // speed is either full or zero. Atan2(x, z) is a yaw in radians measured from +z, so
            // (1, 0, 0) gives π/2.
            float moveSpeedScale = moveDir.normalized.magnitude;
            float moveAngle = Mathf.Atan2(moveDir.x, moveDir.z);

            this.m_movement.RequestMove(moveSpeedScale);
            // Turns only while moving, so the heading stays the same when the stick is released.
            if(moveSpeedScale > 0f)
            {
                this.m_movement.RequestRotate(moveAngle);
            }

            if (bIsJump)
            {
                if (this.m_movement.RequestJump())
                {
                    this.m_jumpSounds.PlayOnce(true);
                }
            }

            this.m_movement.Update();

            m_animController.UpdateSpeed(m_movement.CurrSpeed.magnitude);

            // The local fAttackAxis holds the summed horizontal aim and goes in as
            // fTowerHorizontalAxis. The attack value (the z of the attack joystick) becomes
            // UpdateFire's fAttackAxis.
            UpdateFire(attack, super_attack, false, fTowerVerticalAxis, fAttackAxis);

            UpdateWeaponProgressView();
            m_movement.RequestLoock(View.m_cannon.forward);
        }

        /// <summary>
        /// Unsigned angle in degrees, from 0 to 180, between dir and the direction from this player
        /// to the target.
        /// </summary>
        private float CalcAngleToTarget(Vector3 dir, Transform target)
        {
            return Vector3.Angle(dir, target.position - transform.position);
        }

        /// <summary>
        /// Returns a living enemy within 100 units. Enemies in a hide area 25 units or more away
        /// are skipped. With useDir, only targets within 45 degrees count and the smallest angle wins.
        /// Without it, the last one found is returned.
        /// </summary>
        private ForeignPlayer FindTarget(Vector3 dir, bool useDir = true)
        {
            ForeignPlayer target = null;
            // Any real angle is at most 180, so the first target inside the cone always beats this
            // start value.
            float minAngle = 9999;
            var cols = Physics.OverlapSphere(transform.position, 100.0f, m_targetsMask, QueryTriggerInteraction.Ignore);
            foreach (var col in cols)
            {
                // Colliders without a rigidbody are ignored, since the ForeignPlayer is looked up
                // on the rigidbody.
                if (col.attachedRigidbody == null)
                    continue;
                var p = col.attachedRigidbody.GetComponent<ForeignPlayer>();
                if (p != null)
                {
                    if (p.State != EItemStates.Idle)
                        continue;
                    if (p.Item.Team == this.Item.Team)
                        continue;
                    if (p.IsInHideArea && Vector3.Distance(transform.position, p.transform.position) >= 25.0f)
                    {
                        continue;
                    }
                    if (useDir)
                    {
                        float angle = CalcAngleToTarget(dir, p.transform);
                        if (angle > 45.0f)
                            continue;
                        // A target with an equal angle still replaces the earlier one, so among
                        // ties the last one found wins.
                        if (angle > minAngle)
                            continue;
                        minAngle = angle;
                    }
                    target = p;
                }
            }
            return target;
        }

        /// <summary>
        /// Aim mode for one weapon, stored separately for slot 0 and slot 7.
        /// </summary>
        enum WeaponTargetStatus
        {
            AUTO_ATTAK,
            TARGETING,
            DISABLE,
        }

        WeaponTargetStatus m_weaponTargetState = WeaponTargetStatus.AUTO_ATTAK;
        WeaponTargetStatus m_superTargetState = WeaponTargetStatus.AUTO_ATTAK;

        /// <summary>
        /// Runs when the attack or super joystick is released. It aims the cannon at the last enemy
        /// FindTarget finds, or along the player's forward when there is none. It stores the time
        /// and direction so UpdateFire holds this aim, then fires the slot if it can fire and ends
        /// firing otherwise.
        /// </summary>
        void UpdateWeaponState(EWeaponSlotType slot, ref WeaponTargetStatus state)
        {
            state = WeaponTargetStatus.AUTO_ATTAK;

            if (state == WeaponTargetStatus.DISABLE)
                return;

            if (state == WeaponTargetStatus.AUTO_ATTAK)
            {
                Vector3 dir = Vector3.zero;
                // With useDir false, the direction passed here is not used.
                var target = FindTarget(dir, false);
                if (target != null)
                {
                    dir = (target.transform.position - transform.position).normalized;
                }
                else
                {
                    dir = transform.forward;
                }
                m_view.m_cannon.rotation = Quaternion.LookRotation(dir) * CANNON_ROTATION;
                m_fLastTargetingTime = Time.time;
                m_vOldCannonTargetPos = dir;
            }

            // Expects the slot to hold a controller.
            if (m_weaponControllers[(int)slot].IsCanFire())
                m_weaponControllers[(int)slot].BeginFire(true);
            else
                m_weaponControllers[(int)slot].EndFire(false);
        }

        private void OnAttackJoystickUp()
        {
            UpdateWeaponState(EWeaponSlotType.SlotType0, ref m_weaponTargetState);
        }

        private void OnSuperJoystickUp()
        {
            UpdateWeaponState(EWeaponSlotType.SlotType7, ref m_superTargetState);
        }

        /// <summary>
        /// Aims the cannon every frame, drives the targeting helpers for slots 0 and 7, and ends
        /// firing on both slots. Firing itself starts only in UpdateWeaponState, on joystick
        /// release.
        /// </summary>
        void UpdateFire(float fAttackAxis, float superAttackAxis, bool sprintMove, float fTowerVerticalAxis, float fTowerHorizontalAxis)
        {
            Vector3 mainCameraForward = UnityEngine.Camera.main.transform.forward;
            mainCameraForward.y = 0;
            mainCameraForward.Normalize();
            // The aim point is the player position plus 5 units per unit of stick along the
            // flattened camera forward and the camera right. For example, vertical 1 and
            // horizontal 0 aims 5 units straight along the camera's view.
            Vector3 cannonLookPos = transform.position + mainCameraForward * fTowerVerticalAxis * 5.0f + UnityEngine.Camera.main.transform.right * fTowerHorizontalAxis * 5.0f;
            Vector3 moveJoystickDir = new Vector3(fTowerHorizontalAxis, 0.0f, fTowerVerticalAxis);

            // Stick input of 0.3 or less is a dead zone and leaves the earlier aim in place.
            if (moveJoystickDir.magnitude > 0.3f)
            {
                Vector3 dir = (cannonLookPos - transform.position).normalized;
                m_vOldCannonTargetPos = dir;
                m_view.m_cannon.rotation = Quaternion.LookRotation(dir) * CANNON_ROTATION;
                m_fLastTargetingTime = Time.time;
            }
            else if (m_vOldCannonTargetPos.magnitude > 0.1f 
                && Time.time - m_fLastTargetingTime > 5)
            {
                var target = FindTarget(-m_view.m_cannon.right, false);
                if (target != null)
                {
                    m_view.m_cannon.rotation = Quaternion.LookRotation((target.transform.position - transform.position).normalized) * CANNON_ROTATION;
                }
                else
                {
                    m_view.m_cannon.localRotation = Quaternion.Lerp(m_view.m_cannon.localRotation, Quaternion.identity, Time.deltaTime * 4f);
                }
            }
            else if (m_vOldCannonTargetPos.sqrMagnitude > 0.1f)
            {
                m_view.m_cannon.rotation = Quaternion.LookRotation(m_vOldCannonTargetPos) * CANNON_ROTATION;
            }

            // Pushing the attack stick past 0.3 shows slot 0's targeting helper. After release,
            // the state leaves TARGETING, and the helper is hidden on a later frame by the else
            // branch.
            if (fAttackAxis > 0.3f)
            {
                m_weaponTargetState = WeaponTargetStatus.TARGETING;
                WeaponController controller = m_weaponControllers[(int)EWeaponSlotType.SlotType0];
                controller.View.m_targetHalper.Show(controller);
            }
            else if (m_weaponTargetState == WeaponTargetStatus.TARGETING)
            {
                if (fAttackAxis < 0.3f)
                    m_weaponTargetState = WeaponTargetStatus.DISABLE;
            }
            else
            {
                WeaponController controller = m_weaponControllers[(int)EWeaponSlotType.SlotType0];
                controller.View.m_targetHalper.Hide();
            }

            // The super stick uses a threshold of 0.1. Its helper may be missing, and the stick
            // strength is passed on as the attack power.
            if (superAttackAxis > 0.1f)
            {
                m_superTargetState = WeaponTargetStatus.TARGETING;
                var controller = m_weaponControllers[(int)EWeaponSlotType.SlotType7];
                if (controller.View.m_targetHalper != null)
                {
                    controller.View.m_targetHalper.Show(controller);
                }
                controller.AttackPower = superAttackAxis;
            }
            else if (m_superTargetState == WeaponTargetStatus.TARGETING)
            {
                if (superAttackAxis < 0.1f)
                    m_superTargetState = WeaponTargetStatus.DISABLE;
            }
            else
            {
                var controller = m_weaponControllers[(int)EWeaponSlotType.SlotType7];

                if (controller.View.m_targetHalper != null)
                {
                    controller.View.m_targetHalper.Hide();
                }
            }

            // Assumes slots 0 and 7 hold controllers.
            m_weaponControllers[(int)EWeaponSlotType.SlotType0].EndFire(false);
            m_weaponControllers[(int)EWeaponSlotType.SlotType7].EndFire(false);
        }

        /// <summary>
        /// A 90 degree yaw applied after LookRotation(d). The cannon's right axis then becomes −d,
        /// which is why −m_view.m_cannon.right is the current aim direction.
        /// </summary>
        static readonly Quaternion CANNON_ROTATION = Quaternion.Euler(0,90,0);
    }
}
