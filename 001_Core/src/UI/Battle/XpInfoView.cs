/*
 * Pops up the xp and gold earned, treating incoming damage info as running totals. ShowDamageInfo
 * subtracts the totals recorded when the previous popup finished, builds the text and restarts the
 * fade coroutine. Only a completed fade stores the new baseline. As a result, updates arriving
 * during a fade show the sum since the last finished popup.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UI;
using Utils;
using MMO.Common.NetData;
using Core;

namespace UI.Battle
{
    public class XpInfoView : MonoBehaviour
    {
        public Text m_text;
        public CanvasGroup m_bg;
        public Utils.UiAnim.TextEffectsPlayer m_effect;
        public float m_effectTime = 3.0f;
        float m_startShowTime;

        MMO.Common.NetData.Sv2Cl_DamageInfo m_lastData;

        public void ShowDamageInfo(MMO.Common.NetData.Sv2Cl_DamageInfo data)
        {
            if (m_lastData == null)
            {
                // On the first call the baseline is zero totals.
                m_lastData = new Sv2Cl_DamageInfo();
                m_lastData.rewardXp = 0;
                m_lastData.rewardGold = 0;
                m_startShowTime = Time.time;
            }

            float rewardXp = data.rewardXp - m_lastData.rewardXp;
            float rewardGold = data.rewardGold - m_lastData.rewardGold;
            // Gains under one unit of both are ignored.
            if (rewardXp < 1 && rewardGold < 1)
                return;
            m_text.gameObject.SetActive(true);
            
            // xp 12.7 and gold 3 give "+12 xp, +3 gold", because the cast truncates; xp alone
            // gives "+12 xp".
            string text = string.Empty;
            if (rewardXp >= 1f)
            {
                text += "+" + ((int)rewardXp).ToString() + " xp";
                if (rewardGold >= 1f)
                {
                    text += ", ";
                }
            }
            if (rewardGold >= 1f)
            {
                text += "+" + ((int)rewardGold).ToString() +  " gold";
            }
            m_effect.ChangeText(text);
            m_startShowTime = Time.time;
            // Stopping the running fade leaves one coroutine, and the stopped one never stores its
            // data, so the baseline stays at the older totals.
            StopAllCoroutines();
            StartCoroutine(AnimationFade(data));
        }

        void Start()
        {
            m_bg.alpha = 0.0f;
            m_text.gameObject.SetActive(false);
        }

        IEnumerator AnimationFade(Sv2Cl_DamageInfo data)
        {
            m_bg.alpha = 1f;
            while (true)
            {
                yield return null;
                // Alpha falls linearly from 1 to 0 over m_effectTime seconds, reaching 0.5 at 1.5
                // s with the default 3.
                m_bg.alpha = Mathf.Lerp(1f, 0f, (Time.time - m_startShowTime) / m_effectTime);
                if (Time.time - m_startShowTime > m_effectTime)
                {
                    break;
                }
            }
            m_bg.alpha = 0f;
            m_text.gameObject.SetActive(false);
            // The shown totals become the baseline for the next popup.
            m_lastData = data;
        }
    }
}
