/*
 * Shows both team scores and the round timer for the energy-grab mode, fed by the owner BattleUi.
 * Start first copies the owner's stored scores, then subscribes to its score and timer events;
 * OnDestroy removes both handlers.
 */
using UnityEngine;
using Utils.UiAnim;
using UnityEngine.UI;

namespace UI.Battle.EnergyGrab {
    public class RulesInfoView : MonoBehaviour {
        public BattleUi m_owner;

        public TextEffectsPlayer m_myScore;
        public TextEffectsPlayer m_enamyScore;
        public Text m_roundTime;


        void Start() {
            // Reading the stored scores before subscribing means a score set before this view
            // started is still shown.
            OnChangeScore(m_owner.MyTeamScore, m_owner.EnemyTeamScore);

            m_owner.onTimer += OnTimer;
            m_owner.onChangeScore += OnChangeScore;
        }

        private void OnDestroy() {
            m_owner.onTimer -= OnTimer;
            m_owner.onChangeScore -= OnChangeScore;
        }

        private void OnChangeScore(int myScore, int enamyScore) {
            m_myScore.ChangeText(myScore.ToString());
            m_enamyScore.ChangeText(enamyScore.ToString());
        }

        private void OnTimer(int timeFromSv) {
            // From 10 seconds down, the bare number goes through the text effect; above that,
            // Time2Str gives m:ss, so 130 appears as "2:10".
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
