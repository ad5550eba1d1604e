/*
 * Runs the video search scene, where a search box and three tabs (search, favorites, history) fill
 * a scroll content with VideoNode rows. Keyword, tab and pending flags are static, so they survive
 * reloading the scene. Load sets the flags before loading, and Start consumes them, choosing
 * between the review prompt, a banner, an interstitial and the play-mode panel. Every tab action
 * runs behind NetErrorPanel.Check, clears the content and creates one VideoNode per video ID,
 * taken either from PlayHistory or from YoutubeAPIManager results delivered to OnSearchResult.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using System;
using UnityEngine.Networking;
using UnityEngine.Analytics;

[RequireComponent(typeof(YoutubeAPIManager))]
public class TubeSearch : MonoBehaviour
{
	public static YoutubeAPIManager youtubeAPI;
	[SerializeField] InputField searchInputField;
	[SerializeField] Text searchWord;
	[SerializeField] Transform content;
	[SerializeField] Button tabSearch;
	[SerializeField] Button tabFavorite;
	[SerializeField] Button tabHistory;
	static Tab lastTab;
	static string lastKeyword;
	static bool showPlayMode = false;
	static bool adInterstitial = false;
	public static bool rateUs = false;

	public static TubeSearch I { get; private set; }

	void Awake()
	{
		I = this;
		youtubeAPI = GetComponent<YoutubeAPIManager>();
	}

	void Start()
	{
		// lastKeyword is null only on the first visit in a process, so a remote suggested word is
		// picked just once.
		if( lastKeyword == null )
			SetupSearchWord();

		searchInputField.text = lastKeyword;
		// lastTab defaults to Search, so the first visit runs a search with the picked keyword.
		switch( lastTab )
		{
		case Tab.Search: OnTabSearch(); break;
		case Tab.Favorite: OnTabFavorite(); break;
		case Tab.History: OnTabHistory(); break;
		}

		// Notifications are scheduled only once at least two plays have been saved.
		if( EJSaveData.GetInt("totalPlays",0) >= 2 )
			LocalNotificationManager.Init();

		// The review prompt takes over the whole visit: no banner, interstitial or play-mode panel
		// appears this time, and the pending flags stay set for the next Start.
		if( rateUs )
		{
			rateUs = false;
			ReviewManager.RequestReview();
			return;
		}
		else if( Time.realtimeSinceStartup > 30f )
			AdManagerAppLovin.BannerBottom();

		if( adInterstitial )
		{
			adInterstitial = false;
			if( AdManagerAppLovin.CheckInterval() )
			{
				// A callback that arrives within 2 seconds of the request skips the play-mode
				// panel and leaves showPlayMode set.
				float calledTime = Time.realtimeSinceStartup;
				AdManagerAppLovin.Show( (bool finished) => 
				{
					if( Time.realtimeSinceStartup - calledTime > 2f )
					{
						if( showPlayMode )
						{
							showPlayMode = false;
							PlayModePanel.Create();
						}
					}
				});
				// Returning here leaves the play-mode panel to the ad callback. When the interval
				// check fails, control falls through and the panel opens at once.
				return;
			}
		}

		if( showPlayMode )
		{
			showPlayMode = false;
			PlayModePanel.Create();
		}

	}

	void SetupSearchWord()
	{
		lastKeyword = string.Empty;
		string ws = string.Empty;
		if( Util.IsJapanese() )
			ws = RemoteSettings.GetString("SearchWordsJp", null);
		else
			ws = RemoteSettings.GetString("SearchWordsEn", null);
		if( ws == null )
			return;

		Debug.Log(ws);
		// The remote value is a comma-separated list; an empty string yields one empty word.
		string[] words = ws.Split(',');
		lastKeyword = words[ UnityEngine.Random.Range(0,words.Length) ];
	}

	public void SetupTabs( Tab tabId )
	{
		Color color0 = Color.black;
		Color color1 = new Color(0f,0f,1f,0.2f);
		Util.SetColor(tabSearch, color1);
		Util.SetColor(tabFavorite, color1);
		Util.SetColor(tabHistory, color1);
		switch( tabId )
		{
		case Tab.Search: Util.SetColor(tabSearch, color0); break;
		case Tab.Favorite: Util.SetColor(tabFavorite, color0); break;
		case Tab.History: Util.SetColor(tabHistory, color0); break;
		}

		// Scrolls the list back to the top.
		Vector3 pos = content.localPosition;
		pos.y = 0f;
		content.localPosition = pos;

		lastTab = tabId;
	}

    void OnDestroy()
    {
		AdManagerAppLovin.BannerHide();
    }

	public void OnBack()
	{
		SceneManager.LoadScene("TitleScene");
	}

	public void OnSearch()
	{
		NetErrorPanel.Check( ()=>
		{
			SetupTabs(Tab.Search);

			// 全消去
			foreach( Transform trans in content.transform )
			{
				Destroy(trans.gameObject);
			}

			// LoadingLabel
			VideoNode.Create(content.transform, null);

			// Spaces become '+' for the query, which asks for up to 50 results with moderate safe
			// search.
			youtubeAPI.Search( searchWord.text.Replace(' ', '+'), 50,
				YoutubeAPIManager.YoutubeSearchOrderFilter.none,
				YoutubeAPIManager.YoutubeSafeSearchFilter.moderate,
				OnSearchResult);

			// Recorded before the results arrive, so leaving the scene mid-search still keeps the
			// keyword.
			lastKeyword = searchWord.text;

			WaitMaskPanel.Create(1f);
		});
	}

	public void OnTabSearch()
	{
		OnSearch();
	}

	public void OnTabFavorite()
	{
		NetErrorPanel.Check( ()=>
		{
			SetupTabs(Tab.Favorite);

			// 全消去
			foreach( Transform trans in content.transform )
			{
				Destroy(trans.gameObject);
			}

			PlayHistory hist = PlayHistory.Get();
			// Favorites are shown in the order they are stored.
			for( int i = 0; i < hist.favorites.Count; i++ )
			{
				string vid = hist.favorites[i];
				VideoNode.Create(content, vid);
			}

			WaitMaskPanel.Create(0.5f);
		});
	}

	public void OnTabHistory()
	{
		NetErrorPanel.Check( ()=>
		{
			SetupTabs(Tab.History);

			// 全消去
			foreach( Transform trans in content.transform )
			{
				Destroy(trans.gameObject);
			}

			PlayHistory hist = PlayHistory.Get();
			for( int i = 0; i < hist.history.Count; i++ )
			{
				string vid = hist.history[i];
				VideoNode.Create(content, vid);
			}

			WaitMaskPanel.Create(0.5f);
		});
	}

	public void OnRelated( string vid )
	{
		NetErrorPanel.Check( ()=>
		{
			SetupTabs(Tab.Search);

			// 全消去
			foreach( Transform trans in content.transform )
			{
				Destroy(trans.gameObject);
			}

			// LoadingLabel
			VideoNode.Create(content.transform, null);

			youtubeAPI.SearchRelated( vid, 50,
				YoutubeAPIManager.YoutubeSearchOrderFilter.none,
				YoutubeAPIManager.YoutubeSafeSearchFilter.moderate,
				OnSearchResult);

			WaitMaskPanel.Create(1f);
		});
	}

	private void OnSearchResult( YoutubeData[] results )
	{
		// 全消去
		foreach( Transform trans in content.transform )
		{
			Destroy(trans.gameObject);
		}

		// A null result shows the network error panel over an empty list.
		if( results == null )
		{
			NetErrorPanel.Create(null);
		}
		else
		{
			for( int i = 0; i < results.Length; i++ )
			{
				VideoNode.Create(content, results[i].id);
			}
		}
	}

	public static void Load( bool interstital, bool _showPlayMode )
	{
		// OR-ed so a pending interstitial request is kept until a Start consumes it, while
		// showPlayMode is simply overwritten.
		adInterstitial |= interstital;
		showPlayMode = _showPlayMode;
		SceneManager.LoadScene("TubeSearch");
	}

	public enum Tab
	{
		Search,
		Favorite,
		History,
	}
}
