// Stand-in for the video downloader plug-in: resolves a video id to the formats that the local
// catalogue (stubs/youtube) offers, with file:// download URLs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace YoutubeLight
{
	public enum VideoType { Mobile, Flash, Mp4, WebM, Unknown }

	public class VideoInfo
	{
		public int FormatCode;
		public VideoType VideoType;
		public int Resolution;
		public bool RequiresDecryption;
		public string DownloadUrl;
	}

	public class RequestResolver : MonoBehaviour
	{
		public List<VideoInfo> videoInfos;

		/// <summary>Fills videoInfos (null for an unknown id or a video the service will not serve), then calls back.</summary>
		public IEnumerator GetDownloadUrls(Action callback, string videoID, bool decryptSignature)
		{
			yield return null;
			var video = Catalogue.Find(videoID);
			videoInfos = video?.media == null ? null : video.formats.Select(f => new VideoInfo
			{
				FormatCode = f.formatCode,
				VideoType = Enum.Parse<VideoType>(f.type),
				Resolution = f.resolution,
				RequiresDecryption = f.encrypted,
				DownloadUrl = Catalogue.FileUrl(video.media),
			}).ToList();
			callback();
		}

		public IEnumerator DecryptDownloadUrl(Action<string> callback, VideoInfo videoInfo)
		{
			yield return null;
			callback(videoInfo.DownloadUrl);
		}

		/// <summary>Watch, youtu.be, embed and mobile forms become https://youtube.com/watch?v=ID; other hosts are refused.</summary>
		public static bool TryNormalizeYoutubeUrl(string url, out string normalizedUrl)
		{
			normalizedUrl = null;
			if (!Uri.TryCreate(url, UriKind.Absolute, out var uri)) return false;
			var host = uri.Host.ToLowerInvariant();
			if (host.StartsWith("www.")) host = host.Substring(4);
			if (host.StartsWith("m.")) host = host.Substring(2);
			string id = null;
			if (host == "youtu.be") id = uri.AbsolutePath.Trim('/');
			else if (host == "youtube.com" && uri.AbsolutePath.StartsWith("/embed/")) id = uri.AbsolutePath.Substring(7).Trim('/');
			else if (host == "youtube.com" && uri.AbsolutePath == "/watch") HTTPHelperYoutube.ParseQueryString(url).TryGetValue("v", out id);
			if (string.IsNullOrEmpty(id)) return false;
			normalizedUrl = "https://youtube.com/watch?v=" + id;
			return true;
		}
	}

	public static class HTTPHelperYoutube
	{
		public static IDictionary<string, string> ParseQueryString(string s)
		{
			var result = new Dictionary<string, string>();
			int q = s.IndexOf('?');
			if (q >= 0) s = s.Substring(q + 1);
			foreach (var pair in s.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				var kv = pair.Split('=', 2);
				result[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : "";
			}
			return result;
		}
	}
}
