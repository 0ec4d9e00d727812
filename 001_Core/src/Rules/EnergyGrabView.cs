/*
 * Shows the team scores and round timer for the EnergyGrab mode. The timer is visible only while
 * the rules state is Play, and timer events (id 1) update its text only in that state. Score
 * events (id 4) go to the two TeamScore widgets, with the local player's team as the "my" score.
 */
using System.Collections;
using Core;
using MMO.Client.Unity;
using UI.Battle.EnergyGrab;
using Utils.UiAnim;

namespace Rules
{
    public class EnergyGrabView : GameRules
    {
        public TeamScore m_myScore;
        public TeamScore m_enamyScore;
        public TextEffectsPlayer m_timer;

        public override bool HaveEnamyTeam
        {
            get { return true; }
        }

        protected override void Init()
        {
            m_myScore.SetCount(0);
            m_enamyScore.SetCount(0);
        }

        protected override void OnUpdate()
        {
            if (NetGame.Instance.Scene.RulesImpl.state == (int) MMO.Common.EnergyGrab.EState.Play)
            {
                m_timer.gameObject.SetActive(true);
            }
            else
            {
                m_timer.gameObject.SetActive(false);
            }
        }

        public override void OnGameRulerEvent(int iEventId, Hashtable param)
        {
            if (iEventId == 1 && LocalPlayer != null)
            {
                if (NetGame.Instance.Scene.RulesImpl.state == (int)MMO.Common.EnergyGrab.EState.Play)
                {
                    // The Hashtable indexer gives null for a missing key, and a value that is not
                    // a boxed int also becomes null, so in either case the text stays as it is.
                    int? timer = param["timer"] as int?;
                    if (timer != null)
                    {
                        m_timer.ChangeText(timer.Value.ToString());
                    }
                }
            }
            else if (iEventId == 4 && LocalPlayer != null)
            {
                int score1 = 0;
                int score2 = 0;

                // A missing or non-int score returns before the base handler; the base acts only
                // on event 1, so nothing is skipped there.
                if (!TryReadValue("score1", param, ref score1))
                    return;
                if (!TryReadValue("score2", param, ref score2))
                    return;

                Game.Instance.WaitPlayerConnected(item =>
                {
                    if (LocalPlayer.Item.Team == 1)
                    {
                        m_myScore.SetCount(score1);
                        m_enamyScore.SetCount(score2);
                    }
                    else
                    {
                        m_myScore.SetCount(score2);
                        m_enamyScore.SetCount(score1);
                    }
                });
            }

            // Event 1 also reaches the base, which updates the shared round timer on the battle
            // UI.
            base.OnGameRulerEvent(iEventId, param);
        }
    }
}
