// Stand-in for the Unity engine (UnityEngine): Random, seedable (xorshift128), and LayerMask over a layer table the host may fill.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static uint s0, s1, s2, s3;
		static int m_seed;
		static Random() { InitState(0); }
		public static void InitState(int seed)
		{
			m_seed = seed; s0 = (uint)seed; s1 = s0 * 1812433253u + 1; s2 = s1 * 1812433253u + 1; s3 = s2 * 1812433253u + 1;
			if ((s0 | s1 | s2 | s3) == 0) s3 = 1;
		}
		static uint Next() { uint t = s0 ^ (s0 << 11); s0 = s1; s1 = s2; s2 = s3; s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8); return s3; }
		public static float value => (Next() & 0x7FFFFF) / 8388607f;
		public static float Range(float min, float max) => min + (max - min) * value;
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			if (max > min) return min + (int)(Next() % (uint)((long)max - min));
			return min - (int)(Next() % (uint)((long)min - max));
		}
		public static Vector3 onUnitSphere { get { float z = Range(-1f, 1f), a = Range(0f, 2 * Mathf.PI), r = Mathf.Sqrt(1 - z * z); return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z); } }
		public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Cbrt(value);
	}

	public struct LayerMask
	{
		static readonly string[] names = new string[32];
		static LayerMask() { ResetNames(); }
		internal static void ResetNames() { Array.Clear(names, 0, 32); names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI"; }
		// Host API: names a layer (a name belongs to one layer only, so naming 18 "UI" takes it from the built-in 5).
		public static void SetLayerName(int layer, string name) { for (int i = 0; i < 32; i++) if (names[i] == name) names[i] = null; names[layer] = name; }
		public static int NameToLayer(string name) { for (int i = 0; i < 32; i++) if (names[i] != null && names[i] == name) return i; return -1; }
	}
}
