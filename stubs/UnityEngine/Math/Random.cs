// Stands in for the engine (Unity): Random, the engine's seeded random numbers (Range is max-exclusive for ints,
// inclusive for floats).
using System;

namespace UnityEngine
{
	public static class Random
	{
		static readonly object s_Lock = new object();
		static int s_Seed = Environment.TickCount;
		static System.Random s_Rng = new System.Random(s_Seed);

		public static int seed
		{
			get { return s_Seed; }
			set { InitState(value); }
		}
		public static void InitState(int seed)
		{
			lock (s_Lock) { s_Seed = seed; s_Rng = new System.Random(seed); }
		}

		/// <summary>
		/// NextDouble stays below 1, so value and float Range never reach their upper end, unlike
		/// Unity, whose Random.value and float Range include it; a given seed also yields a
		/// different sequence than Unity's generator.
		/// </summary>
		static double Next() { lock (s_Lock) return s_Rng.NextDouble(); }

		public static float value => (float)Next();
		public static float Range(float min, float max) => min + (max - min) * (float)Next();
		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			lock (s_Lock) return s_Rng.Next(min, max);
		}
		public static Vector2 insideUnitCircle
		{
			get
			{
				float a = value * Mathf.PI * 2f, r = Mathf.Sqrt(value);
				return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r);
			}
		}
		public static Vector3 onUnitSphere
		{
			get
			{
				float z = value * 2f - 1f, a = value * Mathf.PI * 2f, r = Mathf.Sqrt(1f - z * z);
				return new Vector3(Mathf.Cos(a) * r, Mathf.Sin(a) * r, z);
			}
		}
		public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0);
		public static Quaternion rotation => Quaternion.Euler(value * 360f, value * 360f, value * 360f);
		public static Color ColorHSV() => Color.HSVToRGB(value, value, value);
	}
}
