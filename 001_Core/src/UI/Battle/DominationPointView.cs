/*
 * Draws one domination point's marker: the point's name, a background, and a capture progress bar
 * coloured friend, enemy or neutral relative to the local avatar's team. Assigning DominationPoint
 * subscribes to the point's progress and team events and applies its current values at once.
 * Unless UiMode is set, the marker follows the point on screen each late update, staying inside
 * the central part of the viewport and showing an arrow toward points that lie outside it.
 */
using MMO.Client.Unity;
using MMO.Server.World.Objects;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Battle {
    public class DominationPointView : MonoBehaviour {
        public Color m_friendColor;
        public Color m_enamyColor;
        public Color m_neutralColor;
        public Transform m_arrow;
        public Text m_pointName;
        public UnityEngine.UI.Image m_bg;
        public UnityEngine.UI.Image m_progress;

        public float m_rad;
        public bool UiMode { get; set; }

        MMO.Server.World.Objects.DominationPoint m_domPoint;

        public DominationPoint DominationPoint {
            get {
                return m_domPoint;
            }
            set {
                m_domPoint = value;
                m_domPoint.onChangeCaptureProgress += OnChangeProgress;
                m_domPoint.onChangeTeam += OnChangeTeam;

                // Applying the current values here makes the marker correct before the first event
                // arrives.
                OnChangeProgress(m_domPoint.captureProgress);
                OnChangeTeam(m_domPoint.teamId);
                m_pointName.text = m_domPoint.m_name;
            }
        }
        private void Start() {
            if (UiMode) {
                m_arrow.gameObject.SetActive(false);
            }

            // Once the local player connects, colours the bar by owner: the player's own team is
            // friend, team 0 is neutral, and any other team is enemy.
            Core.Game.Instance.WaitPlayerConnected((obj) => {
                if (NetGame.Instance.Avatar.Team == m_domPoint.teamId) {
                    m_progress.color = m_friendColor;
                } else {
                    if (m_domPoint.teamId == 0) {
                        m_progress.color = m_neutralColor;
                    } else {
                        m_progress.color = m_enamyColor;
                    }
                }
            });
        }

        /// <summary>
        /// While no team owns the point, the bar shows the capturing team's progress, so its colour
        /// follows captureTeam; once the point is owned, the colour follows teamId.
        /// </summary>
        private void OnChangeProgress(float progress) {
            if (m_domPoint.teamId == 0) { // point belongs nobody.
                if (NetGame.Instance.Avatar.Team == m_domPoint.captureTeam) {
                    m_progress.color = m_friendColor;
                } else {
                    m_progress.color = m_enamyColor;
                }
            } else {
                if (NetGame.Instance.Avatar.Team == m_domPoint.teamId) {
                    m_progress.color = m_friendColor;
                } else {
                    m_progress.color = m_enamyColor;
                }
            } 
            m_progress.fillAmount = progress;
        }

        private void OnChangeTeam(int team) {
            if (team == 0) {
                m_bg.color = m_neutralColor;
            } else {
                // An owned point shows a full bar.
                m_progress.fillAmount = 1f;
                
            }
        }

        private void LateUpdate() {
            if (UiMode) {
                return;
            }

            // Markers stay within the viewport band 0.3 to 0.7 on both axes.
            const float cBorderPos = 0.3f;
            Camera camera = Camera.main;

            if (camera != null) {
                Vector3 viewPoint = camera.transform.InverseTransformPoint(this.DominationPoint.transform.position);
                // Forcing the camera-space depth to at least 1 hands WorldToViewportPoint a point
                // in front of the camera that keeps the same sideways and vertical offset.
                viewPoint.z = Mathf.Max(viewPoint.z, 1f);
                viewPoint = camera.WorldToViewportPoint(camera.transform.TransformPoint(viewPoint));

                // Example: viewport (0.9, 0.5) lies right of 0.7, so the arrow appears; its
                // direction (0.4, 0) normalises to (1, 0), giving 0 degrees, pointing right. The
                // marker itself is then clamped to x 0.7.
                if (viewPoint.x < cBorderPos || viewPoint.x > (1 - cBorderPos) || viewPoint.y < cBorderPos || viewPoint.y > (1 - cBorderPos)) {
                    m_arrow.gameObject.SetActive(true);
                    Vector3 discAxis = viewPoint - new Vector3(0.5f, 0.5f, 0f);
                    discAxis.z = 0.0f;
                    discAxis.Normalize();

                    float angleRad = Mathf.Atan2(discAxis.y, discAxis.x);
                    float angle = angleRad * 180.0f / Mathf.PI;
                    m_arrow.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
                } else {
                    m_arrow.gameObject.SetActive(false);
                }
                
                // z is kept, so ViewportToScreenPoint receives the depth computed above.
                viewPoint = new Vector3(Mathf.Clamp(viewPoint.x, cBorderPos, 1 - cBorderPos), Mathf.Clamp(viewPoint.y, cBorderPos, 1 - cBorderPos), viewPoint.z);


                transform.position = camera.ViewportToScreenPoint(viewPoint);
            }
        }
    }
}
