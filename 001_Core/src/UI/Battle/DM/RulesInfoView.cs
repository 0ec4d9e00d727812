/*
 * Shows the deathmatch round timer and the local player's rank. The timer arrives through the
 * owner BattleUi's onTimer event; the rank is polled every frame and animated only when it
 * changes. m_owner must be assigned before Start subscribes, and OnDestroy unsubscribes.
 */
using UnityEngine;
using Utils.UiAnim;
using UnityEngine.UI;

namespace UI.Battle.DM {
    public class RulesInfoView : MonoBehaviour {
        public BattleUi m_owner;
        public Text m_roundTime;
        public TextEffectsPlayer m_rank;

        /// <summary>
        /// Starts at 0, so the first non-zero rank is animated.
        /// </summary>
        private int m_oldRank;

        void Start() {
            m_owner.onTimer += OnTimer;
        }

        private void OnDestroy() {
            m_owner.onTimer -= OnTimer;
        }

        private void Update() {
            if (m_oldRank != Rules.Deathmatch.LocalPlayerRank) {
                m_rank.ChangeText("#" + Rules.Deathmatch.LocalPlayerRank.ToString());
                m_oldRank = Rules.Deathmatch.LocalPlayerRank;
            }
        }

        private void OnTimer(int timeFromSv) {
            // From 10 seconds down, the bare number is played through the text effect; above that,
            // the time is shown as m:ss, so 75 appears as "1:15".
            if (timeFromSv <= 10) {
                TextEffectsPlayer txtRoundTimer = m_roundTime.GetComponent<TextEffectsPlayer>();
                txtRoundTimer.ChangeText(timeFromSv.ToString());
            } else {
                m_roundTime.text = BattleUi.Time2Str(timeFromSv);
            }
            m_roundTime.gameObject.SetActive(true);
        }
    }
}
