/*
 * Linear congruential generator whose seed advances by wrapping int arithmetic on every draw. The
 * methods take different bit ranges of that new seed. The static methods forward to the shared
 * sThis.
 */
using UnityEngine;

public class Rand
{
	public const int seedDefault = 0x5730765;

	public int seed;

	public const int iMax = 0xffff;

	public Rand(int value = seedDefault)
	{
		seed = value;
	}

	/// <summary>
	/// Bits 16 to 31 of the new seed, giving 0 to 65535, so fu spans 0 to 1 inclusive.
	/// </summary>
	public int i() { return calc() >> 16 & iMax; }
	public float fu() { return i() * (1f / iMax); }
	public float fs() { return fu() * 2 - 1; }
	/// <summary>
	/// The range is inclusive. For min 1 and max 6, bits 8 to 31 are taken modulo 6, plus 1, giving
	/// 1 to 6.
	/// </summary>
	public int i(int min, int max) { return ((calc() >> 8) & 0xffffff) % (max + 1 - min) + min; }
	public float f(float min, float max) { return fu() * (max - min) + min; }
	public bool boolean() { return (i() & 1) != 0; }
	/// <summary>
	/// Bit 1 of i() is 0 or 2, so the result is -1 or 1.
	/// </summary>
	public float sign() { return (i() & 2) - 1; }
	public Vector3 uv3() { return new Vector3(fs(), fs(), fs()).normalized; }
	public Vector2 uv2() { return new Vector2(fs(), fs()).normalized; }

	private int calc()
	{
		return seed = seed * 573 + 0x2FD;
	}

	public static Rand sThis = new Rand(seedDefault);

	public static int I() { return sThis.i(); }
	public static float FU() { return sThis.fu(); }
	public static float FS() { return sThis.fs(); }
	public static int I(int min, int max) { return sThis.i(min, max); }
	public static float F(float min, float max) { return sThis.f(min, max); }
	public static bool Bool() { return sThis.boolean(); }
	public static float Sign() { return sThis.sign(); }
	public static Vector3 UV3() { return sThis.uv3(); }
	public static Vector2 UV2() { return sThis.uv2(); }
}
