/*
 * Wraps the AppLovin SDK for interstitial and banner ads behind static calls. Init must run first:
 * it creates a persistent listener object and hands its name to the SDK, so event messages reach
 * onAppLovinEventReceived. CheckAndShow lets Show run only after a remotely configured gap since
 * the last show. Show stores the caller's callback, and the HIDDEN event later invokes it with
 * true and then preloads the next interstitial.
 */
using UnityEngine;

public class AdManagerAppLovin : MonoBehaviour
{
	public delegate void Callback(bool finished);
	
	static AdManagerAppLovin I;
	public static Callback finishCallback { get; private set; }
	static int lastTime = 0;

	public static void Init()
	{
		if( I != null ) return;

		GameObject obj = new GameObject("ApplovinListener");
		I = obj.AddComponent<AdManagerAppLovin>();
		DontDestroyOnLoad(I.gameObject);

		AppLovin.SetSdkKey("YOUR_APPLOVIN_SDK_KEY");
		AppLovin.InitializeSdk();
		AppLovin.SetUnityAdListener(obj.name);
		AppLovin.PreloadInterstitial(null);
	}

    public static bool IsReady()
    {
		bool ret = AppLovin.HasPreloadedInterstitial(null);
		Debug.Log("AppLovin IsReady() = "+ret);
		return ret;
    }

	public static bool CheckInterval()
	{
		// Counts whole seconds since startup. If AdInterSec is missing the interval is 0, so the
		// check always passes; for example, last shown at 100 s, now 150 s and an interval of 60
		// give passed 50 and return false.
		int passed = (int)Time.realtimeSinceStartup - lastTime;
		int interval = RemoteSettings.GetInt("AdInterSec",0);
		return ( passed >= interval );
	}

	public static void CheckAndShow( Callback callback )
	{
		if( CheckInterval() )
			Show( callback );
		else
		{
			if( callback != null )
				callback.Invoke( false );
		}
	}

	public static void Show( Callback callback )
	{
		// Stamped before the show, so the interval counts from when a show was requested, not from
		// when the ad closed.
		lastTime = (int)Time.realtimeSinceStartup;
		// Only one callback is held, so a second Show before HIDDEN replaces the earlier callback.
		finishCallback = callback;
		AppLovin.ShowInterstitial();
	}

	// Unityから呼び出し
	void onAppLovinEventReceived ( string ev ) 
	{
    	Debug.Log ( "onAppLovinEventReceived( ev ) " + ev );
		if( ev.Contains("DISPLAYEDINTER") )
		{
		}

		//表示終了
		if( ev.Contains("HIDDEN") ){
			if( finishCallback != null )
			{
				finishCallback.Invoke( true );
				// Cleared so that a later HIDDEN event with no pending Show does not call the
				// callback again.
				finishCallback = null;
			}

			//次の準備
			AppLovin.PreloadInterstitial(null);
		}
    }

	// ゆーちゅビート専用
	public static void BannerBottom()
	{
		AppLovin.ShowAd(-10000f,-50000f);
	}

	public static void BannerHide()
	{
		AppLovin.HideAd();
	}
}
