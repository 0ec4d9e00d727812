/*
 * Holds only a progress image reference for an auto-attack indicator.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	public class SniperAutoAttackIndicator : MonoBehaviour
	{
		public Image m_progress;
	}
}
