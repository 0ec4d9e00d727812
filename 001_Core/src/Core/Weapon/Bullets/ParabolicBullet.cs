/*
 * Lobbed projectile whose position is worked out from time since start, as a ballistic arc in its
 * launch frame. Every 0.03 s it raycasts along the segment between the last two sampled positions.
 * A hit, or running out of life time, collects players within the explosion radius, reports them,
 * then explodes.
 */
using UnityEngine;


namespace Core.Weapon.Bullets
{
	public class ParabolicBullet : BaseBullet
	{
		public override void OnStart()
		{
			base.OnStart();

			// z = -10000 marks that there is no previous sample yet, so the first check only
			// records the position.
			m_oldCheckPos.z = -10000;
			this.m_startPosition = transform.position;
			this.m_startRotation = transform.rotation;
			this.m_startTime = Time.time;
			// AttackPower 0 gives an 85° launch, 1 gives 45°, and 0.5 gives 65°. Lerp clamps
			// values outside 0–1.
			m_startAngle = Mathf.Lerp(85, 45, AttackPower) * Mathf.Deg2Rad;


			base.InvokeRepeating("CheckBulletCollision", 0, 0.03f);
			
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			float t = (Time.time - this.m_startTime) * m_timeScale;
			// offset
			float x = this.Record.speed.Value * t * Mathf.Cos(m_startAngle);
			// Here v is the record speed. For example, with v = 20, θ = 45° and t = 1: x ≈ 14.14
			// forward and y ≈ 14.14 - 4.9 = 9.24 up.
			float y = this.Record.speed.Value * t * Mathf.Sin(m_startAngle) - 4.9f * t * t;

			// PHYSICS GRACITY ->   -9.8m/s*2 = -4.9m/s + 2;

			Vector3 vNewPos = new Vector3(0, y, x);
			// The offset is in the launch rotation's local space, with z forward, and is added to
			// the start position.
			vNewPos = m_startPosition + m_startRotation * vNewPos;

			// Faces along the step just flown, the direction of travel.
			transform.rotation = Quaternion.LookRotation((vNewPos - transform.position).normalized);
			transform.position = vNewPos;
		}

		void CheckBulletCollision()
		{
			if (m_oldCheckPos.z < -5000)
			{
				m_oldCheckPos = transform.position;
				return;
			}

			RaycastHit hit;
			Ray ray = new Ray(m_oldCheckPos, (transform.position - m_oldCheckPos).normalized);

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
				// parent alone, unlike OnHit's GetComponentInParent.
				if (col.transform.parent == null)
					continue;

				var foreignPlayer = col.transform.parent.GetComponent<LevelObjects.ForeignPlayer>();
				if (foreignPlayer != null)
				{
					CollectTarget(foreignPlayer.Item.Id);
				}
			}
		}

		public LayerMask m_mask;
		public float m_startAngle = 0.0f;
		/// <summary>
		/// This scales elapsed time, so the arc is flown faster or slower without changing its
		/// shape.
		/// </summary>
		public float m_timeScale = 1.0f;


		Vector3 m_oldCheckPos;

		Vector3 m_startPosition = Vector3.zero;
		float m_startTime;
		Quaternion m_startRotation;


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

			// The direct hit is collected first, splash targets are added, then everything is
			// reported before exploding.
			OnLifeTimeExplosion(vPos);

			SendData2Sv();
			Explosion(vPos);
		}
	}
}
