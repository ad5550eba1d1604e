/*
 * Gets a video's file to the local path the players read, then removes it. Create builds a host
 * object whose Start coroutine either reuses the cached download when the saved cachevid matches,
 * or resolves stream URLs, picks the first 360p MP4, downloads it with progress on the loading
 * panel and stores it at the cache path. Both branches copy the cache to v.mp4, call the finished
 * callback, wait until both the player and the analyzer's player are prepared, delete v.mp4 and
 * destroy the object. GetVideoID and GetVideoUrl convert between URLs and IDs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace YoutubeLight
{
	/// <summary>
	/// Youtube downloader.
	/// Used to grab and download URLs from provided youtube video
	/// </summary>
	public class YTDownloader : MonoBehaviour
	{
		string videoID;
		string videoURL;
		System.Action callbackFinished;
		RequestResolver resolver;
		string downloadURL;
		WWW www;

		public static void Create(string vid, System.Action finished)
		{
			GameObject go = new GameObject("YTDownloader");
			YTDownloader ytd = go.AddComponent<YTDownloader>();
			ytd.videoID = vid;
			ytd.videoURL = GetVideoUrl(vid);
			ytd.callbackFinished = finished;
			Debug.Log("YTDownloader Create() " + ytd.videoID + " " + ytd.videoURL);
		}

		/// <summary>
		/// Holds the last downloaded video; its ID is saved as cachevid.
		/// </summary>
		static string GetFilePath()
		{
			return Application.persistentDataPath + "/local";
		}

		public static string GetFilePath4()
		{
			return Application.persistentDataPath + "/v.mp4";
		}

		/// <summary>
		/// Clears a leftover v.mp4, because File.Copy without overwrite fails when the target
		/// exists.
		/// </summary>
		void Awake()
		{
			if(File.Exists(GetFilePath4()))
			{
				RemoveV4();
			}
		}

		void OnDestroy()
		{
			if(File.Exists(GetFilePath4()))
			{
				RemoveV4();
			}
		}

		// Use this for initialization
		IEnumerator Start()
		{
			yield return null;

			if(EJSaveData.GetString("cachevid", "-") == videoID)
			{
				CreateV4();
				while(!File.Exists(GetFilePath4()))
				{
					yield return null;
				}
				callbackFinished();
				// v.mp4 is deleted only after both players have finished preparing from it.
				while(!TubePlayer.I.videoPlayer.isPrepared || !TubePlayer.I.tubeAudioAnalyzer.videoPlayer.isPrepared)
				{
					yield return null;
				}
				RemoveV4();
				while(File.Exists(GetFilePath4()))
				{
					yield return null;
				}
				Destroy(gameObject);
				yield break;
			}

			resolver = gameObject.AddComponent<RequestResolver>();

			LoadingPanel.I.SetRatio(0.01f);
			yield return null;

			// The callback runs when resolution ends; downloadURL is set there directly or later
			// by the decrypt coroutine, and the loop below waits for it.
			StartCoroutine(resolver.GetDownloadUrls(
				() => {
				// Resolution failed, or no 360p MP4 stream: shows an error panel whose action reloads the
				// current scene.
				if(resolver.videoInfos == null || !resolver.videoInfos.Exists(info => info.VideoType == VideoType.Mp4 && info.Resolution == 360))
				{
						// エラーはUI表示とて帰して再起動
						NetErrorPanel.Create(
							() => {
								UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
							});
						return;
				}
				List<VideoInfo> infos = resolver.videoInfos;
				foreach(VideoInfo info in infos)
				{
					// Only the first 360p MP4 stream is used.
					if(info.VideoType == VideoType.Mp4 && info.Resolution == 360)
					{
							Debug.Log("info.FormatCode=" + info.FormatCode);
						LoadingPanel.I.SetRatio(0.02f);
						if(info.RequiresDecryption)
						{
							Debug.Log("Decript");
							StartCoroutine(resolver.DecryptDownloadUrl(
								((string dlurl) => { downloadURL = dlurl; } ),
								info));
							}
							else
							{
							downloadURL = info.DownloadUrl;
							}
							break;
						}
					}
				}
				, videoID, false));

				while(downloadURL == null) yield return null;
				Debug.Log("YT downloadURL=" + downloadURL);

			www = new WWW(downloadURL);
				while(!www.isDone)
				{
					yield return new WaitForSeconds(0.05f);
				// Progress maps onto 0.02–0.50 of the bar for analyze play and 0.02–1.00
				// otherwise.
				float ratio = www.progress * (Game.analyzePlay? 0.48f: 0.98f);
				LoadingPanel.I.SetRatio(0.02f + ratio);
				}
				if(!string.IsNullOrEmpty(www.error))
				{
					print( www.error );

					NetErrorPanel.Create(
						() => {
							UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
						});
					yield break;
				}

				File.WriteAllBytes(GetFilePath(), www.bytes);
				while(!File.Exists(GetFilePath()))
				{
					yield return new WaitForSeconds(0.05f);
				}
				// cachevid is saved only after the file exists, so a later run's cache branch
				// finds it.
				EJSaveData.SetString("cachevid", videoID);
				EJSaveData.Save();

			CreateV4();

			while(!File.Exists(GetFilePath4()))
			{
				yield return null;
			}
			callbackFinished();
			while(!TubePlayer.I.videoPlayer.isPrepared || !TubePlayer.I.tubeAudioAnalyzer.videoPlayer.isPrepared)
			{
				yield return null;
			}
			RemoveV4();
			while(File.Exists(GetFilePath4()))
			{
				yield return null;
			}
			Destroy(gameObject);
		}

	public static string GetVideoID(string videoUrl)
	{
		string url = videoUrl;
		Uri uri;
		if (Uri.TryCreate(videoUrl, UriKind.Absolute, out uri)
			&& (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)) // 前半はURLのチェック
		{
			// For an http or https URL the ID is the v query value of the normalized URL; a URL
			// without it logs an error and returns null.
			if(RequestResolver.TryNormalizeYoutubeUrl(url, out url))
			{
				var queries = HTTPHelperYoutube.ParseQueryString(url);
				string val;
				if (queries.TryGetValue("v", out val))
				{
					return val;
				}
			}
			Debug.LogError("youtube URL error. " + videoUrl + "\n ->" + url);
			return null;
		}
		else
		{
			// URLではない場合はそのままID返す
			return videoUrl;
		}
	}

		public static string GetVideoUrl(string vid)
		{
			Uri uri;
			// A full URL is rejected with null; anything else is taken as an ID and appended to
			// the watch URL.
			if (Uri.TryCreate(vid, UriKind.Absolute, out uri)
				&& (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)) // 前半はURLのチェック
			{
				Debug.LogError("youtube ID error. " + vid);
				return null;
			}
			else
			{
				return "https://youtube.com/watch?v=" + vid;
			}
		}

		public static void CreateV4()
		{
			// Throws if v.mp4 exists, so RemoveV4 must run between copies.
			File.Copy(GetFilePath(), GetFilePath4());
		}

		public static void RemoveV4()
		{
			File.Delete(GetFilePath4());
		}
	}

}
