/*
 * Floating hit label. SetText stores the position and a random screen-scaled shift, swaps the text
 * through the effects player and plays the animation.
 */
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace UI.Battle
{
	public class HitText : ObjectInPool
	{
		public Utils.UiAnim.TextEffectsPlayer m_damage;
		public Animation m_animation;
		public Text m_text;
		public float m_randomShiftPos = 0.05f;
		Vector3 m_pos;
		Vector3 m_shiftPos;

		private void OnDisable()
		{
			// Disabling stops the animation and restores white text, so the next SetText starts
			// from a clean state.
			m_animation.Stop();
			m_text.color = Color.white;
		}

		public void SetText(Vector3 pos, string text)
		{
			m_pos = pos;
			m_shiftPos = Screen.width * m_randomShiftPos * new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
			m_damage.ChangeText(text);
            m_animation.Play();
		}
	}
}
