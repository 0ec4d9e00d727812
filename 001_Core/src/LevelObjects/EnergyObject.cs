/*
 * Shows an energy pickup that, once bound to its item, starts at the item's spawn point and flies
 * in an arc to the item's position over two seconds. When a collider carrying a Player component
 * touches it, a pick-up request for the local player's item is sent through the network game.
 */
using System;
using System.Collections;
using UnityEngine;
using MMO.Common;
using MMO.Client.Unity.Items;

namespace LevelObjects
{
    public class EnergyObject : ItemView
    {
		private Vector3	m_targetPos;

        protected override void OnAttachItem()
        {
			m_targetPos = Item.Position;
			MMO.Client.Unity.Items.EnergyObject pickup = Item as MMO.Client.Unity.Items.EnergyObject;
			transform.position = pickup.SpawnPos;
			StartCoroutine(AnimateFly());
        }

        protected override void OnDetachItem()
        {
        }

		/// <summary>
		/// Анимация перелета объекта в точку старта.
		/// </summary>
		private IEnumerator AnimateFly()
		{
			const float animationTime = 2.0f;
			float       startTime         = Time.time;
			Vector3		pos = transform.position;

			while (true) 
			{
				float dt = Time.time - startTime;
				if (dt > animationTime)
					dt = animationTime;

				Vector3 xz     = Vector3.Lerp(pos, m_targetPos, dt / animationTime); 
				// Height is the sine of 0 to π times 25, measured from world y = 0: it is zero at
				// both ends and 25 at one second.
				float y         = (float)(Math.Sin(Mathf.Lerp(0, (float)Math.PI, dt / animationTime)) * 25.0);
				transform.position = new Vector3(xz.x, y, xz.z);
                                
                if (dt >= animationTime)
					break;

				yield return null;
			}
		}

        private void OnTriggerEnter(Collider col)
        {
            if (col == null)
            {
                return;
            }
            
            Player pl = col.GetComponent<Player>();
            if (pl == null)
            {
                return;
            }
			
			MMO.Client.Unity.Operations.TryPickUp.SendRequest(Core.Game.Instance.NetGame, Core.Game.Instance.Rules.LocalPlayer.Item, Item, null);
        }
		
    }
}
