/*
 * Shows both bases' health bars from the local player's side and alerts the player when the bar in
 * m_blueFlagHpView drops. Each frame it refills both bar images. On a drop it plays a sound and
 * starts a short colour flash, at most once every five seconds.
 */
using System.Collections.Generic;
using Core;
using LevelObjects;
using MMO.Client.Unity.Items;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Rules
{

    public class DestroyBase : GameRules
    {

        public MMO.Client.Unity.World.Objects.Destroyable m_redFlag;
        public MMO.Client.Unity.World.Objects.Destroyable m_blueFlag;

        public Image m_redFlagHpView;
        public Image m_blueFlagHpView;

        public AudioSource m_audioBaseAttaked;
        private float m_fOldAttackTime;

        protected override void Init()
        {

        }

        IEnumerator AnimateBaseHp()
        {

            // Waits one frame before flashing; the loop then alternates a tint and white every 0.3
            // s for about four seconds and ends on white.
            yield return null;

            float fStartTime = Time.time;
            while (Time.time - fStartTime < 4f)
            {

                m_blueFlagHpView.color = new Color(1, 0.4f, 0.5f, 1);
                yield return new WaitForSeconds(0.3f);

                m_blueFlagHpView.color = Color.white;
                yield return new WaitForSeconds(0.3f);
            }

            m_blueFlagHpView.color = Color.white;

        }

        protected override void OnUpdate()
        {
            bool bAttacked = false;

            if (Game.Instance.Rules.LocalPlayer != null)
            {
                // For team 2 each bar shows the flag of its own colour; for any other team the
                // bars swap, so m_blueFlagHpView shows m_blueFlag for team 2 and m_redFlag
                // otherwise. Example: hp 300 of hpMax 1000 gives a fill of 0.3.
                if (Game.Instance.Rules.LocalPlayer.Item.Team == 2)
                {
                    float fOld = m_blueFlagHpView.fillAmount;

                    m_redFlagHpView.fillAmount = (float)m_redFlag.hp / (float)m_redFlag.hpMax;
                    m_blueFlagHpView.fillAmount = (float)m_blueFlag.hp / (float)m_blueFlag.hpMax;
                    if (m_blueFlagHpView.fillAmount < fOld)
                    {
                        bAttacked = true;
                    }
                }
                else
                {
                    float fOld = m_blueFlagHpView.fillAmount;


                    m_redFlagHpView.fillAmount = (float)m_blueFlag.hp / (float)m_blueFlag.hpMax;
                    m_blueFlagHpView.fillAmount = (float)m_redFlag.hp / (float)m_redFlag.hpMax;
                    if (m_blueFlagHpView.fillAmount < fOld)
                    {
                        bAttacked = true;
                    }
                }
            }

            // m_fOldAttackTime starts at 0, so alerts are also held back until Time.time passes
            // five seconds.
            if (bAttacked && (Time.time - m_fOldAttackTime) > 5f)
            {
                m_fOldAttackTime = Time.time;
                m_audioBaseAttaked.Play();
                StartCoroutine(AnimateBaseHp());
            }
        }
    }

}
