/*
 * Shares text, optionally together with a screenshot stored under persistentDataPath.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class SocialManager
{
	const string url = "";
	const string file = "ScreenShot.png";

	public static void Share( string msg )
	{
			Debug.Log("Share() "+msg);
			SocialConnector.SocialConnector.Share(msg,string.Empty,null);
	}

	public static IEnumerator ShareSS( string msg, bool capture )
	{
		Debug.Log("Share() "+msg);

		// ShareSS is a coroutine. It deletes any old file, requests a capture and waits frame by
		// frame until the file appears, because CaptureScreenshot writes the file later rather
		// than at once.
		if( capture || !Exists() )
		{
			File.Delete( path() );
			while( File.Exists(path()) )
				yield return null;

            Capture();

            while( ! File.Exists( path() ) )
                yield return null;

			Debug.Log("Capture completed.");
		}
		
		SocialConnector.SocialConnector.Share(msg, string.Empty, path());
	}

    static string path()
    {
        return Application.persistentDataPath + "/"+file;
    }

    public static void Capture()
    {
        ScreenCapture.CaptureScreenshot(file);
    }

    public static bool Exists()
    {
        return File.Exists( path() );
    }

	public static Texture2D Texture()
	{
		// LoadImage resizes the texture to the PNG's size, so the 0x0 starting size does not
		// matter.
		Texture2D tex = new Texture2D(0, 0);
		byte[] imageBytes = File.ReadAllBytes( path() );
		tex.LoadImage(imageBytes);
		return tex;
	}
}
