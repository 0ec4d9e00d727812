/*
 * Shows the local player's super power charge. Start waits for the player connection, which sets
 * m_inited. From then on, Update reads the "sprpwr" property each frame, fills the progress image
 * and shows the active animation only at exactly 100.
 */
using UnityEngine;
using MMO.Client.Unity;
using Core;
using UnityEngine.UI;
using Utils;
using Utils.Joystick;

namespace UI.Battle
{
	public class SuperJoystickView : MonoBehaviour
	{
		public Image m_progress;
		public Transform m_activeAnim;
		public Joystick m_joystick;

		void Start()
		{
			Game.Instance.WaitPlayerConnected(OnLocalPlayerCreated);
		}

		private bool m_inited = false;


		private void OnLocalPlayerCreated(MMO.Client.Unity.Item lp)
		{
			m_inited = true;
		}

		void Update()
		{
			if (!m_inited)
				return;

			var localPlayer = Game.Instance.Rules.LocalPlayer.Item;
			// A missing or non-int property makes this null and leaves the view unchanged for that
			// frame; a value of 50 fills half the image.
			int? superPower = localPlayer.Property["sprpwr"] as int?;
			if (superPower != null)
			{
				m_progress.fillAmount = superPower.Value / 100f;

				if (superPower.Value == 100)
				{
					m_activeAnim.gameObject.SetActive(true);
				}
				else
				{
					m_activeAnim.gameObject.SetActive(false);
				}
			}
		}
	}
}
