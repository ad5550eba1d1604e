using System;

/// <summary>
/// 数学の小物。拡張メソッドとしても呼べる。
/// </summary>
public static class ExMath
{
	public static float Sqr(this float v) { return v * v; }
	public static float Abs(this float v) { return v < 0f ? -v : v; }

	public static float Clamp(this float v, float min, float max) { return v < min ? min : v > max ? max : v; }
	public static int Clamp(this int v, int min, int max) { return v < min ? min : v > max ? max : v; }

	public static float ClampMin(this float v, float min) { return v < min ? min : v; }
	public static int ClampMin(this int v, int min) { return v < min ? min : v; }

	/// <summary>3次エルミート補間: t=0 で p0(傾き v0)、t=1 で p1(傾き v1)</summary>
	public static float Hermite(float p0, float p1, float v0, float v1, float t)
	{
		float t2 = t * t;
		float t3 = t2 * t;
		return (2f * t3 - 3f * t2 + 1f) * p0 + (t3 - 2f * t2 + t) * v0 + (-2f * t3 + 3f * t2) * p1 + (t3 - t2) * v1;
	}

	/// <summary>秒をミリ秒の整数に</summary>
	public static int SecToMs(float sec) { return (int)Math.Round(sec * 1000f); }
}
