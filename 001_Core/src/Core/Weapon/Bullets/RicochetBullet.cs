/*
 * Straight bullet that bounces off walls. It moves along forward at the record speed, and every
 * 0.03 s it raycasts from the last sample for the distance moved since then. A player hit reports
 * that one player at once and explodes. A wall hit reflects the direction and restarts the life
 * timer.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Core.Weapon.Bullets
{
	public class RicochetBullet : BaseBullet
	{
		public LayerMask m_maskWalls;
		public LayerMask m_maskPlayers;
		public Transform m_ricochetEffectPref;

		Vector3 m_oldCheckPos;

		public override void OnStart()
		{
			base.OnStart();

			// z = -10000 marks that there is no previous sample yet, so the first check only
			// records the position.
			m_oldCheckPos.z = -10000;
			base.InvokeRepeating("CheckBulletCollision", 0, 0.03f);
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			transform.position = this.transform.position + this.transform.forward * this.Record.speed.Value * Time.deltaTime;
		}

		void CheckBulletCollision()
		{
			if (m_oldCheckPos.z < -5000)
			{
				m_oldCheckPos = transform.position;
				return;
			}

			RaycastHit hit;
			Ray ray = new Ray(m_oldCheckPos, transform.forward);

			float rayDist = (transform.position - m_oldCheckPos).magnitude;
			// Player hits are tested before walls, and a bullet exploded by OnHit does not
			// bounce.
			if (Physics.Raycast(ray, out hit, rayDist, this.m_maskPlayers.value))
			{
				OnHit(hit.collider, hit.point);
			}

			if (!m_bExplosion && Physics.Raycast(ray, out hit, rayDist, m_maskWalls.value))
			{
				// Restarting StartTime means the bullet lives for a full life time after each
				// bounce.
				this.StartTime = Time.time;
				this.transform.forward = Vector3.Reflect(this.transform.forward, hit.normal);


				if (m_ricochetEffectPref != null)
				{
					Transform effect = GameObject.Instantiate(m_ricochetEffectPref, hit.point, Quaternion.LookRotation(hit.normal));
					// The ricochet effect is removed after 2 seconds.
					Destroy(effect.gameObject, 2);
				}
			}

			m_oldCheckPos = transform.position;
		}

		

		protected void OnHit(Collider col, Vector3 vPos)
		{
			if (col != null)
			{
				LevelObjects.ForeignPlayer foreignPlayer = col.GetComponentInParent<LevelObjects.ForeignPlayer>();
				if (foreignPlayer != null)
				{
					// The hit is sent on its own one-item list. Nothing in this class fills
					// CollectedTargets, so expiry reports nothing.
					List<int> targetIds = new List<int>();
					targetIds.Add(foreignPlayer.Item.Id);
					MMO.Client.Unity.Operations.TryAttack.SendRequest_ClientBullet(MMO.Client.Unity.NetGame.Instance, Owner.Owner.Item,
						(int)Owner.SlotType, false, targetIds, null);
				}
			}
			
			Explosion(vPos);
		}
	}
}
