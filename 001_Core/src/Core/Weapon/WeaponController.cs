/*
 * Runs one weapon's firing on the client for an ItemView owner. Init binds the controller to a
 * BaseWeapon and a WeaponSlot and builds its visual; for the local owner it also builds a
 * targeting module. Attack, OneShoot and BeginFire open a fire session. Unity's per-frame Update
 * then waits out the record's shoot_delay, creates fire effects and sends each frame to the ray,
 * client-bullet or plain bullet path chosen by m_shootType, and each path calls
 * BaseWeapon.TryAttack. The local owner reports FIRE and IDLE to the server, and remote copies
 * follow those states through BaseWeapon_OnChangeState.
 */
using LevelObjects;
using Core.Weapon.Bullets;
using StaticData;
using System;
using UnityEngine;
using Utils.Audio;

namespace Core.Weapon
{
    public class WeaponController : MonoBehaviour
    {
        /// <summary>
        /// Prefab copied m_createFireEffectsNum times for each fire session; TraiceBullet also
        /// calls it directly to make ground and hit effects.
        /// </summary>
        public WeaponViewEffect m_fireEffect;
        public WeaponViewEffect m_endFireEffect;
        /// <summary>
        /// Particle prefab shown at the bullet spawn point while shoot_delay is still counting
        /// down. EndFire sets its emission to zero and destroys it two seconds later.
        /// </summary>
        public ParticleSystem m_shootDelayEffectPref;
        public EWeaponShootType m_shootType;
        public WeaponView m_viewPref;
        public Sprite m_icon;
        public TargeringModule m_targetingPref;
        /// <summary>
        /// When set, BeginFire creates no effects. Update then tears effects down and skips
        /// attacking on any frame where a straight ray from the spawn point hits nothing within
        /// m_traceDist.
        /// </summary>
        public bool m_activeOnlyInSuccessHit = false;
        public int m_animationItemId;
        /// <summary>
        /// When set, EndFire is ignored until at least one shot has been counted in the current
        /// session.
        /// </summary>
        public bool m_lockAttackToFirstBullet = false;
        /// <summary>
        /// When set, Update ends fire as soon as m_shootCount reaches 1.
        /// </summary>
        public bool m_oneShoot = false;
        /// <summary>
        /// Seconds after BeginFireTime during which LockWeaponSlots reports true.
        /// </summary>
        public float m_waitAnimationTime;

        public bool m_forwardFromCamera = false;
        /// <summary>
        /// When set, ray traces aim along the spawn point's forward axis instead of toward
        /// m_rayTraceEndPoint, and fire effects are turned to face the shot.
        /// </summary>
        public bool m_firstPersonShooterMode = false;

        /// <summary>
        /// When false, IsCanFire refuses while the owner's movement controller reports that it is
        /// not grounded.
        /// </summary>
        public bool m_canFireOnFly = true;
        /// <summary>
        /// Index into the slot's m_attachPoints. An out-of-range value, including the default -1,
        /// attaches the view to the slot's own transform.
        /// </summary>
        public int m_attackPointIndex = -1;
        /// <summary>
        /// Number of effect copies made per burst. DestroyFireEffects and UpdateRayWeapon loop over
        /// this count, so it must match the length of m_fireEffects.
        /// </summary>
        public int m_createFireEffectsNum = 1;
        public BaseBullet m_bulletPref = null;

        public AudioSource m_equippedSoundSource;
        public AudioEvent m_equippedSound;

        private MMO.Client.Unity.Weapon.BaseWeapon m_baseWeapon = null;
        /// <summary>
        /// Bullet speed times life_time; for example, speed 50 and life_time 0.4 give 20 units. It
        /// is the length of every raycast and the value of Range.
        /// </summary>
        private float m_traceDist = 0.0f;
        private bool m_inFire = false;
        /// <summary>
        /// Only Equipped sets this mask. Until then it is 0, and a Physics.Raycast with mask 0 hits
        /// nothing.
        /// </summary>
        private int m_rayLayerMask = 0;

        private Transform m_bulletSpawnPoint = null;
        private WeaponView m_weaponView = null;

        /// <summary>
        /// Aim point set by SetRayTargetPoint. TraiceBullet aims from the spawn point toward it,
        /// and overwrites it in first-person mode.
        /// </summary>
        private Vector3 m_rayTraceEndPoint = Vector3.zero;

        /// <summary>
        /// Effect instances of the current session. Null means none exist, and Update recreates
        /// them on the next firing frame.
        /// </summary>
        private WeaponViewEffect[] m_fireEffects = null;
        private TargeringModule m_targeting = null;
        /// <summary>
        /// Counts attacks since BeginFire reset it to zero.
        /// </summary>
        private int m_shootCount = 0;
        /// <summary>
        /// Bullets still owed by the client-bullet path. Each successful TryAttack adds
        /// bullets_per_attack, and one bullet is spawned per bullets_spawn_delay. EndFire refuses
        /// to run while this is positive.
        /// </summary>
        private int m_waitBullets = 0;
        private float m_oldWaitBulletSpawnTime = 0;

        /// <summary>
        /// Used to throttle OnCastBullet to one effect burst per 0.1 s.
        /// </summary>
        private float m_shootEffectSpawnTime = 0;

