/*
 * Shows one capture-the-flag team flag in the HUD. Init binds the view to a flag object and its UI
 * anchor. The icon takes the factory's own-team or enemy colour once the local player connects and
 * again on each team change. Each late update shows an alert while the flag's state is 2, and
 * destroys the view once the anchor is gone.
 */
using UnityEngine;
using EntryPoint;
using UnityEngine.UI;
using Core;
using LevelObjects;

namespace UI.Battle.CTF {
    public class TeamFlagView : MonoBehaviour {
        public UnityEngine.UI.Image m_icon;
        public Transform m_alertState;
        public Transform Anchore { get; set; }
        public Transform m_content;
        public Transform m_arrow;

        MMO.Client.Unity.World.Objects.TeamFlag m_flag;

        private void Start() {
            Game.Instance.WaitPlayerConnected(this.OnPlConnected);
        }

        /// <summary>
        /// Subscribes to team changes first, then applies the colour at once if the local player's
        /// item already exists.
        /// </summary>
        private void OnPlConnected(MMO.Client.Unity.Item player) {
            Game.Instance.Rules.onChangeLocalPlayerTeam += OnLocalPlayerChangeTeam;

            if (Game.Instance.Rules.LocalPlayer != null && Game.Instance.Rules.LocalPlayer.Item != null) {
                OnLocalPlayerChangeTeam();
            }
        }

        private void OnLocalPlayerChangeTeam() {
            // Init must already have set m_flag by the time this runs.
            if (Game.Instance.Rules.LocalPlayer.Item.Team == m_flag.teamId) {
                m_icon.color = Factory.Instance.m_myTeamColor;
            } else {
                m_icon.color = Factory.Instance.m_enemyTeamColor;
            }
        }

        private void OnDestroy() {
            if (Game.Instance.Rules != null)
                Game.Instance.Rules.onChangeLocalPlayerTeam -= OnLocalPlayerChangeTeam;
        }

        public void Init(MMO.Client.Unity.World.Objects.TeamFlag flag) {
            m_flag = flag;
            this.Anchore = m_flag.m_uiAnchore;
        }

        private void LateUpdate() {
            // A destroyed anchor compares equal to null in Unity, so the view removes itself when
            // its flag goes away.
            if (this.Anchore == null) {
                AppEntry.DestroyGameObject(this.gameObject, 0.0f);
                return;
            }

            if (Game.Instance.Rules.LocalPlayer == null)
                return;

            if (m_flag.state == 2) {
                m_alertState.gameObject.SetActive(true);
            } else {
                m_alertState.gameObject.SetActive(false);
            }
        }
    }

}
