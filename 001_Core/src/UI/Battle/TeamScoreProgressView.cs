/*
 * Shows one team's score as a number and, if m_progress is set, as a fill. The team is either the
 * local player's own (m_isFriend) or the other one. On player connection it pulls score1 and
 * score2 from the rules. Rules property changes arrive directly, and both routes meet in
 * OnGameRulesPropertyChanged.
 */
using UnityEngine;
using UI.Battle;
using UI;
using Core.Weapon;
using UnityEngine.UI;
using Core;
using MMO.Client.Unity;

namespace UI.Battle
{
	public class TeamScoreProgressView : MonoBehaviour
	{
		public bool m_isFriend;

		public Image m_progress;
		public Text m_cout;

		/// <summary>
		/// The maxscore rules property, fetched lazily and kept once it is non-null; it stays null
		/// while m_progress is missing.
		/// </summary>
		object m_maxScore = null;

		void Start()
		{
			Core.Game.Instance.OnConnectPlayer += OnConnectPlayer;
			Core.Game.Instance.onGameRulesPropertyChanged += OnGameRulesPropertyChanged;
		}

		private void OnDestroy()
		{
			Core.Game.Instance.OnConnectPlayer -= OnConnectPlayer;
			Core.Game.Instance.onGameRulesPropertyChanged -= OnGameRulesPropertyChanged;
		}

		private void OnConnectPlayer(MMO.Client.Unity.Item obj)
		{
			OnGameRulesPropertyChanged(
				"score1",
				Core.Game.Instance.NetGame.Scene.RulesImpl.GetProperty("score1"));
			OnGameRulesPropertyChanged(
				"score2",
				Core.Game.Instance.NetGame.Scene.RulesImpl.GetProperty("score2"));
		}

		private void OnGameRulesPropertyChanged(string name, object value)
		{
			// score1 maps to team 1 and score2 to team 2; any other property name is ignored.
			int teamIndex = 0;
			if (name == "score1")
				teamIndex = 1;
			if (name == "score2")
				teamIndex = 2;

			if (teamIndex != 0)
			{
				if (NetGame.Instance.Avatar != null)
				{
					int maxScore = 0;
					if (m_maxScore == null)
					{
						if (m_progress != null)
							m_maxScore = NetGame.Instance.Scene.RulesImpl.GetProperty("maxscore");
					}
					// A friend view accepts only its own team's score, an enemy view accepts every
					// other team's.
					if ((NetGame.Instance.Avatar.Team == teamIndex && m_isFriend) ||
						(NetGame.Instance.Avatar.Team != teamIndex && !m_isFriend))
					{
						int? score = value as int?;
						if (m_maxScore != null)
						{
							maxScore = (int)m_maxScore;
						}
						UpdateProgress(score.Value, maxScore);
					}
				}
			}
		}

		public void UpdateProgress(int score, int maxScore)
		{
			if (m_progress != null)
			{
				// Score 30 of maxscore 50 gives a fill of 0.6.
				m_progress.fillAmount = score / (float)maxScore;
			}
			m_cout.text = score.ToString();
		}
	}
}