        private ParticleSystem m_shootDelayEffect = null;

        /// <summary>
        /// Counter shared by every controller. Init and RefrashInstance take its value and then
        /// increment it, so ids run 0, 1, 2… in call order.
        /// </summary>
        static int s_oldGenInstanceId = 0;

        #region PROPS
        public WeaponViewEffect[] ActiveFireEffects
        {
            get
            {
                return m_fireEffects;
            }
        }

        public TargeringModule TargeringModule
        {
            get
            {
                return m_targeting;
            }
        }

        public int InstanceId { get; private set; } = 0;

        public float AttackPower { get; set; }
        public int ShootCount { get { return m_shootCount; } }
        public bool IsEquipped { get; private set; } = false;
        public int AnimationItemId { get { return m_animationItemId; } }
        /// <summary>
        /// True for m_waitAnimationTime seconds after fire begins; with 0.5 and a BeginFireTime of
        /// 10, it is true until Time.time reaches 10.5.
        /// </summary>
        public bool LockWeaponSlots { get { return Time.time - BeginFireTime < m_waitAnimationTime; } }
        public float Range { get { return m_traceDist; } }
        public WeaponView View { get { return m_weaponView; } }

        /// <summary>
        /// When the targeting module supplies a position, each read moves the shared spawn
        /// transform there. That transform is whichever one InitVisual chose, which may be the
        /// owner's or this object's own, so this getter has a side effect.
        /// </summary>
        public Transform BulletSpawnPoint
        {
            get
            {
                if (m_targeting != null)
                {
                    var point = m_targeting.GetBulletSpawnPoint();
                    if (point != null)
                    {
                        m_bulletSpawnPoint.position = point.Value;
                    }
                }
                return m_bulletSpawnPoint;
            }
        }

        /// <summary>
        /// While firing, movement is allowed only when the record's can_move is positive; when not
        /// firing, it is always allowed.
        /// </summary>
        public bool CanMove
        {
            get
            {
                if (IsInFire)
                {
                    return WeaponRecord.can_move.Value > 0;
                }

                return true;
            }
        }
        public bool IsInFire { get { return m_inFire; } }
        public WeaponSlot Slot { get; private set; } = null;
        public int Id { get { return m_baseWeapon.Id; } }
        public EWeaponSlotType SlotType { get { return (EWeaponSlotType)WeaponRecord.weapon_slot_type_id.Value; } }
        public EWeaponType WeaponType { get { return (EWeaponType)WeaponRecord.weapon_type_id.Value; } }
        public bool IsEnable { get; set; }
        public MMO.Client.Unity.Weapon.BaseWeapon BaseWeapon { get { return m_baseWeapon; } }
        public weapon WeaponRecord { get { return BaseWeapon.Record; } }
        public float BeginFireTime { get; private set; } = 0;
        #endregion

        /// <summary>
        /// Must run before anything that reads Slot, Owner or WeaponRecord. Owner is assigned
        /// before InitVisual because InitVisual reads Owner.View and Owner.transform.
        /// </summary>
        public void Init(MMO.Client.Unity.Weapon.BaseWeapon baseWeapon, WeaponSlot slot, ItemView owner)
        {
            InstanceId = s_oldGenInstanceId;
            Owner = owner;
            s_oldGenInstanceId++;
            IsEnable = true;
            m_baseWeapon = baseWeapon;
            m_baseWeapon.onChangeState += BaseWeapon_OnChangeState;
            m_traceDist = baseWeapon.RecordBullet.speed.Value * baseWeapon.RecordBullet.life_time.Value;
            this.Slot = slot;
            InitVisual();

            // Only the local owner gets a targeting module, so remote copies always take the paths
            // where m_targeting is null.
            if (baseWeapon.Owner.IsMine)
            {
                if (m_targetingPref != null)
                {
                    m_targeting = GameObject.Instantiate(m_targetingPref, this.transform, false);                    
                }

                if (m_targeting != null)
                {
                    m_targeting.Init(this);
                }
            }

            // Creates a throwaway copy at y = -1000, fires it once and destroys it a second later.
            // This way the prefab has been instantiated and played before the first real shot.
            if (m_fireEffect != null)
            {
                var effect = GameObject.Instantiate(m_fireEffect, new Vector3(0, -1000, 0), Quaternion.identity);
                effect.OnShoot();
                GameObject.Destroy(effect.gameObject, 1);
            }

            // Same throwaway step for the delay effect, which is created but not played.
            if (m_shootDelayEffectPref != null)
            {
                var effect = GameObject.Instantiate(m_shootDelayEffectPref, new Vector3(0, -1000, 0), Quaternion.identity);
                GameObject.Destroy(effect.gameObject, 1);
            }
        }

        /// <summary>
        /// This rebinds the controller to a new BaseWeapon and gives it a new InstanceId. It
        /// unsubscribes from the previous weapon's onChangeState.
        /// </summary>
        public void RefrashInstance(MMO.Client.Unity.Weapon.BaseWeapon baseWeapon, WeaponSlot slot, ItemView owner)
        {
            InstanceId = s_oldGenInstanceId;
            s_oldGenInstanceId++;
            m_baseWeapon.onChangeState -= BaseWeapon_OnChangeState;
            m_baseWeapon = baseWeapon;
            m_baseWeapon.onChangeState += BaseWeapon_OnChangeState;
            m_traceDist = baseWeapon.RecordBullet.speed.Value * baseWeapon.RecordBullet.life_time.Value;
        }

