/*
 * Represents one row in the search list, created from a prefab under the given content. A non-null
 * ID requests video details; OnLoadDetails then fills in the title, description and duration, or
 * destroys the row. Update starts the thumbnail download once details exist and the row is close
 * to view. Selecting a row that has both a thumbnail and a duration saves the video's ID, title
 * and time and opens the play-mode panel. A null ID gives an empty row, which TubeSearch uses as a
 * loading placeholder.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System;

public class VideoNode : MonoBehaviour
{
	[SerializeField] Image thumbnail;
	[SerializeField] Text title;
	[SerializeField] Text description;
	[SerializeField] Text time;
	[SerializeField] Image deco0;
	[SerializeField] Image deco1;
	[SerializeField] Image deco2;
	string vid;
	YoutubeData data;
	bool downloadThumb;

	public static VideoNode Create( Transform content, string vid )
	{
		VideoNode node = Instantiate(Resources.Load("Prefab/UI/VideoNode",typeof(VideoNode)),content) as VideoNode;
		node.Init(vid);
		return node;
	}

	void Init( string _vid )
	{
		vid = _vid;
		title.text = null;
		description.text = null;
		time.text = null;
		if( vid != null )
			TubeSearch.youtubeAPI.GetVideoData(vid, OnLoadDetails);
	}

	void OnLoadDetails( YoutubeData result )
	{
		data = result;
		// The duration is ISO 8601, so PT4M5S becomes 4:05. Videos of 15 minutes or more, or under
		// 10 seconds, are removed.
		TimeSpan timeSpan = XmlConvert.ToTimeSpan(data.contentDetails.duration);
        if( timeSpan.TotalMinutes >= 15 || timeSpan.TotalSeconds < 10 )
        {
            Destroy(gameObject);
            return;
        }
		// Minutes, rather than TotalMinutes, is enough here because the check above keeps every
		// kept video under 15 minutes.
		time.text = timeSpan.Minutes +":"+ timeSpan.Seconds.ToString("D2");

		title.text = data.snippet.title;
		description.text = data.snippet.description;
	}
	
	IEnumerator DownloadThumb()
	{
		WWW www = new WWW(data.snippet.thumbnails.defaultThumbnail.url);

		// ダウンロード完了を待つ
		yield return www;
		if( !string.IsNullOrEmpty(www.error) ) yield break;
		
		// Renderedへ代入
		Texture2D tex = new Texture2D(128, 88);
		www.LoadImageIntoTexture( tex );
		thumbnail.sprite = Sprite.Create( tex, new Rect(0f,0f, tex.width, tex.height), new Vector2(0.5f, 0.5f), 100f);
		thumbnail.color = Color.white;
	}

	void Update()
	{
		if( !downloadThumb )
		{
			if( data != null )
			{
				// Thumbnails load lazily: a download starts only once the content offset plus the
				// row offset rises to -550 or above, and the flag makes it happen once.
				if( (transform.parent.localPosition.y + transform.localPosition.y) >= -550f )
				{
					downloadThumb = true;
					StartCoroutine(DownloadThumb());
				}
			}
		}
	}

	public void OnSelected()
	{
		// Both checks wait for the details and the thumbnail, so data is already set when the
		// lambda runs.
		if( thumbnail.sprite == null )
			return;

		if( time.text == null )
			return;

		NetErrorPanel.Check( ()=>
		{
			EJSaveData.SetString("vid", data.id);
			EJSaveData.SetString("videoTitle", data.snippet.title);
			EJSaveData.SetString("videoTime", time.text);
			EJSaveData.Save();

			PlayModePanel.Create();
		});
	}
}
