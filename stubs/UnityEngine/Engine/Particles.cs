// Stands in for the engine (Unity): ParticleSystem and ParticleSystemRenderer. No particles are made: a system keeps its settings and
// counts as playing from Play until its duration and particle lifetime have passed (for ever while looping), at its playback speed.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public struct MinMaxCurve
		{
			public float constant;
			public MinMaxCurve(float constant) { this.constant = constant; }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		public struct Burst
		{
			public float time;
			public short minCount;
			public short maxCount;
			public Burst(float time, short count) { this.time = time; minCount = count; maxCount = count; }
		}

		// A view onto its system's emission settings, as the engine's module structs are.
		public struct EmissionModule
		{
			readonly ParticleSystem m_System;
			internal EmissionModule(ParticleSystem system) { m_System = system; }
			public MinMaxCurve rateOverTime { get { return m_System.m_Rate; } set { m_System.m_Rate = value; } }
			public void SetBursts(Burst[] bursts) { m_System.m_Bursts = bursts != null ? (Burst[])bursts.Clone() : new Burst[0]; }
			public int GetBursts(Burst[] bursts) { int n = Mathf.Min(bursts.Length, m_System.m_Bursts.Length); System.Array.Copy(m_System.m_Bursts, bursts, n); return n; }
		}

		MinMaxCurve m_Rate = new MinMaxCurve(10f);
		Burst[] m_Bursts = new Burst[0];
		bool m_Playing;
		float m_StartedAt;

		public bool loop = true;
		public float duration = 5f;
		public float startDelay;
		public float startLifetime = 5f;
		public float playbackSpeed = 1f;

		public EmissionModule emission { get { return new EmissionModule(this); } }

		public bool isPlaying
		{
			get
			{
				if (m_Playing && !loop && (Time.time - m_StartedAt) * playbackSpeed >= startDelay + duration + startLifetime) m_Playing = false;
				return m_Playing;
			}
		}

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			if (!isPlaying) m_StartedAt = Time.time;
			m_Playing = true;
			if (withChildren) foreach (ParticleSystem c in GetComponentsInChildren<ParticleSystem>()) if (c != this) c.Play(false);
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			m_Playing = false;
			if (withChildren) foreach (ParticleSystem c in GetComponentsInChildren<ParticleSystem>()) if (c != this) c.Stop(false);
		}
		public void Clear() { }
	}

	public sealed class ParticleSystemRenderer : Renderer { }
}
