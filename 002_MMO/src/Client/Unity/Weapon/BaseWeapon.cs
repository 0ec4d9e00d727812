using System.Collections.Generic;

using UnityEngine;

using MMO.Common.Operations;
using MMO.Common;


namespace MMO.Client.Unity.Weapon
{
    /// <summary>
    /// Client view of a weapon: cooldown, reload and ammo, with the server's count taking priority
    /// on success.
    /// </summary>
    public class BaseWeapon
    {
        StaticData.weapon m_record;

        StaticData.bullet m_recordBullet;

        /// <summary>
        /// -100 makes the first shot pass the cooldown check right after creation.
        /// </summary>
        float m_fOldAttackTime = -100;
        float m_fStartReloadTime;

        #region Патроны
        int m_iCurrBulletsCount;
        int m_storageBulletsCount;
        float m_fOldBulletsResponceTime;

        /// <summary>
        /// Время после запроса сервера по обноалению данных патронов.
        /// </summary>
        public float OldSvSynchResponceTime
        {
            get { return m_fOldBulletsResponceTime; }
        }
        /// <summary>
        /// Максимально количество патронов
        /// </summary>
        public int MaxBulletsCount
        {
            get { return m_record.bullets_count.Value; }
        }
        /// <summary>
        /// Количество патронов в текушей обойме.
        /// </summary>
        public int CurrBulletsCount
        {
            get { return m_iCurrBulletsCount; }
        }
        /// <summary>
        /// Хронилище (те, которые в обойме, - не прихватываем)
        /// </summary>
        public int StorageBulletsCount
        {
            get { return m_storageBulletsCount; }
        }
        #endregion

        #region Свойства
        /// <summary>
        /// Сила атаки. Возможно, код устарел.
        /// </summary>
        public float AttackPower
        {
            get;
            private set;
        }
        /// <summary>
        /// Кулдаун на перезарядку.
        /// </summary>
        public float Cooldown
        {
            get { return m_record.cooldown.Value; }
        }
        /// <summary>
        /// Время на перезарядку оружия.
        /// </summary>
        public float ReloadTime
        {
            // reload_time is scaled by AttackSpeed per 1000; reload 4 with AttackSpeed 500 gives
            // 2.
            get { return m_record.reload_time.Value * (Owner.AttackSpeed / 1000f); }
        }
        /// <summary>
        /// Id оружия.
        /// </summary>
        public int Id
        {
            get { return m_record.id.Value; }
        }
        /// <summary>
        /// Id пули.
        /// </summary>
        public int BulletId
        {
            get { return m_record.bullet_id.Value; }
        }
        /// <summary>
        /// Растояние кулдауна мнгновения от 0 до 1, в зависимости от времени выстрела.
        /// </summary>
        public float CooldownProgress
        {
            // Not clamped; goes past 1 once the cooldown is over.
            get { return (Time.time - m_fOldAttackTime) / Cooldown; }
        }
        /// <summary>
        /// Растояние перезарядки
        /// </summary>
        public float ReloadProgress
        {
            // Not clamped; only meaningful while State is Reload.
            get { return (Time.time - m_fStartReloadTime) / ReloadTime; }
        }
        public EWeaponState State
        {
            get;
            private set;
        }
        /// <summary>
        /// Текушии объект на котором это оружие.
        /// </summary>
        public Item Owner
        {
            get;
            private set;
        }
        /// <summary>
        /// Улучшение
        /// </summary>
        public ItemEquipmentSlotUpgrades Upgrades
        {
            get;
            private set;
        }
        /// <summary>
        /// Запись статических данных.
        /// Все свойства не константные, так как могут еняться при улучшениях.
        /// </summary>
        public StaticData.weapon Record
        {
            get { return m_record; }
        }
        /// <summary>
        /// Запись на пулю.
        /// Все свойства не константные, так как могут еняться при улучшениях.
        /// </summary>
        public StaticData.bullet RecordBullet
        {
            get { return m_recordBullet; }
        }
        #endregion

        #region Действия
        public System.Action onAttackSuccess;
        public System.Action<EWeaponState> onChangeState;
        #endregion

        /// <summary>
        /// armedBullets -1 means a full clip; storage then stays 0, whatever storageBullets says.
        /// </summary>
        public BaseWeapon(int iId, Item owner, int armedBullets = -1, int storageBullets = -1, ItemEquipmentSlotUpgrades upgrades = null)
        {
            m_record = StaticDb.Instance.weapon[iId];
            Owner = owner;
            Upgrades = upgrades;
            
            if (armedBullets == -1)
            {
                m_iCurrBulletsCount = MaxBulletsCount;
                m_fStartReloadTime = 0;
            }
            else
            {
                m_iCurrBulletsCount = armedBullets;
                m_storageBulletsCount = storageBullets;
            }

            // Bullet record is read before upgrades so both records can be changed together.
            m_recordBullet = StaticDb.Instance.bullet[m_record.bullet_id.Value];
            // Наложение апгрейдов
            if (upgrades != null)
            {
                // Upgrades are applied to these record copies by ref, so every getter after this
                // sees upgraded values.
                StaticData.Upgrades.WeaponUpgradesInfo.ApplyUpgrades(m_record.id.Value, upgrades.m_damage, upgrades.m_range, upgrades.m_reload, upgrades.m_ammo, upgrades.m_fireRate,
                    ref m_record, ref m_recordBullet);
            }
        }

