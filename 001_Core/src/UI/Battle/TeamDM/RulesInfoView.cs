/*
 * Team deathmatch header showing both team scores and the round timer from a BattleUi owner. Start
 * draws the current scores once and then subscribes to the owner's timer and score events.
 * OnDestroy removes the same handlers so the owner stops calling into a destroyed view.
 */
using UnityEngine;
using UnityEngine.UI;
using UI;
using Utils;

namespace UI.Battle.TeamDM
{
    public class RulesInfoView : MonoBehaviour
    {
        public BattleUi m_owner;
        public Utils.UiAnim.TextEffectsPlayer m_myScore;
        public Utils.UiAnim.TextEffectsPlayer m_enamyScore;
        public Text m_roundTime;

        void Start()
        {
            OnChangeScore(m_owner.MyTeamScore, m_owner.EnemyTeamScore);
            m_owner.onTimer += OnTimer;
            m_owner.onChangeScore += OnChangeScore;
        }


        void OnDestroy()
        {
            m_owner.onTimer -= OnTimer;
            m_owner.onChangeScore -= OnChangeScore;
        }

        void OnChangeScore(int myScore, int enamyScore)
        {
            m_myScore.ChangeText(myScore.ToString());
            m_enamyScore.ChangeText(enamyScore.ToString());
        }

        void OnTimer(int timeFromSv)
        {
            // At 10 or fewer seconds the bare number goes through the text effects player on the
            // same object, so 7 shows "7"; above that BattleUi.Time2Str formats it.
            if (timeFromSv <= 10)
            {
                Utils.UiAnim.TextEffectsPlayer animText = m_roundTime.GetComponent<Utils.UiAnim.TextEffectsPlayer>();
                animText.ChangeText(timeFromSv.ToString());
            }
            else
                m_roundTime.text = BattleUi.Time2Str(timeFromSv);
            // The label is switched on at every tick, whichever branch wrote it.
            m_roundTime.gameObject.SetActive(true);
        }
    }
}