        /// <summary>
        /// Checks run in this order: the grounded check, then BaseWeapon.IsCanAttack, then the
        /// targeting module's own gate. Without a targeting module, passing the first two is
        /// enough.
        /// </summary>
        public bool IsCanFire()
        {
            if (!m_canFireOnFly && !Owner.MovementCtrl.IsGrounded)
            {
                return false;
            }

            if (!BaseWeapon.IsCanAttack())
            {
                return false;
            }

            if (m_targeting == null)
            {
                return true;
            }
            return m_targeting.IsCanBeginFire();
        }

        /// <summary>
        /// Only opens a fire session. Shots are made later, in Update. Throwing weapons and a
        /// disabled controller are ignored.
        /// </summary>
        public void Attack()
        {
            if (!IsEnable)
            {
                return;
            }

            if (WeaponType == EWeaponType.Throwing)
            {
                return;
            }

            if (IsCanFire())
            {
                BeginFire();
            }
        }

        /// <summary>
        /// Fires once through the same gates as Attack, but does not exclude throwing weapons.
        /// </summary>
        public void OneShoot()
        {
            if (!IsEnable)
            {
                return;
            }

            if (IsCanFire())
            {
                if (!BaseWeapon.IsCanAttack())
                {
                    return;
                }
                var rc = Reseption.RcClient.Instance.Rc;
                // Sends one consume request for each entry in rc.Items that has this weapon's id,
                // a positive count and a count at least the current bullet count. Several matching
                // entries send several requests.
                foreach (var item in rc.Items)
                {
                    if (item.weapon_id.Value == BaseWeapon.Id && item.count.Value > 0 && BaseWeapon.CurrBulletsCount <= item.count.Value)
                    {
                        MMO.Client.Unity.Operations.Cl2Rc_ConsumeWeapon.SendRequest(rc, item.weapon_id.Value, null);
                    }
                }

                // With a positive shoot_delay, the shot goes through BeginFire so that Update
                // waits out the delay. Otherwise UpdateBulletWeapon attacks at once, without
                // setting m_inFire; that method only attacks for the local owner.
                float delay = WeaponRecord.shoot_delay.Value;
                if (delay > 0)
                {
                    BeginFire();
                }
                else
                {
                    UpdateBulletWeapon();
                }
            }
        }

        public void OnDeath()
        {
            if (m_inFire)
            {
                EndFire();
            }
        }

        /// <summary>
        /// Guards run in order: disabled, already firing, reloading, throwing. With forceUpdate,
        /// Update runs in this same call instead of on the next frame.
        /// </summary>
        public void BeginFire(bool forceUpdate = false)
        {
            if (!IsEnable)
            {
                return;
            }

            if (m_inFire)
            {
                return;
            }

            if (BaseWeapon.State == MMO.Common.Operations.EWeaponState.RELOAD)
            {
                return;
            }

            if (WeaponType == EWeaponType.Throwing)
            {
                return;
            }

            m_inFire = true;
            BeginFireTime = Time.time;

            // With a positive delay, or with m_activeOnlyInSuccessHit set, effects are created
            // later by Update.
            m_shootCount = 0;
            float delay = WeaponRecord.shoot_delay.Value;
            if (delay <= 0 && !m_activeOnlyInSuccessHit)
            {
                CreateFireEffects();
            }

            // Only the local owner reports FIRE to the server. Remote copies get here through
            // BaseWeapon_OnChangeState.
            if (m_baseWeapon.Owner.IsMine)
            {
                MMO.Client.Unity.Operations.Cl2Sv_ChangeWeaponState.SendRequest(Game.Instance.NetGame, (byte)Slot.Type, MMO.Common.Operations.EWeaponState.FIRE, AttackPower, null);
            }

            if (forceUpdate)
            {
                Update();
            }
        }

