using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// キーと値のセーブデータ。ひとつの JSON を Crypt で暗号化して persistentDataPath のファイルに置く。
/// 最初に使う時に読み込み、Save で書き出す。
/// </summary>
public static class EJSaveData
{
	const string fileName = "ejsavedata.dat";
	static Dictionary<string, string> data;

	static string FilePath() { return Application.persistentDataPath + "/" + fileName; }

	static Dictionary<string, string> Data
	{
		get
		{
			if (data == null) Load();
			return data;
		}
	}

	static void Load()
	{
		data = new Dictionary<string, string>();
		if (!File.Exists(FilePath())) return;
		try
		{
			data = JsonConvert.DeserializeObject<Dictionary<string, string>>(Crypt.Decrypt(File.ReadAllText(FilePath()))) ?? data;
		}
		catch (Exception e)
		{
			Debug.LogError("EJSaveData load failed: " + e.Message);
		}
	}

	public static void Save()
	{
		File.WriteAllText(FilePath(), Crypt.Encrypt(JsonConvert.SerializeObject(Data)));
	}

	public static int GetInt(string key, int defaultValue = 0)
	{
		string s;
		int v;
		return Data.TryGetValue(key, out s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
	}

	public static void SetInt(string key, int value) { Data[key] = value.ToString(CultureInfo.InvariantCulture); }

	public static void AddInt(int value, string key) { SetInt(key, GetInt(key, 0) + value); }

	public static float GetFloat(string key, float defaultValue = 0f)
	{
		string s;
		float v;
		return Data.TryGetValue(key, out s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
	}

	public static void SetFloat(string key, float value) { Data[key] = value.ToString("R", CultureInfo.InvariantCulture); }

	public static string GetString(string key, string defaultValue = "")
	{
		string s;
		return Data.TryGetValue(key, out s) ? s : defaultValue;
	}

	public static void SetString(string key, string value) { Data[key] = value; }

	public static T GetClass<T>(string key, T defaultValue)
	{
		string s;
		return Data.TryGetValue(key, out s) ? JsonUtility.FromJson<T>(s) : defaultValue;
	}

	public static void SetClass<T>(string key, T value) { Data[key] = JsonUtility.ToJson(value); }

	public static void Remove(string key) { Data.Remove(key); }

	public static void Clear() { Data.Clear(); }
}
