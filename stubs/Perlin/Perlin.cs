// Stand-in for the Perlin noise class the game uses: 3D gradient noise (values about -1..1), the same for every instance.
using UnityEngine;

public class Perlin
{
	static readonly int[] P = BuildPermutation();

	static int[] BuildPermutation()
	{
		var p = new int[512];
		var rng = new System.Random(12345);
		var perm = new int[256];
		for (int i = 0; i < 256; i++) perm[i] = i;
		for (int i = 255; i > 0; i--) { int j = rng.Next(i + 1); int t = perm[i]; perm[i] = perm[j]; perm[j] = t; }
		for (int i = 0; i < 512; i++) p[i] = perm[i & 255];
		return p;
	}


	public float Noise(float x, float y, float z)
	{
		int X = Mathf.FloorToInt(x) & 255, Y = Mathf.FloorToInt(y) & 255, Z = Mathf.FloorToInt(z) & 255;
		x -= Mathf.Floor(x); y -= Mathf.Floor(y); z -= Mathf.Floor(z);
		float u = Fade(x), v = Fade(y), w = Fade(z);
		int A = P[X] + Y, AA = P[A] + Z, AB = P[A + 1] + Z, B = P[X + 1] + Y, BA = P[B] + Z, BB = P[B + 1] + Z;
		return Lerp(w, Lerp(v, Lerp(u, Grad(P[AA], x, y, z), Grad(P[BA], x - 1, y, z)),
		                       Lerp(u, Grad(P[AB], x, y - 1, z), Grad(P[BB], x - 1, y - 1, z))),
		               Lerp(v, Lerp(u, Grad(P[AA + 1], x, y, z - 1), Grad(P[BA + 1], x - 1, y, z - 1)),
		                       Lerp(u, Grad(P[AB + 1], x, y - 1, z - 1), Grad(P[BB + 1], x - 1, y - 1, z - 1))));
	}

	static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);
	static float Lerp(float t, float a, float b) => a + t * (b - a);

	static float Grad(int hash, float x, float y, float z)
	{
		int h = hash & 15;
		float u = h < 8 ? x : y, v = h < 4 ? y : (h == 12 || h == 14 ? x : z);
		return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
	}
}
