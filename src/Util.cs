using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// 小物。Transform の成分ごとの読み書き、動画の時間、言語、色、遅延実行。
/// </summary>
public static class Util
{
	public static float PX(Transform t) { return t.position.x; }
	public static float PY(Transform t) { return t.position.y; }

	public static void SetPX(Transform t, float x) { Vector3 p = t.position; p.x = x; t.position = p; }
	public static void SetPY(Transform t, float y) { Vector3 p = t.position; p.y = y; t.position = p; }
	public static void SetPZ(Transform t, float z) { Vector3 p = t.position; p.z = z; t.position = p; }
	public static void SetP2(Transform t, Vector2 xy) { Vector3 p = t.position; p.x = xy.x; p.y = xy.y; t.position = p; }

	public static float SX(Transform t) { return t.localScale.x; }

	public static void SetS(Transform t, float s) { t.localScale = new Vector3(s, s, s); }
	public static void SetSX(Transform t, float x) { Vector3 s = t.localScale; s.x = x; t.localScale = s; }
	public static void SetSZ(Transform t, float z) { Vector3 s = t.localScale; s.z = z; t.localScale = s; }
	public static void SetS2(Transform t, float x, float y) { Vector3 s = t.localScale; s.x = x; s.y = y; t.localScale = s; }

	/// <summary>再生位置(秒)</summary>
	public static float Time(VideoPlayer vp) { return (float)vp.time; }
	/// <summary>動画の長さ(秒)</summary>
	public static float TotalTime(VideoPlayer vp) { return (float)vp.length; }
	/// <summary>再生の進み具合 0..1</summary>
	public static float ProgressRatio(VideoPlayer vp) { return vp.length > 0 ? (float)(vp.time / vp.length) : 0f; }

	public static bool IsJapanese() { return Application.systemLanguage == SystemLanguage.Japanese; }

	/// <summary>ボタンの通常色を変える(選択中の印)</summary>
	public static void SetColor(Button button, Color color)
	{
		ColorBlock colors = button.colors;
		colors.normalColor = color;
		button.colors = colors;
	}

	public static Color Alpha(Color color, float a) { color.a = a; return color; }

	/// <summary>sec 秒後に action を実行(behaviour のコルーチン)</summary>
	public static Coroutine Delay(MonoBehaviour behaviour, float sec, Action action)
	{
		return behaviour.StartCoroutine(DelayCoroutine(sec, action));
	}

	static IEnumerator DelayCoroutine(float sec, Action action)
	{
		yield return new WaitForSeconds(sec);
		action();
	}
}
