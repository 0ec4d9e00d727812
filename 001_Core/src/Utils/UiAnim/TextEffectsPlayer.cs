using UnityEngine;
using UnityEngine.UI;

namespace Utils.UiAnim
{
    /// <summary>
    /// Sits beside a Text. A new text pops: the object is scaled to m_scale and shrinks back to 1
    /// over m_time.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class TextEffectsPlayer : MonoBehaviour
    {
        public float m_scale = 1.5f;
        public float m_time = 0.3f;

        private float m_startTime = -1000.0f;

        public void ChangeText(string text)
        {
            GetComponent<Text>().text = text;
            m_startTime = Time.time;
        }

        private void Update()
        {
            float t = Mathf.Clamp01((Time.time - m_startTime) / m_time);
            transform.localScale = Vector3.one * Mathf.Lerp(m_scale, 1, t);
        }
    }
}
