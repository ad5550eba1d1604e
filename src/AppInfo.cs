/*
 * Holds the store identifiers and opens the app's store page: the App Store on iPhone and Google
 * Play on every other platform, optionally quitting the app afterward.
 */
using UnityEngine;

public class AppInfo
{
	public const string AppStoreID = "YOUR_APP_STORE_ID";
	public const string GooglePlayID = "com.Rendavex.YoutuBeat";

	public static void OpenStoreURL( bool quit )
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer )
			Application.OpenURL("https://itunes.apple.com/us/app/id"+AppStoreID);
		else
			Application.OpenURL("https://play.google.com/store/apps/details?id="+GooglePlayID);

		if( quit )
			Application.Quit();
	}
}
