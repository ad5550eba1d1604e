/*
 * Fetches the current UTC time from one of two JSON time servers using a temporary object. It
 * reports success or failure to Analytics, passes the result to the callback and then destroys the
 * object. A failed request yields DateTime.MinValue, which the callback must treat as having no
 * time.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Net.Sockets;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine.Analytics;

public class NtpTime : MonoBehaviour
{
	[Serializable]
	private class NTPJson
	{
		public double st;
	}
	
	public delegate void NtpSucceed(DateTime dateTime);
	
	string[] ntpList = new string[]{
		"https://ntp-a1.nict.go.jp/cgi-bin/json",
		"https://ntp-b1.nict.go.jp/cgi-bin/json",
	};
	
	public static void Fetch( NtpSucceed callback )
	{
		GameObject obj = new GameObject("NtpTime");
		NtpTime ntpTime = obj.AddComponent<NtpTime>();
		ntpTime.StartCoroutine( ntpTime.FetchServerTime(callback) );
	}
	
	IEnumerator FetchServerTime( NtpSucceed callback)
	{
		DateTime dateTime = DateTime.MinValue;
		// The current millisecond picks the server, which spreads requests roughly evenly between
		// the two.
		string url = ntpList[DateTime.Now.Millisecond % ntpList.Length];
		WWW www = new WWW(url);
		yield return www;
		if (www.error == null)
		{
			NTPJson json = JsonUtility.FromJson<NTPJson>(www.text);
			// st is read as seconds since the Unix epoch, and its fractional part is kept.
			dateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(json.st);
		}

		Analytics.CustomEvent("Ntp", new Dictionary<string, object>{
			{ "success", dateTime != DateTime.MinValue },
			});

		Debug.Log("NTP Time="+dateTime);
		callback( dateTime );
		Destroy(gameObject);
    }   
}
