/*
 * Screen-space label that follows a world object, showing a name, a health bar with a trailing
 * old-health bar, a health number, an energy count and an emoji bubble. Each frame, LateUpdate
 * projects the Anchore transform through the active player camera, and it destroys the label once
 * Anchore is null. SetHpProgress and LateUpdate share m_inDown and m_beginDamageTime. A health
 * change opens a one-second window, after which the old-health bar animates down to the current
 * fill over another second.
 */
using System.Collections;
using UI.Battle;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace UI
{
    public class ObjectLable : MonoBehaviour
    {
        /// <summary>
        /// Must be assigned before the first LateUpdate or the label destroys itself. Unity's
        /// equality treats a destroyed transform as null too.
        /// </summary>
        public Transform Anchore
        {
            get;
            set;
        }
        public Text m_name;
        public Transform m_content;
        public Image m_hpProgress;
        public Image m_hp;
        public Image m_OldHpProgress;
        public Color m_friendColor;
        public Color m_enamyColor;
        public Image m_emojiCloud;
        public Image m_emojiView;

        public Transform m_lowDistView;

        public CanvasGroup m_canvasGroup;

        public Text m_hpValue;

        public Transform m_bulletsRelod;
        public Image[] m_weaponReloadProgress;
        public Image[] m_weaponReloadSuccess;



        public Transform m_energyView;
        public Text m_energyValue;

        private static Color RED = new Color(1f, 0f, 0f, 0.6f);
        private static Color WHITE = new Color(1f, 1f, 1f, 0.6f);


        /// <summary>
        /// Only a setter, and it ignores the value: any assignment hides the name and tints the bar
        /// with the friend colour.
        /// </summary>
        public bool LocalPlayer
        {
            set
            {
                m_name.gameObject.SetActive(false);
                m_hpProgress.color = m_friendColor;
            }
        }

        public int Level
        {
            set
            {
                if (value >= LevelObjects.Factory.Instance.m_levelIcons.Length)
                {
                    return;
                }
            }
        }

        private bool m_bIsEnemy;
        /// <summary>
        /// Colours are repainted only when the flag changes. Because the default is false,
        /// assigning false first leaves the inspector colours untouched.
        /// </summary>
        public bool IsEnemy
        {
            get
            {
                return m_bIsEnemy;
            }
            set
            {
                if (m_bIsEnemy  != value)
                {
                    if (value)
                    {
                        m_name.color = m_enamyColor;
                        m_hpProgress.color = m_enamyColor;
                    }
                    else
                    {
                        m_name.color = m_friendColor;
                        m_hpProgress.color = m_friendColor;
                    }

                }

                m_bIsEnemy = value;
            }
        }


        
        public void ColorizeLocalPlayer()
        {
            m_name.color = Color.green;
            m_hpProgress.color = Color.green;
        }

        public void StartTargeting()
        {
        }

        public void StopTargeting()
        {
        }

        public void SetTargetingProgress(float progress)
        {
        }

        public void SetHide(bool hide)
        {
            m_content.gameObject.SetActive(!hide);
        }

        /// <summary>
        /// Negative health shows as "0".
        /// </summary>
        public void SetHp(int hp)
        {
            if (hp < 0)
            {
                m_hpValue.text = "0";
                return;
            }
            m_hpValue.text = hp.ToString();
        }

        /// <summary>
        /// A drop in fill makes the label fully opaque. The old bar jumps up at once when health
        /// rises but stays high on a drop, so it trails behind. Only the first call after the
        /// window closes records the start time, so the shrink begins one second after the first
        /// hit of a burst.
        /// </summary>
        public void SetHpProgress(float fProgress)
        {
            if (m_hpProgress.fillAmount > fProgress)
            {
                m_canvasGroup.alpha = 1f;
            }
            m_hpProgress.fillAmount = fProgress;
            if (m_OldHpProgress.fillAmount < fProgress)
            {
                m_OldHpProgress.fillAmount = fProgress;
            }

            if (!m_inDown)
            {
                m_beginDamageTime = Time.time;
                m_inDown = true;
            }
        }

        /// <summary>
        /// Elapsed seconds serve as the lerp factor, so the bar reaches fillTarget after one second
        /// and is then set exactly to it.
        /// </summary>
        private IEnumerator AnimateOldHp(float fillTarget)
        {
            float startTime = Time.time;
            float startFill = m_OldHpProgress.fillAmount;
            while (true)
            {
                m_OldHpProgress.fillAmount = Mathf.Lerp(startFill, fillTarget, Time.time - startTime);
                if (Time.time- startTime > 1f)
                {
                    m_OldHpProgress.fillAmount = fillTarget;
                    break;
                }
                yield return null;
            }
        }

        private float m_beginDamageTime;
        private bool m_inDown;

        public void OnDeath()
        {
            m_content.gameObject.SetActive(false);
        }

        public void OnIdle()
        {
            m_content.gameObject.SetActive(true);
        }

        public void SetEnergyCount(int count)
        {
            // The number is written even when the view is hidden for counts of zero or below.
            m_energyValue.text = count.ToString();
            if (count > 0)
            {
                m_energyView.gameObject.SetActive(true);
            }
            else
            {
                m_energyView.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Unknown emoji names are ignored, and enemies see only emoji marked visible to them.
        /// Showing also reveals the content, and HideEmoji runs four seconds later by name through
        /// Invoke, closing only the cloud.
        /// </summary>
        public void OnShowEmoji(string emoji)
        {
            var emo = LevelObjects.Factory.Instance.FindEmoji(emoji);
            if (emo != null)
            {
                if (IsEnemy)
                {
                    if (!emo.Value.m_visible2Enamy)
                    {
                        return;
                    }
                }
                m_emojiView.sprite = emo.Value.m_sprite;
                m_emojiCloud.gameObject.SetActive(true);
                m_content.gameObject.SetActive(true);
                Invoke("HideEmoji", 4f);
            }
        }

        private void HideEmoji()
        {
            m_emojiCloud.gameObject.SetActive(false);
        }

        private void LateUpdate()
        {
            if (Anchore == null)
            {
                EntryPoint.AppEntry.DestroyGameObject(gameObject, 0f);
                return;
            }
           if (Core.Game.Instance.Rules.LocalPlayer == null)
                return;
           
            if (LevelObjects.Player.ActiveCamera != null)
            {

                Vector3 pos = LevelObjects.Player.ActiveCamera.WorldToScreenPoint(Anchore.position);
                // Points behind the camera have negative z, so the label keeps its last position
                // instead of being placed by a mirrored projection.
                if (pos.z > 0f)
                {
                    transform.position = pos;
                }
            }

            
            // Closes the window opened by SetHpProgress and starts shrinking the old bar toward
            // the current fill.
            if (m_inDown && Time.time - m_beginDamageTime > 1f)
            {
                m_inDown = false;
                StartCoroutine(AnimateOldHp(m_hpProgress.fillAmount));
            }
        }
    }
}