        /// <summary>
        /// bFromSv set to true skips the minimum-duration check, so a server transition always ends
        /// fire once the other guards pass.
        /// </summary>
        public void EndFire(bool bFromSv = false)
        {
            // While queued client bullets remain, end requests are dropped. On remote copies, the
            // client-bullet path calls EndFire again once the queue is empty and the state is
            // IDLE.
            if (m_waitBullets > 0)
            {
                return;
            }

            if (!IsEnable)
            {
                return;
            }

            if (!m_inFire)
            {
                return;
            }

            if (!m_baseWeapon.Owner.IsMine && m_shootCount == 0 && m_waitBullets > 0)
            {
                Update();
            }

            if (m_lockAttackToFirstBullet && m_shootCount == 0)
            {
                return;
            }

            float delay = WeaponRecord.shoot_delay.Value;
            // A local end request that comes before shoot_delay has elapsed, with 0.01 s of
            // tolerance, is ignored and the session stays active. For example, delay 0.5 and a
            // release 0.3 s after BeginFireTime give 0.3 − 0.5 = −0.2, which is below −0.01.
            if (!bFromSv && (Time.time - BeginFireTime) - delay < -0.01f)
            {
                return;
            }

            m_inFire = false;

            if (m_shootDelayEffect != null)
            {
                // Stops new particles but lets the ones already emitted live until the object is
                // destroyed two seconds later.
                m_shootDelayEffect.emissionRate = 0;
                GameObject.Destroy(m_shootDelayEffect.gameObject, 2);
            }

            if (m_shootType == EWeaponShootType.RAY)
            {
                // For a session that ended before any effects existed, effects are created here
                // and torn down at once. CreateFireEffects calls BeginFire on each, and
                // DestroyFireEffects calls EndFire on those still firing, so both run.
                if (m_fireEffects == null && !m_activeOnlyInSuccessHit)
                {
                    CreateFireEffects();
                }
                DestroyFireEffects();

                if (m_weaponView != null)
                {
                    m_weaponView.EndFire();
                }
            }

            if (m_shootType == EWeaponShootType.CLIENT_BULLET)
            {
                // With bWait set, every effect runs its EndFire, and destruction waits for the
                // time it returns.
                DestroyFireEffects(true);
            }

            if (m_baseWeapon.Owner.IsMine)
            {
                MMO.Client.Unity.Operations.Cl2Sv_ChangeWeaponState.SendRequest(Game.Instance.NetGame, (byte)Slot.Type, MMO.Common.Operations.EWeaponState.IDLE, AttackPower, null);
            }
        }

        public void SetRayTargetPoint(Vector3 rayPoint)
        {
            m_rayTraceEndPoint = rayPoint;
        }

        /// <summary>
        /// Applies only to non-ray weapons and is throttled to one burst per 0.1 s. Each burst
        /// replaces the m_fireEffects array, and its instances are scheduled for destruction after
        /// 4.5 s whether or not DestroyFireEffects reaches them.
        /// </summary>
        public void OnCastBullet()
        {
            if (m_shootType != EWeaponShootType.RAY)
            {
                if (Time.time - m_shootEffectSpawnTime < 0.1f)
                {
                    return;
                }
                m_shootEffectSpawnTime = Time.time;
                if (m_fireEffect != null)
                {
                    m_fireEffects = new WeaponViewEffect[m_createFireEffectsNum];
                    for (int i = 0; i < m_createFireEffectsNum; i++)
                    {
                        m_fireEffects[i] = Instantiate(m_fireEffect, BulletSpawnPoint);
                        m_fireEffects[i].transform.localPosition = Vector3.zero;
                        m_fireEffects[i].transform.localRotation = Quaternion.identity;
                        GameObject.Destroy(m_fireEffects[i].gameObject, 4.5f);
                    }
                }
                
                if (m_weaponView != null)
                {
                    m_weaponView.PlayFireAnimation();
                }
            }
        }

        /// <summary>
        /// Unsubscribes so that BaseWeapon no longer calls into this object. The view is destroyed
        /// here explicitly because InitVisual parents it under the slot or a joint, not under this
        /// controller.
        /// </summary>
        private void OnDestroy()
        {
            if (m_baseWeapon != null)
            {
                m_baseWeapon.onChangeState -= BaseWeapon_OnChangeState;
            }

            if (m_weaponView != null)
            {
                GameObject.Destroy(m_weaponView.gameObject);
            }
        }

        /// <summary>
        /// Targeting updates every frame, even when idle. The rest runs only while firing or while
        /// queued bullets remain.
        /// </summary>
        private void Update()
        {
            if (m_targeting != null)
            {
                m_targeting.OnUpdate();
            }

            if (m_waitBullets == 0 && !m_inFire)
            {
                return;
            }

            if (m_oneShoot && m_shootCount == 1)
            {
                EndFire();
                return;
            }

            // Reload pauses new attacks, but bullets already queued still drain.
            if (m_waitBullets == 0 && m_baseWeapon.State == MMO.Common.Operations.EWeaponState.RELOAD)
            {
                return;
            }

            float delay = WeaponRecord.shoot_delay.Value;
            // Remote copies wait 0.1 s less, so a delay of 0.3 becomes 0.2. A delay of 0.1 or less
            // means they do not wait at all.
            if (!m_baseWeapon.Owner.IsMine)
            {
                delay -= 0.1f;
            }

            // During the delay, the delay effect is created once and reused on later frames.
            if (delay > 0 && (Time.time - BeginFireTime) < delay)
            {
                if (m_shootDelayEffect == null && m_shootDelayEffectPref != null)
                {
                    m_shootDelayEffect = Instantiate(m_shootDelayEffectPref, BulletSpawnPoint);
                    m_shootDelayEffect.transform.localPosition = Vector3.zero;
                    m_shootDelayEffect.transform.localRotation = Quaternion.identity;
                }

                return;
            }

            if (m_activeOnlyInSuccessHit)
            {
                RaycastHit hit;
                Ray ray = new Ray(BulletSpawnPoint.position, BulletSpawnPoint.forward);
                if (!Physics.Raycast(ray, out hit, m_traceDist, m_rayLayerMask))
                {
                    DestroyFireEffects(true);
                    return;
                }
            }

            // Effects are created lazily once the delay is over. With m_activeOnlyInSuccessHit
            // set, this happens only on a frame whose ray hit something.
            if (m_fireEffects == null)
            {
                CreateFireEffects();
            }

            if (m_shootType == EWeaponShootType.RAY)
            {
                UpdateRayWeapon();
            }
            else if (m_shootType == EWeaponShootType.CLIENT_BULLET)
            {
                UpdateClientBulletWeapon();
            }
            else
            {
                // Any other shoot type reaches UpdateBulletWeapon every firing frame.
                UpdateBulletWeapon();
            }
        }

