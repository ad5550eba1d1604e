/*
 * Keeps one persistent instance that reacts to each Remote Settings update. An update first
 * compares the remote Version with the app's version; if the remote one is newer, it shows an
 * update prompt that opens the store and quits. Otherwise it shows the localized news text once,
 * remembering the last shown text in save data.
 */
using UnityEngine;

public class RemoteSettingsManager : MonoBehaviour
{
	public static RemoteSettingsManager I { get; private set; }
	public static int updated { get; private set; }

	void Awake()
	{
		// A duplicate from a reloaded scene destroys itself before subscribing, so the handler is
		// registered only once.
		if( I != null )
		{
			Destroy(this.gameObject);
			return;
		}

		I = this;
		RemoteSettings.Updated += HandleRemoteUpdate;
		DontDestroyOnLoad( this.gameObject );
	}

	void HandleRemoteUpdate()
	{
		updated++;

		Debug.Log ("RemoteSettings Updated! "+updated);
		CheckVersion();
	}

	void CheckVersion()
	{
		// バージョン番号の管理
		float version = RemoteSettings.GetFloat("Version");
		// Application.version must parse as a float such as 1.2; a value like 1.2.3 throws
		// FormatException.
		float ver = float.Parse(Application.version, System.Globalization.CultureInfo.InvariantCulture);
		Debug.Log("Remote Settings: Version="+version+" ver="+ver);
		if( version > ver )
		{
			if( Application.systemLanguage != SystemLanguage.Japanese )
				MessagePanel.CreateOneAction("UPDATE", "New version available!", "Update", OnClickStore);
			else
				MessagePanel.CreateOneAction("UPDATE", "新しいバージョンがあります！", "Update", OnClickStore);
			return;
		}

		// NEWS
		string news = "NewJp";
		if( Application.systemLanguage != SystemLanguage.Japanese )
			news = "NewEn";
		string txt = RemoteSettings.GetString(news,"-");
		// "-" stands both for missing remote text and for no news shown yet.
		if( txt != "-" && EJSaveData.GetString("WhatsNew","-") != txt )
		{
			EJSaveData.SetString("WhatsNew",txt);
			EJSaveData.Save();
			MessagePanel.CreateOneAction("",txt,"OK",()=>{});
		}
	}

	public void OnClickStore()
	{
		AppInfo.OpenStoreURL(true);
	}
}
