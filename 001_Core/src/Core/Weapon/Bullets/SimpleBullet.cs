/*
 * Straight bullet that moves along forward at the record speed and every 0.03 s raycasts the
 * distance moved since the last sample. A hit, or running out of life time, collects players
 * within the explosion radius on m_mask, reports them and explodes.
 */
using UnityEngine;


namespace Core.Weapon.Bullets
{
	public class SimpleBullet : BaseBullet
	{
		public LayerMask m_mask;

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
			if (Physics.Raycast(ray, out hit, rayDist, this.m_mask.value))
			{
				OnHit(hit.collider, hit.point);
			}

			m_oldCheckPos = transform.position;
		}

		protected override void OnLifeTimeExplosion(Vector3 pos)
		{
			// check affected
			var cols = Physics.OverlapSphere(pos, Record.explosion_radius.Value, (int)m_mask);
			foreach (Collider col in cols)
			{
				// Only colliders with a parent count, and the ForeignPlayer is looked for on that
				// parent alone.
				if (col.transform.parent == null)
					continue;

				var foreignPlayer = col.transform.parent.GetComponent<LevelObjects.ForeignPlayer>();
				if (foreignPlayer != null)
				{
					CollectTarget(foreignPlayer.Item.Id);
				}
			}
		}

		Vector3 m_oldCheckPos;
		

		protected void OnHit(Collider col, Vector3 vPos)
		{
			if (col != null)
			{
				LevelObjects.ForeignPlayer foreignPlayer = col.GetComponentInParent<LevelObjects.ForeignPlayer>();
				if (foreignPlayer != null)
				{
					CollectTarget(foreignPlayer.Item.Id);
				}
			}

			// Splash targets are added to the direct hit. An id found both ways is reported once.
			OnLifeTimeExplosion(vPos);

			SendData2Sv();
			Explosion(vPos);
		}
	}
}