        /// <summary>
        /// Works in two stages: first it drains the bullet queue, then it tries a new attack.
        /// Remote copies return before the local attack stage.
        /// </summary>
        private void UpdateClientBulletWeapon()
        {
            var traceDir = BulletSpawnPoint.forward;
            if (BulletSpawnPoint.lossyScale.z < 0)
            {
                traceDir = -traceDir;
            }

            // At most one queued bullet spawns per frame, once more than bullets_spawn_delay
            // seconds have passed since the last one. With bullets_per_attack 3 and a spawn delay
            // of 0.05, three bullets leave about 0.05 s apart.
            if (m_waitBullets > 0)
            {
                float spawnDT = Time.time - m_oldWaitBulletSpawnTime;
                if (spawnDT > WeaponRecord.bullets_spawn_delay.Value)
                {
                    var bullet = Instantiate(m_bulletPref, BulletSpawnPoint.position, BulletSpawnPoint.rotation);
                    bullet.Init(this, AttackPower);

                    m_oldWaitBulletSpawnTime = Time.time;
                    if (m_weaponView != null)
                        m_weaponView.PlayFireAnimation();
                    if (m_fireEffects != null)
                    {
                        foreach (var effect in m_fireEffects)
                        {
                            effect.OnShoot();
                        }
                    }

                    --m_waitBullets;
                }
            }

            // A remote copy attacks only while the server state is FIRE. It ends its fire once
            // the state is back to IDLE and its queue is empty.
            if (!m_baseWeapon.Owner.IsMine)
            {
                if (m_baseWeapon.IsCanAttack() && m_inFire && BaseWeapon.State == MMO.Common.Operations.EWeaponState.FIRE)
                {
                    if (m_baseWeapon.TryAttack(BulletSpawnPoint.position, Vector3.zero, (int)Slot.m_type, false, -1, 0))
                    {
                        m_waitBullets += WeaponRecord.bullets_per_attack.Value;

                        if (m_fireEffects != null)
                        {
                            foreach (var effect in m_fireEffects)
                            {
                                effect.OnShoot();
                            }
                        }

                        ++m_shootCount;
                    }
                }

                if (BaseWeapon.State == MMO.Common.Operations.EWeaponState.IDLE && m_waitBullets == 0)
                {
                    EndFire();
                }

                return;
            }

            // On the local owner, a successful attack queues bullets_per_attack bullets, plays the
            // effects, counts the shot and notifies the targeting module.
            if (m_baseWeapon.IsCanAttack() && m_inFire)
            {
                if (m_baseWeapon.TryAttack(BulletSpawnPoint.position, Vector3.zero, (int)Slot.m_type, true))
                {
                    m_waitBullets += WeaponRecord.bullets_per_attack.Value;
                    if (m_fireEffects != null)
                    {
                        foreach (var effect in m_fireEffects)
                        {
                            if (m_firstPersonShooterMode)
                            {
                                effect.transform.forward = BulletSpawnPoint.forward;
                            }
                            effect.OnShoot();
                        }
                    }
                    ++m_shootCount;

                    if (m_targeting != null)
                    {
                        m_targeting.OnShoot();
                    }
                }
            }
        }

        /// <summary>
        /// Ray weapons build effects only if bullets remain in the clip or in storage, and they
        /// start the effects and the view at once. Client-bullet effects are only placed. In both
        /// cases, effects without m_localSpace are detached to world space after being positioned
        /// at the spawn point.
        /// </summary>
        private void CreateFireEffects()
        {
            if (m_shootType == EWeaponShootType.RAY)
            {
                if (m_fireEffect != null)
                {
                    if (BaseWeapon.CurrBulletsCount == 0 && BaseWeapon.StorageBulletsCount == 0)
                    {
                        return;
                    }

                    // When the spawn point's world z-scale is negative, its local scale is
                    // overwritten with (1, 1, -1), which drops any other local scale values.
                    if (BulletSpawnPoint.lossyScale.z < 0)
                    {
                        BulletSpawnPoint.transform.localScale = new Vector3(1, 1, -1);
                    }

                    m_fireEffects = new WeaponViewEffect[m_createFireEffectsNum];
                    for (int i = 0; i < m_createFireEffectsNum; i++)
                    {
                        m_fireEffects[i] = Instantiate(m_fireEffect, BulletSpawnPoint);
                        m_fireEffects[i].transform.localPosition = Vector3.zero;
                        m_fireEffects[i].transform.localRotation = Quaternion.identity;
                        if (!m_fireEffects[i].m_localSpace)
                        {
                            m_fireEffects[i].transform.parent = null;
                        }
                        m_fireEffects[i].BeginFire();
                    }
                    if (m_weaponView != null)
                        m_weaponView.BeginFire();
                }
            }

            if (m_shootType == EWeaponShootType.CLIENT_BULLET)
            {
                if (m_fireEffect != null)
                {
                    m_fireEffects = new WeaponViewEffect[m_createFireEffectsNum];
                    for (int i = 0; i < m_createFireEffectsNum; i++)
                    {
                        m_fireEffects[i] = Instantiate(m_fireEffect, BulletSpawnPoint);
                        m_fireEffects[i].transform.localPosition = Vector3.zero;
                        m_fireEffects[i].transform.localRotation = Quaternion.identity;
                        if (!m_fireEffects[i].m_localSpace)
                        {
                            m_fireEffects[i].transform.parent = null;
                        }
                    }

                    if (BulletSpawnPoint.lossyScale.z < 0)
                    {
                        BulletSpawnPoint.transform.localScale = new Vector3(1, 1, -1);
                    }
                }
            }
        }

