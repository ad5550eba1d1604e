// Stand-in for the ad network's plug-in: no ads are fetched. An interstitial "shows" for three
// seconds: the listener object gets DISPLAYEDINTER at once and HIDDEN when it closes.
using UnityEngine;

public static class AppLovin
{
	const float interstitialSeconds = 3f;
	static string listener;
	static bool preloaded;

	public static void SetSdkKey(string key) { }
	public static void InitializeSdk() => Debug.Log("AppLovin: SDK started");
	public static void SetUnityAdListener(string gameObjectName) => listener = gameObjectName;
	public static void PreloadInterstitial(string zoneId) => preloaded = true;
	public static bool HasPreloadedInterstitial(string zoneId) => preloaded;

	public static void ShowInterstitial()
	{
		Debug.Log("AppLovin: interstitial shown");
		preloaded = false;
		Send("DISPLAYEDINTER");
		float end = Time.realtimeSinceStartup + interstitialSeconds;
		System.Action hide = null;
		hide = () =>
		{
			if (Time.realtimeSinceStartup < end) return;
			Engine.OnFrame -= hide;
			Debug.Log("AppLovin: interstitial hidden");
			Send("HIDDEN");
		};
		Engine.OnFrame += hide;
	}

	static void Send(string ev) => GameObject.Find(listener)?.SendMessage("onAppLovinEventReceived", ev);

	public static void ShowAd(float x, float y) => Debug.Log("AppLovin: banner shown");
	public static void HideAd() => Debug.Log("AppLovin: banner hidden");
}
