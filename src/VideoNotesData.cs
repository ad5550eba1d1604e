/*
 * A per-video save record kept under "videoNotesData_" plus vid, the key PlayHistory removes when
 * trimming; Get passes a new empty record as the default, and Set writes the record back under its
 * own vid.
 */
using UnityEngine;

/// <summary>動画IDにひもづくデータ</summary>
[System.Serializable]
public class VideoNotesData
{
	/// <summary>動画ID</summary>
	[SerializeField] public string vid;
	/// <summary>タイトル</summary>
	public string title;
	/// <summary>採譜データ</summary>
	public string csvNotes;
	/// <summary>ベストスコア</summary>
	public int bestScore;
	/// <summary>最大コンボ数</summary>
	public int maxCombo;
	/// <summary>ランク</summary>
	public int grade;
	/// <summary>プレイ回数</summary>
	public int plays;

	public static VideoNotesData Get(string vid)
	{
		return EJSaveData.GetClass<VideoNotesData>("videoNotesData_" + vid, new VideoNotesData());
	}

	public void Set()
	{
		EJSaveData.SetClass<VideoNotesData>("videoNotesData_" + vid, this);
	}
}
