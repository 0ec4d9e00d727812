/*
 * Drives one weapon slot of the local player's HUD, bound to the slot type set in
 * m_weaponSlotType. Each method finds the slot's weapon by scanning the player's weapon
 * controllers for the first non-null one whose slot type matches. Update greys and disables the
 * slot when nothing matches or total ammo is zero; otherwise it refreshes icon, alpha, ammo text
 * and cooldown fill. OnActivate fires a single shot and DropWeapon sends a drop request to the
 * server. m_currInstanceId persists between frames so one-time setup runs only when the weapon
 * instance changes.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Weapon;
using Core;
using MMO.Client.Unity.World.Objects;
using MMO.Client.Unity;

namespace UI
{
	public class LocalPlayerWeaponSlot : MonoBehaviour
	{
        public Text m_bulletsCount;

        public Image m_icon;
        public Image m_cooldown;

        public CanvasGroup m_canvasGroup;

        public StaticData.EWeaponSlotType m_weaponSlotType;

        public UnityEngine.UI.Button m_dropWeapon;

        /// <summary>
        /// Fires once only for MELEE or PRIMARY slots; other slot types find their weapon but do
        /// nothing.
        /// </summary>
        public void OnActivate()
        {
            var weapons = Game.Instance.Rules.LocalPlayer.WeaponControllers;
            foreach (var weapon in weapons)
            {
                if (weapon != null)
                    if (weapon.Slot != null)
                        if (weapon.Slot.Type == m_weaponSlotType)
                        {
                            if (weapon.Slot.Type == StaticData.EWeaponSlotType.MELEE)
                                weapon.OneShoot();
                            else if (weapon.Slot.Type == StaticData.EWeaponSlotType.PRIMARY)
                                weapon.OneShoot();
                            break;
                        }

            }
        }


        /// <summary>
        /// Last ammo values drawn, used by UpdateBulletsLable to skip rewriting unchanged text.
        /// </summary>
        private int m_oldBulletsCount;
        private int m_oldStorageBulletsCount;
        /// <summary>
        /// Copied into the weapon's IsEnable every frame; when false the slot is also dimmed.
        /// </summary>
        private bool m_isEnable = true;

        public void DropWeapon()
        {
            WeaponController selectedController = null;
            var weapons = Game.Instance.Rules.LocalPlayer.WeaponControllers;
            foreach (var weapon in weapons)
            {
                if (weapon != null)
                    if (weapon.Slot != null)
                        if (weapon.Slot.Type == m_weaponSlotType)
                        {
                            selectedController = weapon;
                            break;
                        }               
            }
            if (selectedController != null)
            {
                // Sends the weapon id and the slot type as its integer value; no request goes out
                // when the slot is empty.
                MMO.Client.Unity.Operations.Cl2Sv_DropWeapon.SendRequest(Core.Game.Instance.NetGame, selectedController.Id, (int)m_weaponSlotType);
            }
           
            
        }

        /// <summary>
        /// Rewrites the label only when current or stored ammo changed, and a negative current
        /// count clears it. If the static bullets_count is 1, the label shows the combined total,
        /// so 1 loaded and 4 stored shows "5". Other weapons show "current/stored", such as
        /// "12/48".
        /// </summary>
        void UpdateBulletsLable(WeaponController controller)
        {
            if (m_bulletsCount == null)
                return;
            
            if (controller.BaseWeapon.CurrBulletsCount != m_oldBulletsCount
                || controller.BaseWeapon.StorageBulletsCount != m_oldStorageBulletsCount)
            {
                m_oldBulletsCount = controller.BaseWeapon.CurrBulletsCount;
                m_oldStorageBulletsCount = controller.BaseWeapon.StorageBulletsCount;

                if (m_oldBulletsCount < 0)
                {
                    m_bulletsCount.text = string.Empty;
                }
                else
                {
                    if (StaticDb.Instance.weapon[controller.BaseWeapon.Id].bullets_count.Value == 1)
                    {
                        m_bulletsCount.text = (m_oldBulletsCount + m_oldStorageBulletsCount).ToString();
                    }
                    else
                    {
                        m_bulletsCount.text = m_oldBulletsCount.ToString() + "/" + m_oldStorageBulletsCount.ToString();
                    }
                }
            }
        }


        /// <summary>
        /// InstanceId of the weapon last set up, or -1 when the slot is empty or out of ammo.
        /// </summary>
        int m_currInstanceId = -1;
        private void Update()
        {
            if (Game.Instance.Rules.LocalPlayer != null)
            {
                WeaponController selectedController = null;
                var weapons = Game.Instance.Rules.LocalPlayer.WeaponControllers;
                foreach (var weapon in weapons)
                {
                    if (weapon != null)
                        if (weapon.Slot != null)
                            if (weapon.Slot.Type == m_weaponSlotType)
                            {
                                selectedController = weapon;
                                break;
                            }

                }
                // Both loaded and stored ammo at zero count as empty, so 0 plus 0 greys the slot.
                if (selectedController == null || (selectedController.BaseWeapon.CurrBulletsCount + selectedController.BaseWeapon.StorageBulletsCount == 0))
                {
                    m_canvasGroup.alpha = 0.5f;
                    m_canvasGroup.interactable = false;
                    m_icon.color = Color.black;
                    if (m_bulletsCount != null)
                        m_bulletsCount.text = string.Empty;

                    if (m_dropWeapon != null)
                        m_dropWeapon.gameObject.SetActive(false);
                    // The weapon is set up again once it has ammo.
                    m_currInstanceId = -1;
                }
                else
                {
                    // Icon, colour and drop button are reset only when a different weapon instance
                    // lands in the slot, or a weapon gets ammo again.
                    if (m_currInstanceId != selectedController.InstanceId)
                    {
                        // Sentinel counts so UpdateBulletsLable sees a change and redraws for the
                        // new weapon.
                        m_oldBulletsCount = -999;
                        m_oldStorageBulletsCount = -999;
                        m_icon.sprite = selectedController.m_icon;
                        m_icon.color = Color.white;
                        // Melee weapons leave the slot non-interactable.
                        m_canvasGroup.interactable = (selectedController.WeaponType != StaticData.EWeaponType.MELEE);
                        if (m_dropWeapon != null)
                            m_dropWeapon.gameObject.SetActive(true);
                    }
                    m_currInstanceId = selectedController.InstanceId;
                    // Alpha is reset to full each frame, then dropped to 0.5 if the weapon cannot
                    // fire or the slot is disabled.
                    m_canvasGroup.alpha = 1f;

                    if (!selectedController.IsCanFire())
                    {
                        m_canvasGroup.alpha = 0.5f;
                    }
                    UpdateBulletsLable(selectedController);
                    // A cooldown of 0.5 or less shows no fill. Longer ones drain from 1 as
                    // CooldownProgress rises, so progress 0.25 gives 0.75.
                    if (selectedController.BaseWeapon.Cooldown > 0.5f)
                    {
                        m_cooldown.fillAmount = 1f - selectedController.BaseWeapon.CooldownProgress;
                    }
                    else
                    {
                        m_cooldown.fillAmount = 0.0f;
                    }
                    // Reloading overrides the cooldown fill with the share of the reload still
                    // remaining.
                    if (selectedController.BaseWeapon.State == MMO.Common.Operations.EWeaponState.RELOAD)
                    {
                        m_cooldown.fillAmount = 1f - selectedController.BaseWeapon.ReloadProgress;
                    }

                    selectedController.IsEnable = m_isEnable;
                    if (!m_isEnable)
                    {
                        m_canvasGroup.alpha = 0.5f;
                    }
                }
            }
        }
	}
}
