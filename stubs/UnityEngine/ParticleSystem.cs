// Stand-in for the Unity engine (UnityEngine): ParticleSystem - emission and particle lifetimes counted over time, nothing drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only World exists here; Unity's enum also has Local and Custom.
    /// </summary>
    public enum ParticleSystemSimulationSpace { World }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// A particle holds only its remaining lifetime and color, with no position, velocity or
        /// size as in Unity, so the shape radius and velocity settings below are stored but move
        /// nothing.
        /// </summary>
        public struct Particle
        {
            public float remainingLifetime;
            public Color color;
        }

        public struct MinMaxCurve
        {
            /// <summary>
            /// The float is dropped, so every converted curve is the same empty value and x, y and
            /// z read back alike; in Unity the number becomes the curve's constant.
            /// </summary>
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve();
        }

        public struct ShapeModule
        {
            internal ParticleSystem m_system;

            public float radius { get { return m_system.m_shapeRadius; } set { m_system.m_shapeRadius = value; } }
        }

        public struct VelocityOverLifetimeModule
        {
            internal ParticleSystem m_system;

            public bool enabled { get { return m_system.m_velocityEnabled; } set { m_system.m_velocityEnabled = value; } }
            public MinMaxCurve x { get { return m_system.m_velocity[0]; } set { m_system.m_velocity[0] = value; } }
            public MinMaxCurve y { get { return m_system.m_velocity[1]; } set { m_system.m_velocity[1] = value; } }
            public MinMaxCurve z { get { return m_system.m_velocity[2]; } set { m_system.m_velocity[2] = value; } }
            public ParticleSystemSimulationSpace space { get { return m_system.m_velocitySpace; } set { m_system.m_velocitySpace = value; } }
        }

        public float duration = 5f;
        public bool loop = true;
        public bool playOnAwake = true;
        public float startLifetime = 5f;
        public float emissionRate = 10f;
        public int maxParticles = 1000;
        public Color startColor = Color.white;

        float m_shapeRadius = 1f;
        bool m_velocityEnabled;
        MinMaxCurve[] m_velocity = new MinMaxCurve[3];
        ParticleSystemSimulationSpace m_velocitySpace;

        List<Particle> m_particles = new List<Particle>();
        bool m_started, m_playing;
        float m_playTime, m_simTime, m_emitCarry;

        public ShapeModule shape => new ShapeModule { m_system = this };
        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule { m_system = this };

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.Simulate();
                ps.m_started = ps.m_playing = true;
                ps.m_playTime = ps.m_simTime;
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.Simulate();
                ps.m_started = true;
                ps.m_playing = false;
            }
        }

        public bool IsAlive(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.Simulate();
                if (ps.m_playing || ps.m_particles.Count > 0)
                    return true;
            }
            return false;
        }

        public int GetParticles(Particle[] particles)
        {
            Simulate();
            int n = System.Math.Min(particles.Length, m_particles.Count);
            m_particles.CopyTo(0, particles, 0, n);
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            m_particles.Clear();
            for (int i = 0; i < size; i++)
                if (particles[i].remainingLifetime > 0f)
                    m_particles.Add(particles[i]);
        }

        IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        // Brings the particles up to Time.time: ages them and emits emissionRate per second while
        // playing (a non-looping system stops after duration). Play on awake starts at the first look.
        void Simulate()
        {
            float now = Time.time;
            if (!m_started && playOnAwake)
            {
                m_started = m_playing = true;
                m_playTime = m_simTime = now;
            }
            float from = System.Math.Min(m_simTime, now), dt = now - from;
            m_simTime = now;
            for (int i = m_particles.Count - 1; i >= 0; i--)
            {
                Particle p = m_particles[i];
                p.remainingLifetime -= dt;
                if (p.remainingLifetime <= 0f)
                    m_particles.RemoveAt(i);
                else
                    m_particles[i] = p;
            }
            if (!m_playing)
                return;
            float to = now;
            if (!loop && now - m_playTime >= duration)
            {
                to = m_playTime + duration;
                m_playing = false;
            }
            if (emissionRate <= 0f)
                return;
            float t = from + (1f - m_emitCarry) / emissionRate;
            for (; t <= to; t += 1f / emissionRate)
                if (now - t < startLifetime && m_particles.Count < maxParticles)
                    m_particles.Add(new Particle { remainingLifetime = startLifetime - (now - t), color = startColor });
            m_emitCarry = 1f - (t - to) * emissionRate;
        }
    }
}
