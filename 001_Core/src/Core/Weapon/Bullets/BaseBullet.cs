/*
 * Base MonoBehaviour for projectiles. Init binds the owner weapon, its bullet record, ownership,
 * start time and an empty target list, and Unity's Start/Update pass control to virtual
 * OnStart/OnUpdate. When the record's life time runs out, OnUpdate calls a subclass hook that can
 * collect area targets, reports the collected targets, then calls Explosion, which plays effects
 * and destroys the object. Reporting has to come before Explosion, because after it m_bExplosion
 * blocks the report.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Core.Weapon.Bullets
{
	public class BaseBullet : MonoBehaviour
	{
		private WeaponController m_owner;	
		private StaticData.bullet m_bulletRecord;
		/// <summary>
		/// The first call to Explosion sets this. After that, further explosions and reports are
		/// blocked.
		/// </summary>
		protected bool m_bExplosion;

		public Transform m_explosionEffect;
		public ParticleSystem m_viewEffect;
		public ParticleSystem m_trailEffect;

		public WeaponController Owner
		{
			get { return m_owner; }
		}

		public StaticData.bullet Record { get { return m_bulletRecord; } }

		public bool IsMine { get; private set; }

		public float StartTime { get; protected set; }

		public float AttackPower { get; set; }

		public List<int> CollectedTargets { get; protected set; }

		public virtual void Init(WeaponController owner, float attackPower)
		{
			this.m_owner = owner;
			AttackPower = attackPower;
			// The record is looked up by the weapon's bullet id, and OnUpdate reads it, so Init
			// must run before the first Update.
			m_bulletRecord		= StaticDb.Instance.bullet[owner.BaseWeapon.BulletId];

			IsMine				= owner.Owner.Item.IsMine;
			StartTime			= Time.time;
			CollectedTargets	= new List<int>();
		}

		public virtual void OnStart()
		{

		}

		public virtual void OnUpdate()
		{
			// time is expired for destroyable bullets.
			if (IsLifeTimeExpired())
			{
				// explosion
				OnLifeTimeExplosion(this.transform.position);
				SendData2Sv();

				Explosion(this.transform.position);
			}
		}

		void Start()
		{
			this.OnStart();
		}

		void Update()
		{
			this.OnUpdate();
		}

		protected virtual void SendData2Sv()
		{
			// A bullet that has exploded has reported already (a hit and expiry in the same frame).
			if (m_bExplosion)
				return;
			// With no collected targets, nothing is sent.
			if (CollectedTargets.Count > 0)
			{
				MMO.Client.Unity.Operations.TryAttack.SendRequest_ClientBullet(Game.Instance.NetGame, Owner.Owner.Item,
						(int)Owner.SlotType, false, CollectedTargets, null);
			}
		}


		

		

		protected bool IsLifeTimeExpired()
		{
			float currlifeTime = Time.time - StartTime;
			// The life time is compared in seconds against the time since StartTime, which a
			// subclass may reset.
			if (currlifeTime > m_bulletRecord.life_time.Value)
				return true;

			return false;
		}

		protected virtual void OnLifeTimeExplosion(Vector3 pos)
		{
			
		}

		protected void CollectTarget(int target)
		{
			// Duplicate ids are ignored, so each target is reported once.
			if (!CollectedTargets.Exists(x => x == target))
				CollectedTargets.Add(target);
		}

		protected void Explosion(Vector3 vPos)
		{
			if (m_bExplosion)
				return;

			m_bExplosion = true;

			// The effect spawns one unit back along the bullet's forward, turned 90 degrees about
			// X.
			if (m_explosionEffect != null)
				LevelObjects.Factory.Instance.SpawnEffect(
					this.m_explosionEffect,
					vPos - transform.forward,
					Quaternion.Euler(90, 0, 0),
					7);

			if (m_viewEffect != null)
			{
				// Up to 10 live particles are read and ended by setting their lifetime to zero.
				ParticleSystem.Particle[] ap = new ParticleSystem.Particle[10];
				var count = m_viewEffect.GetParticles(ap);
				if (count > 0)
				{
					for (int i = 0; i < count; ++i)
						ap[i].remainingLifetime = 0;
					m_viewEffect.SetParticles(ap, count);
				}
			}

			if (m_trailEffect != null)
			{
				// The trail stops drifting in world space, and its current particles are made
				// fully transparent.
				var velocityModule = m_trailEffect.velocityOverLifetime;
				velocityModule.enabled = true;
				velocityModule.x = 0.0f;
				velocityModule.y = 0.0f;
				velocityModule.z = 0.0f;
				velocityModule.space = ParticleSystemSimulationSpace.World;

				ParticleSystem.Particle[] ap = new ParticleSystem.Particle[10];
				var count = m_trailEffect.GetParticles(ap);
				if (count > 0)
				{
					for (int i = 0; i < count; ++i)
						ap[i].color = new Color(0, 0, 0, 0);

					m_trailEffect.SetParticles(ap, count);
				}

			}

			Destroy(this.gameObject);
		}

		

	}
}
