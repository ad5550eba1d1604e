// Stand-in for the video service's data API plug-in: answers from the local catalogue
// (stubs/youtube), a frame after the call as the web API would.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class YoutubeAPIManager : MonoBehaviour
{
	public enum YoutubeSearchOrderFilter { none, date, rating, relevance, title, viewCount }
	public enum YoutubeSafeSearchFilter { none, moderate, strict }

	/// <summary>Videos whose title or description hold every word of the keyword (words joined by '+').</summary>
	public void Search(string keyword, int maxResult, YoutubeSearchOrderFilter order, YoutubeSafeSearchFilter safeSearch, Action<YoutubeData[]> callback)
	{
		var words = keyword.Split('+', StringSplitOptions.RemoveEmptyEntries);
		Answer(callback, () => Catalogue.Videos
			.Where(v => words.All(w => (v.title + "\n" + v.description).IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0))
			.Take(maxResult).Select(ToData).ToArray());
	}

	/// <summary>The other videos that share a tag with the given one.</summary>
	public void SearchRelated(string videoId, int maxResult, YoutubeSearchOrderFilter order, YoutubeSafeSearchFilter safeSearch, Action<YoutubeData[]> callback)
	{
		Answer(callback, () =>
		{
			var tags = Catalogue.Find(videoId)?.tags ?? new string[0];
			return Catalogue.Videos.Where(v => v.id != videoId && v.tags.Intersect(tags).Any()).Take(maxResult).Select(ToData).ToArray();
		});
	}

	public void GetVideoData(string videoId, Action<YoutubeData> callback)
	{
		var video = Catalogue.Find(videoId);
		if (video == null) { Debug.Log("YoutubeAPIManager: no video " + videoId); return; }
		StartCoroutine(Later(() => callback(ToData(video))));
	}

	void Answer(Action<YoutubeData[]> callback, Func<YoutubeData[]> results)
	{
		// Offline, the web request fails and the plug-in answers null.
		StartCoroutine(Later(() => callback(Application.internetReachability == NetworkReachability.NotReachable ? null : results())));
	}

	static IEnumerator Later(Action action)
	{
		yield return null;
		action();
	}

	static YoutubeData ToData(Catalogue.Video v) => new YoutubeData
	{
		id = v.id,
		snippet = new YoutubeSnippet
		{
			title = v.title,
			description = v.description,
			thumbnails = new YoutubeThumbnails { defaultThumbnail = new YoutubeThumbnail { url = Catalogue.FileUrl(v.thumbnail) } },
		},
		contentDetails = new YoutubeContentDetails { duration = v.duration },
	};
}

public class YoutubeData
{
	public string id;
	public YoutubeSnippet snippet;
	public YoutubeContentDetails contentDetails;
}

public class YoutubeSnippet
{
	public string title, description;
	public YoutubeThumbnails thumbnails;
}

public class YoutubeThumbnails
{
	public YoutubeThumbnail defaultThumbnail;
}

public class YoutubeThumbnail
{
	public string url;
}

public class YoutubeContentDetails
{
	/// <summary>ISO 8601, e.g. PT3M25S.</summary>
	public string duration;
}
