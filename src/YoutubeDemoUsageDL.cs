using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Youtube Downloader Usage Example
/// </summary>
public class YoutubeDemoUsageDL : MonoBehaviour
{
  
	/// <summary>
	/// Main Ui that is responsible of containing demo buttons and ui elements.
	/// </summary>
	public GameObject mainUI;
	/// <summary>
	/// The video URL input, used for demonstrating Video URL playback 
	/// via YoutubeDL.
	/// </summary>
	public UnityEngine.UI.Text videoUrlInput;

	/// <summary>
	/// Demostrates the playback.
	/// </summary>
	public void DemoPlayback()
	{
		// Fixed video ID for the demo button.
		string vid = "2YVDaUTiHUc";
		TubePlayer.I.PlayVideo(vid, false);
		mainUI.SetActive(false);
	}

	/// <summary>
	/// Play from entered URL
	/// </summary>
	public void PlayFromInput()
	{
		// Accepts either a full watch URL or a plain ID; returns null when a URL yields no ID.
		string s = YoutubeLight.YTDownloader.GetVideoID(videoUrlInput.text);
		TubePlayer.I.PlayVideo(s, false);
		mainUI.SetActive(false);
	}

	void Update()
	{
	}
}
