/*
 * Plays the saved video id through the VideoPlayer. When the cached id matches, it waits for
 * YTDownloader's file to exist, plays it, and removes it once the player is prepared. Otherwise a
 * RequestResolver fetches the video's formats, and the first 360p MP4 is played from its download
 * URL.
 */
using System.IO;
using System.Collections;
using UnityEngine;
using YoutubeLight;

[RequireComponent(typeof(UnityEngine.Video.VideoPlayer))]
[RequireComponent(typeof(RawImageVideoScreen))]
public class RawImageTubeViewer : MonoBehaviour
{
	private UnityEngine.Video.VideoPlayer vp;

	IEnumerator Start()
	{
		vp = GetComponent<UnityEngine.Video.VideoPlayer>();

		string vid = EJSaveData.GetString("vid", string.Empty);
		// Null means the URL is still pending, and the wait loop below polls until the callback
		// sets either a URL or an empty string.
		string url = null;

		if (EJSaveData.GetString("cachevid", "-") == vid) {
			YTDownloader.CreateV4();
			while (!File.Exists(YTDownloader.GetFilePath4())) yield return null;
			Play(YTDownloader.GetFilePath4());
			while (!vp.isPrepared) yield return null;
			YTDownloader.RemoveV4();
		} else {
			var resolver = gameObject.AddComponent<RequestResolver>();

			StartCoroutine(resolver.GetDownloadUrls(
				() =>
				{
					// With no list or no 360p MP4 the url is left empty and nothing is played.
					if (resolver.videoInfos == null || !resolver.videoInfos.Exists(info => info.VideoType == VideoType.Mp4 && info.Resolution == 360)) { url = string.Empty; return; }
					foreach (var info in resolver.videoInfos) {
						if (info.VideoType == VideoType.Mp4 && info.Resolution == 360) {
							Debug.Log("info.FormatCode=" + info.FormatCode);

							if (info.RequiresDecryption) {
								// Decryption runs as its own coroutine, so url stays null until
								// its callback delivers the decrypted link.
								StartCoroutine(resolver.DecryptDownloadUrl((string dlurl) => url = dlurl, info));
							} else {
								url = info.DownloadUrl;
							}
							break;
						}
					}
				}, vid, false));

			while (url == null) yield return null;
			if (url.Length > 0) Play(url);
		}
	}

	void Play(string url)
	{
		vp.source = UnityEngine.Video.VideoSource.Url;
		vp.url = url;
		// Play is requested straight after Prepare; only the cached path waits for isPrepared, and
		// it does so to know when the file can be removed.
		vp.Prepare();
		vp.Play();
	}
}
