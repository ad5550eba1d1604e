/*
 * Keeps played videos and favourites, newest first and capped at 100 each, in one save entry under
 * "playHistory"; trimming the played list also removes each dropped video's saved notes data.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>遊んだ履歴</summary>
[System.Serializable]
public class PlayHistory
{
	const int maxCount = 100;
	[SerializeField] public List<string> history = new List<string>();	//! 遊んだ
	public List<string> favorites = new List<string>();	//! お気に入り

	/// <summary>履歴をロード</summary>
	public static PlayHistory Get()
	{
		PlayHistory ph = EJSaveData.GetClass<PlayHistory>("playHistory", new PlayHistory());
		string s;
		s = "PlayHistory=";
		// Both lists are logged as comma-separated text.
		foreach(var v in ph.history)
		{
			s += v + ",";
		}
		s += " favorites=";
		foreach(var v in ph.favorites)
		{
			s += v + ",";
		}
		Debug.Log(s);
		return ph;
	}

	/// <summary>履歴にあるか</summary>
	public bool IsInHistory(string vid)
	{
		return history.Contains(vid);
	}

	/// <summary>プレイ情報を履歴に追加</summary>
	public void AddHistory(string vid)
	{
		// Removing and then inserting at 0 moves a repeat to the front without a duplicate; with
		// 100 entries a new vid pushes the 101st out, and its "videoNotesData_" entry is removed
		// as well.
		if(IsInHistory(vid)) history.Remove(vid);
		history.Insert(0, vid);
		while(history.Count>maxCount)
		{
			EJSaveData.Remove("videoNotesData_" + history[maxCount]);
			history.RemoveAt(maxCount);
		}
		EJSaveData.SetClass<PlayHistory>("playHistory", this);
	}

	/// <summary>お気に入りにある</summary>
	public bool IsFavorite(string vid)
	{
		return favorites.Contains(vid);
	}

	/// <summary>お気に入り情報を履歴に追加</summary>
	/// <param name="vid">Vid.</param>
	/// <param name="like">like</param>
	public void SetFavorite(string vid, bool like)
	{
		if(IsFavorite(vid)) favorites.Remove(vid);
		if(like==true) favorites.Insert(0, vid);

		if(favorites.Count > maxCount)
		{
			favorites.RemoveRange(maxCount, favorites.Count - maxCount);
		}
		EJSaveData.SetClass<PlayHistory>("playHistory", this);
	}

}
