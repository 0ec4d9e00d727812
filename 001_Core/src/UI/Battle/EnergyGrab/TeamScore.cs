/*
 * Shows a team's count as text and as a bar that fills in tenths up to 10 (7 gives 0.7); at 10 or
 * more the bar is full and the effect object is shown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Battle.EnergyGrab {
    public class TeamScore : MonoBehaviour {

        public Image m_progress;
        public Text m_count;
        public Transform m_effect;

        public void SetCount(int count) {
            m_count.text = count.ToString();
            if (count < 10) {
                m_progress.fillAmount = count / 10f;
                m_effect.gameObject.SetActive(false);
            } else {
                m_progress.fillAmount = 1f;
                m_effect.gameObject.SetActive(true);
            }
        }
    }
}
