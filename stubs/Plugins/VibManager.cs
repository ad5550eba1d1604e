// Stand-in for the phone's vibration plug-in: records and prints each call.
using System.Collections.Generic;
using UnityEngine;

public static class VibManager
{
	public static List<string> calls = new List<string>();

	static void Vibrate(string kind)
	{
		calls.Add(kind);
		Debug.Log("Vibrate " + kind);
	}

	public static void VibXS() => Vibrate("XS");
	public static void VibM() => Vibrate("M");
	public static void VibL() => Vibrate("L");
}