        /// <summary>
        /// Effects that are still firing, or all of them when bWait is set, run EndFire and are
        /// destroyed after the time it returns. The others are destroyed with zero delay. The loop
        /// uses m_createFireEffectsNum, not the array length.
        /// </summary>
        private void DestroyFireEffects(bool bWait = false)
        {
            if (m_fireEffects != null)
            {
                for (int i = 0; i < m_createFireEffectsNum; i++)
                {
                    float waitTime = 0.0f;
                    if (m_fireEffects[i].InFire || bWait)
                    {
                        waitTime = m_fireEffects[i].EndFire();
                    }
                    GameObject.Destroy(m_fireEffects[i].gameObject, waitTime);

                    m_fireEffects[i] = null;
                }

                m_fireEffects = null;
            }
        }

        /// <summary>
        /// Only the local owner attacks here; on remote copies this does nothing.
        /// </summary>
        private void UpdateBulletWeapon()
        {
            if (m_baseWeapon == null)
            {
                return;
            }

            if (BulletSpawnPoint == null)
            {
                return;
            }

            if (m_baseWeapon.Owner.IsMine)
            {
                var traceDir = BulletSpawnPoint.forward;
                if (BulletSpawnPoint.lossyScale.z < 0)
                {
                    traceDir = -traceDir;
                }

                Vector3 bulletSpawnPoint = BulletSpawnPoint.position;

                if (m_weaponView != null && m_weaponView.m_useBuletSpawnPointOffset)
                {
                    // Places the spawn point at the owner's position plus the view offset rotated
                    // by the owner's rotation. An offset of (0, 1, 0.5) with the owner turned 90°
                    // about Y gives owner.position + (0.5, 1, 0).
                    bulletSpawnPoint = this.Owner.transform.position + this.Owner.transform.rotation * m_weaponView.m_spawnPointOffset;
                }

                if (m_targeting == null)
                {
                    m_baseWeapon.TryAttack(bulletSpawnPoint, traceDir, (int)Slot.m_type, true);
                }
                else
                {
                    // When the targeting module wants a target, the attack carries the target
                    // item's id. If it wants a target but has none, no TryAttack is made.
                    if (m_targeting.UseTarget && m_targeting.GetTarget() != null)
                    {
                        m_baseWeapon.TryAttack(bulletSpawnPoint, traceDir, (int)Slot.m_type, true, m_targeting.GetTarget().Item.Id);
                    }
                    else if (m_targeting != null && !m_targeting.UseTarget)
                    {
                        m_baseWeapon.TryAttack(bulletSpawnPoint, traceDir, (int)Slot.m_type, true, -1);
                    }
                }

                // Counted on every call, whether or not TryAttack was called or succeeded.
                ++m_shootCount;
            }
        }