        /// <summary>
        /// Может-ли дать выстрел.
        /// </summary>
        public bool IsCanAttack()
        {
            // Energy weapons need "sprpwr" on the owner; a missing value throws.
            if (m_record.energy_cost.Value > 0)
            {
                if( (Owner.Property["sprpwr"] as int?).Value < m_record.energy_cost.Value) return false;
            }

            // MaxBulletsCount 0 means unlimited ammo, so the clip check is skipped.
            if (MaxBulletsCount > 0) // Тоесть, если оружее не бесконечное, как например лазер
            {
                if (m_record.bullets_per_attack.Value > m_iCurrBulletsCount) return false;
            }

            // Unlike TryAttack, reload state is not checked here.
            return Time.time - m_fOldAttackTime >= Cooldown;
        }
        /// <summary>
        /// Крайне приближенный метод выстрела!
        /// Тут и кулдоны на выстрелы и расчеты попадания какбы на клиенте считаются.
        /// </summary>
        /// <param name="vTo">Конечная точка траектории</param>
        /// <param name="slotId">Слот оружия на транспорте </param>
        /// <param name="sendAttackToServer">Отправлять, что не совсем правильно, выстрел на сервер.</param>
        /// <param name="itemTargetId">Цель атаки. -1, если атака ни кого не атакует.</param>
        public virtual bool TryAttack(Vector3 vFrom, Vector3 vTo, int slotId, bool sendAttackToServer = true, int itemTargetId = -1, int chunkId = 0)
        {
            // Reload blocks only until ReloadTime passes; the state itself is not changed here.
            if (State == EWeaponState.RELOAD)// Если перезарядка
            {
                if (Time.time - m_fStartReloadTime < ReloadTime) return false;
            }

            if (Time.time - m_fOldAttackTime < Cooldown) return false;

            if (MaxBulletsCount > 0) // Тоесть, если оружее не бесконечное, как например лазер
            {
                if (m_record.bullets_per_attack.Value > m_iCurrBulletsCount) return false;
            }

            // Ammo is not spent locally; the count comes from the server response.
            if (sendAttackToServer)
            {
                // Weapon types 1 and 3 send a bullet, 2 a ray, 5 a client bullet; other types send
                // nothing but still start the cooldown.
                if (Record.weapon_type_id.Value == 1 || Record.weapon_type_id.Value == 3)
                {
                    MMO.Client.Unity.Operations.TryAttack.SendRequest_Bullet(Owner.Game, Owner, slotId, vFrom, vTo, itemTargetId, TryAttack_Response);
                }
                else if (Record.weapon_type_id.Value == 2)
                {
                    MMO.Client.Unity.Operations.TryAttack.SendRequest_Ray(Owner.Game, Owner, slotId, itemTargetId, chunkId, TryAttack_Response);
                }
                else if (Record.weapon_type_id.Value == 5)
                {
                    MMO.Client.Unity.Operations.TryAttack.SendRequest_ClientBullet(Owner.Game, Owner, slotId, true, new List<int>(), TryAttack_Response);
                }

                // Cooldown starts when the request is sent, not when the reply comes, so a refused
                // shot still costs a cooldown.
                m_fOldAttackTime = Time.time;
            }
            else
            {
                m_fOldAttackTime = Time.time;
            }

            return true;
        }

        /// <summary>
        /// Меняет состояние оружия и применяет силу атаки (даже при 0%)
        /// </summary>
        public void ChangeState(EWeaponState state, float power)
        {
            EWeaponState old = State;

            State = state;
            AttackPower = power;

            // Entering Reload, even again, restarts the reload timer.
            if (State == EWeaponState.RELOAD) m_fStartReloadTime = Time.time;

            // Если перезарядка закончена
            if (old == EWeaponState.RELOAD && state == EWeaponState.IDLE)
            {
                // Full clip from storage: max 10, clip 3, storage 20 gives clip 10 and storage 13.
                if (m_storageBulletsCount >= MaxBulletsCount)
                {
                    int needBullets = MaxBulletsCount - m_iCurrBulletsCount;
                    m_iCurrBulletsCount = MaxBulletsCount;
                    m_storageBulletsCount -= needBullets;
                }
                else if ((m_iCurrBulletsCount + m_storageBulletsCount) > MaxBulletsCount)
                {
                    m_storageBulletsCount = (m_iCurrBulletsCount + m_storageBulletsCount) - MaxBulletsCount;
                    m_iCurrBulletsCount = MaxBulletsCount;
                }
                else
                {
                    m_iCurrBulletsCount += m_storageBulletsCount;
                    m_storageBulletsCount = 0;
                }
            }

            // Событие происходит после перездачи значений
            if (onChangeState != null) onChangeState(old);
        }

        /// <summary>
        /// Server sets the clip count directly; storage stays as it is.
        /// </summary>
        public void ChangeBulletsFromSv(int bulletsCount)
        {
            m_iCurrBulletsCount = bulletsCount;
            m_fOldBulletsResponceTime = Time.time;
        }

        /// <summary>
        /// Failed replies change nothing, and the cooldown already started stays.
        /// </summary>
        private void TryAttack_Response(IOperationHandler handler, EOpRet retCore)
        {
            MMO.Common.Operations.TryAttack.Response response = (handler.GetResponse()) as MMO.Common.Operations.TryAttack.Response;
            
            if (response.m_bSuccess)
            {
                m_iCurrBulletsCount = response.m_bulletsCount;
                m_storageBulletsCount = response.m_storateBulletsCount;
                m_fOldBulletsResponceTime = Time.time;

                // Call Anim
                if (onAttackSuccess != null) onAttackSuccess();
            }
        }
    }
}
