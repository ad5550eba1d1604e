// Stand-in for the Unity engine's application, device, input, resources and service classes.
// Settings come from environment variables (defaults work from the repository root):
//   GAME_SAVE_DIR        persistentDataPath (default .save)
//   GAME_VERSION         Application.version (default 1.4)
//   GAME_REMOTE_SETTINGS the remote-config service's values (default stubs/remote-settings.json)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, WindowsEditor, LinuxEditor, Android, IPhonePlayer }
	public enum SystemLanguage { English, Japanese }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum KeyCode { None }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		/// <summary>The touches of this frame, as the host feeds them.</summary>
		public static Touch[] touches = new Touch[0];
	}

	public static class Application
	{
		static string Setting(string name, string fallback) => Environment.GetEnvironmentVariable(name) is string v && v != "" ? v : fallback;

		public static int targetFrameRate = 60;
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static string version => Setting("GAME_VERSION", "1.4");
		public static string persistentDataPath
		{
			get
			{
				var dir = Path.GetFullPath(Setting("GAME_SAVE_DIR", ".save"));
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		public static SystemLanguage systemLanguage =>
			Setting("LANG", "").StartsWith("ja") ? SystemLanguage.Japanese : SystemLanguage.English;
		/// <summary>The device's network, switched by the host.</summary>
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>The device's browser: prints the URL.</summary>
		public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
		public static void Quit()
		{
			Console.WriteLine("Application.Quit");
			Engine.quit = true;
		}
	}

	/// <summary>The remote-config service: values from a local JSON file, delivered once the network is reachable.</summary>
	public static class RemoteSettings
	{
		public delegate void UpdatedEventHandler();
		public static event UpdatedEventHandler Updated;
		static JObject values = new JObject();
		static bool delivered;

		static RemoteSettings() => Engine.OnFrame += () =>
		{
			if (delivered || Application.internetReachability == NetworkReachability.NotReachable) return;
			delivered = true;
			var path = Environment.GetEnvironmentVariable("GAME_REMOTE_SETTINGS") is string p && p != "" ? p : "stubs/remote-settings.json";
			try { values = JObject.Parse(File.ReadAllText(path)); }
			catch (Exception e) { Debug.LogError("RemoteSettings: " + e.Message); return; }
			Updated?.Invoke();
		};

		public static string GetString(string key, string defaultValue = "") => values[key]?.ToString() ?? defaultValue;
		public static int GetInt(string key, int defaultValue = 0) => values[key]?.ToObject<int>() ?? defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => values[key]?.ToObject<float>() ?? defaultValue;
	}

	public static class JsonUtility
	{
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };
		public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);
		public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
	}

	/// <summary>Prefabs: the host registers a builder per path; each is built once, as a template.</summary>
	public static class Resources
	{
		public static Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> built = new Dictionary<string, GameObject>();

		public static Object Load(string path, Type type)
		{
			if (path == null || !built.TryGetValue(path, out var go))
			{
				if (path == null || !prefabs.TryGetValue(path, out var build)) return null;
				built[path] = go = Engine.Template(build);
			}
			return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : go;
		}
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }
	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Debug.Log("Analytics " + customEventName + " " + string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value)));
			return AnalyticsResult.Ok;
		}
	}
}

namespace UnityEngine.Networking
{
	/// <summary>Named by the game's usings only.</summary>
	public static class UnityWebRequest { }
}

namespace UnityEngine.iOS
{
	/// <summary>Named by the game's usings only.</summary>
	public static class Device { }
}