        /// <summary>
        /// Traces without effects or scatter, and returns true only when TraiceBullet found an idle
        /// item of another team. In first-person mode, the trace also overwrites
        /// m_rayTraceEndPoint.
        /// </summary>
        public bool CheckAttack()
        {
            int chunkID;
            Vector3 hitPoint;
            int target = TraiceBullet(BulletSpawnPoint, out chunkID, out hitPoint, false, false);

            if (target >= 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Every effect gets the same beam length: the distance to the first hit along the spawn
        /// point's forward, or the full range when nothing is hit.
        /// </summary>
        private void UpdateRayWeapon()
        {
            var traceDir = BulletSpawnPoint.forward;
            if (BulletSpawnPoint.lossyScale.z < 0)
            {
                traceDir = -traceDir;
            }

            if (m_fireEffects != null)
            {
                for (int i = 0; i < m_createFireEffectsNum; i++)
                {
                    RaycastHit hit;
                    Ray ray = new Ray(BulletSpawnPoint.position, traceDir);
                    if (Physics.Raycast(ray, out hit, m_traceDist, m_rayLayerMask))
                    {
                        m_fireEffects[i].MaxDist = hit.distance;
                    }
                    else
                    {
                        m_fireEffects[i].MaxDist = BaseWeapon.RecordBullet.life_time.Value * BaseWeapon.RecordBullet.speed.Value;
                    }
                }
            }

            // Remote copies attack with a zero direction and no trace. The local owner traces
            // first and passes the hit point, the target id and the chunk id to TryAttack.
            if (!m_baseWeapon.Owner.IsMine)
            {
                if (m_baseWeapon.IsCanAttack())
                {
                    if (m_baseWeapon.TryAttack(BulletSpawnPoint.position, Vector3.zero, (int)Slot.m_type, false))
                    {
                        if (m_fireEffects != null)
                        {
                            for (int i = 0; i < m_createFireEffectsNum; i++)
                            {
                                m_fireEffects[i].OnShoot();
                            }
                        }

                        ++m_shootCount;
                    }
                }

                return;
            }

            if (m_baseWeapon.IsCanAttack())
            {
                int chunkID;
                Vector3 hitPoint;
                int target = TraiceBullet(BulletSpawnPoint, out chunkID, out hitPoint);

                if (m_baseWeapon.TryAttack(BulletSpawnPoint.position, hitPoint, (int)Slot.m_type, true, target, chunkID))
                {
                    if (m_fireEffects != null)
                    {
                        for (int i = 0; i < m_createFireEffectsNum; i++)
                        {
                            if (m_firstPersonShooterMode)
                            {
                                // In first-person mode, each effect is turned to face the traced
                                // hit point.
                                m_fireEffects[i].transform.forward = (hitPoint - BulletSpawnPoint.position).normalized;
                            }

                            m_fireEffects[i].OnShoot();
                        }
                    }
                    ++m_shootCount;

                    if (m_targeting != null)
                    {
                        m_targeting.OnShoot();
                    }
                }
            }
        }

        /// <summary>
        /// Standing still, below 0.1 speed, the scatter ramps up from 0 to the full value over the
        /// first 2 s of fire; a scatter of 4 gives 2 after 1 s, and 0 when not firing. Moving
        /// faster than 0.1 uses scatter_in_move. Any other case, including a speed of exactly 0.1,
        /// returns 0.
        /// </summary>
        public float GetCurrScatter()
        {
            float speed = Owner.MovementCtrl.CurrSpeed.magnitude;
            float scatter = WeaponRecord.scatter.Value;
            float scatterInMove = WeaponRecord.scatter_in_move.Value;

            if (scatter > 0 && speed < 0.1f)
            {
                float dt = Time.time - BeginFireTime;
                if (!IsInFire) { dt = 0; }

                if (dt < 2)
                {
                    scatter = Mathf.Lerp(0, scatter, dt / 2.0f);
                }
                return scatter;
            }
            if (scatterInMove > 0f && speed > 0.1f)
            {
                return scatterInMove;
            }

            return 0;
        }

        public Vector3 AddScatter(Vector3 dir)
        {
            Vector3 traceDir = dir;
            // Half the scatter, converted from degrees to radians; a scatter of 4 gives 2° ≈
            // 0.0349 rad. Each component then shifts by a uniform random amount in ±0.0349 before
            // the result is normalized.
            float curScatter = GetCurrScatter() * 0.5f * Mathf.Deg2Rad;

            traceDir = new Vector3(dir.x + curScatter * ((UnityEngine.Random.value - 0.5f) * 2),
                              dir.y + curScatter * ((UnityEngine.Random.value - 0.5f) * 2),
                              dir.z + curScatter * ((UnityEngine.Random.value - 0.5f) * 2));

            traceDir.Normalize();
            return traceDir;
        }

        /// <summary>
        /// Returns the id of a hit idle item from another team, or -1. hitPoint defaults to the end
        /// of the range, and chunkId defaults to 0.
        /// </summary>
        private int TraiceBullet(Transform from, out int chunkId, out Vector3 hitPoint, bool createEffects = true, bool applyScatter = true)
        {
            chunkId = 0;
            Vector3 traceDir = from.forward;
            if (from.lossyScale.z < 0)
            {
                traceDir = -traceDir;
            }

            if (m_firstPersonShooterMode)
            {
                m_rayTraceEndPoint = from.position + from.forward * m_traceDist;
            }

            RaycastHit hit;
            var dir = (m_rayTraceEndPoint - from.position).normalized;
            if (applyScatter)
            {
                dir = AddScatter(dir);
            }
            hitPoint = from.position + dir * m_traceDist;
            // A one-unit probe that starts one unit behind the origin along its forward axis. Any
            // collider in that span returns -1, with hitPoint left at full range.
            Ray ray = new Ray(from.position - from.forward, dir);
            if (Physics.Raycast(ray, out hit, 1.0f, m_rayLayerMask))
            {
                return -1;
            }

            ray = new Ray(from.position, dir);
            if (Physics.Raycast(ray, out hit, m_traceDist, m_rayLayerMask))
            {
                hitPoint = hit.point;
                // Hits on layers 0, 31 and 8 spawn a ground effect and never produce a target.
                if (hit.collider.gameObject.layer == 0 || hit.collider.gameObject.layer == 31 || hit.collider.gameObject.layer == 8)
                {
                    if (createEffects && m_fireEffect != null)
                    {
                        m_fireEffect.CreareGroundEffect(hit, dir);
                    }
                    return -1;
                }
                else if (hit.collider.gameObject.layer == 18)
                {
                    chunkId = 1;
                }
                else if (hit.collider.gameObject.layer == 19)
                {
                    chunkId = 2;
                }

                if (createEffects && m_fireEffect != null)
                {
                    m_fireEffect.CreareHitEffect(chunkId, hit, dir);
                }

                // A target is found only through the collider's attached Rigidbody and an ItemView
                // on it. Teammates, and items in any state other than Idle, return -1.
                var rigitBody = hit.collider.attachedRigidbody;
                if (rigitBody != null)
                {
                    ItemView item = rigitBody.transform.GetComponent<ItemView>();
                    if (item)
                    {
                        if (item.Item.Team == Owner.Item.Team)
                        {
                            return -1;
                        }
                        else if (item.Item.State == MMO.Common.EItemStates.Idle)
                        {
                            return item.Item.Id;
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Sets the mask that every raycast uses. Only visual slots move the view onto the given
        /// joint.
        /// </summary>
        public void Equipped(Transform joint, int rayLayerMask)
        {
            IsEquipped = true;
            m_rayLayerMask = rayLayerMask;
            if (Slot.m_visual)
            {
                if (m_weaponView != null)
                {
                    m_weaponView.transform.parent = joint;
                    m_weaponView.transform.localPosition = Vector3.zero;
                    m_weaponView.transform.localRotation = Quaternion.identity;
                }
            }
        }

        public void UnEquipped()
        {
            IsEquipped = false;

            if (Slot.m_visual)
            {
                if (m_weaponView != null)
                {
                    // Attach zeroes the local position, and the next line replaces it with the
                    // view's slot offset.
                    Slot.Attach(m_weaponView.transform, m_attackPointIndex);
                    m_weaponView.transform.localPosition = m_weaponView.m_slotOffset;
                    m_weaponView.transform.localRotation = Quaternion.identity;
                }
            }

            // Goes through EndFire's usual guards, so queued bullets, the first-bullet lock or an
            // unfinished delay can leave the session active.
            EndFire();
        }

        public void PlayPickupEffect()
        {
            if (m_equippedSoundSource != null && m_equippedSound != null)
            {
                m_equippedSound.Play(m_equippedSoundSource);
            }
        }

        /// <summary>
        /// A view is built only for visual slots that the owner's view does not override. Otherwise
        /// the spawn point is this object's transform and m_weaponView stays null, so every view
        /// call is skipped. A view with a spawn offset makes the owner's transform the spawn point,
        /// and UpdateBulletWeapon adds the offset.
        /// </summary>
        protected void InitVisual()
        {
            if (Slot.m_visual && !Owner.View.IsOwerrideVisual(Slot.m_type))
            {
                WeaponView view = GameObject.Instantiate(m_viewPref, Slot.transform);
                Slot.Attach(view.transform, m_attackPointIndex);
                view.transform.localPosition = view.m_slotOffset;
                view.transform.localRotation = Quaternion.identity;
                view.Init(false);
                m_bulletSpawnPoint = view.m_bulletSpawnPoint;
                if (view.m_useBuletSpawnPointOffset)
                {
                    m_bulletSpawnPoint = this.Owner.transform;
                }
                m_weaponView = view;
            }
            else
            {
                m_bulletSpawnPoint = this.transform;
            }
        }

        /// <summary>
        /// Fraction of the delay that has elapsed: with a delay of 0.5, 0.2 s after BeginFire gives
        /// 1 − 0.3/0.5 = 0.4. It is not clamped, so it exceeds 1 once the delay has passed.
        /// </summary>
        public float ShootDelayProgress
        {
            get
            {
                if (!IsInFire)
                {
                    return 0;
                }

                float delay = WeaponRecord.shoot_delay.Value;
                if (delay == 0)
                {
                    return 0;
                }

                return 1 - ((delay - (Time.time - BeginFireTime)) / delay);
            }
        }

        /// <summary>
        /// Only remote copies begin fire from a server transition. Leaving FIRE, or entering
        /// RELOAD, ends fire for every copy.
        /// </summary>
        protected void BaseWeapon_OnChangeState(MMO.Common.Operations.EWeaponState oldState)
        {
            if (oldState == MMO.Common.Operations.EWeaponState.IDLE &&
                m_baseWeapon.State == MMO.Common.Operations.EWeaponState.FIRE &&
                !BaseWeapon.Owner.IsMine)
            {
                // Copies the weapon's AttackPower first, so remote shots use it instead of
                // whatever was set before.
                AttackPower = BaseWeapon.AttackPower;
                BeginFire(true);
            }

            if (oldState == MMO.Common.Operations.EWeaponState.FIRE &&
                m_baseWeapon.State == MMO.Common.Operations.EWeaponState.IDLE)
            {
                EndFire(true);
            }

            // Entering RELOAD from any state ends fire.
            if (m_baseWeapon.State == MMO.Common.Operations.EWeaponState.RELOAD)
            {
                EndFire(true);
            }
        }

        public ItemView Owner { get; private set; }

        public bool IsInReload
        {
            get
            {
                return BaseWeapon.State == MMO.Common.Operations.EWeaponState.RELOAD;
            }
        }
    }
}
