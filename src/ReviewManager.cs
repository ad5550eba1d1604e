/*
 * Asks for a rating at most once. Save data is marked before the dialog appears, so even a
 * dismissed prompt is not shown again. The positive answer opens the Google Play listing through a
 * market link.
 */
using UnityEngine;

public class ReviewManager
{
	public static bool AlreadyAsked()
	{
		return (EJSaveData.GetInt("RateThisApp",0) != 0);
	}

	public static void RequestReview()
	{
		if( AlreadyAsked() )
			return;

		// ２度と聞かない
		EJSaveData.SetInt("RateThisApp", 1);
		EJSaveData.Save();

		if( Application.systemLanguage != SystemLanguage.Japanese )
		{
			MessagePanel.CreateYesNo("Rate Us","Please rate this app.",
				"Fun!", OnClickFun, 
				"No thanks", OnClickNoThanks);
		}
		else
		{
			MessagePanel.CreateYesNo("Rate Us","アプリの評価をお願いします",
				"おもしろい！", OnClickFun, 
				"あんまり", OnClickNoThanks);
		}
	}

	public static void OnClickFun()
	{
		Application.OpenURL("market://details?id=" + AppInfo.GooglePlayID);
	}

	public static void OnClickNoThanks()
	{
	}
}
