// Stand-in for the Unity engine's media and rendering types. Nothing is drawn: renderers, materials,
// meshes, sprites, textures and cameras hold their values. Video files are PCM WAV: a VideoPlayer
// plays their sound (its length and samples) and hands a blank texture.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		/// <summary>Takes the PNG's own width and height from its header.</summary>
		public bool LoadImage(byte[] data)
		{
			// Only the width and height are read from a PNG header, and no pixels are kept,
			// whereas Unity decodes PNG and JPG data into the texture.
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}

		/// <summary>A blank PNG of the given size (white, 8-bit grey).</summary>
		public static byte[] BlankPng(int width, int height)
		{
			var raw = new byte[(width + 1) * height];
			for (int y = 0; y < height; y++) for (int x = 1; x <= width; x++) raw[y * (width + 1) + x] = 255;
			var z = new MemoryStream();
			using (var zl = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Optimal, true)) zl.Write(raw, 0, raw.Length);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			void Chunk(string type, byte[] body)
			{
				var t = System.Text.Encoding.ASCII.GetBytes(type);
				png.Write(BigEndian((uint)body.Length));
				png.Write(t);
				png.Write(body);
				png.Write(BigEndian(Crc32(t.Concat(body))));
			}
			Chunk("IHDR", BigEndian((uint)width).Concat(BigEndian((uint)height)).Concat(new byte[] { 8, 0, 0, 0, 0 }).ToArray());
			Chunk("IDAT", z.ToArray());
			Chunk("IEND", new byte[0]);
			return png.ToArray();
		}
		static uint Crc32(IEnumerable<byte> data)
		{
			uint crc = 0xffffffff;
			foreach (var d in data)
			{
				crc ^= d;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
			}
			return ~crc;
		}
		static byte[] BigEndian(uint v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
	}

	public class Sprite : Object
	{
		public Rect rect;
		public Texture2D texture;
		public float pixelsPerUnit = 100f;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
			new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit, name = "Sprite" };
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Material(string name) { this.name = name; colors["_Color"] = Color.white; }
		public Material(Material source) { name = source.name; foreach (var kv in source.colors) colors[kv.Key] = kv.Value; }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Color GetColor(string property) => colors.TryGetValue(property, out var c) ? c : Color.clear;
		public void SetColor(string property, Color c) => colors[property] = c;
	}

	public class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		int[] m_Triangles = new int[0];
		public Vector2[] uv;
		public Vector3[] vertices { get => m_Vertices; set => m_Vertices = value; }
		public int[] triangles
		{
			get => m_Triangles;
			set
			{
				if (value.Any(i => i < 0 || i >= m_Vertices.Length)) { Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices."); return; }
				m_Triangles = value;
			}
		}
		/// <summary>
		/// Both do nothing here, unlike Unity, which computes normals and bounds from the vertices.
		/// </summary>
		public void RecalculateNormals() { }
		public void RecalculateBounds() { }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		/// <summary>
		/// Reading mesh gives the shared mesh itself, whereas Unity's getter makes a private copy
		/// of it on first access.
		/// </summary>
		public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
		[NonSerialized] bool ownMaterial;
		public bool enabled = true;
		/// <summary>As in Unity, the first read gives this renderer its own copy of the material.</summary>
		public Material material
		{
			get
			{
				if (!ownMaterial && sharedMaterial != null) sharedMaterial = new Material(sharedMaterial);
				ownMaterial = true;
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownMaterial = true; }
		}
		/// <summary>
		/// The bounds come from the transform's position and lossy scale, not from any mesh, unlike
		/// Unity's renderer bounds.
		/// </summary>
		public virtual Bounds bounds => new Bounds(transform.position, transform.lossyScale);
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public override Bounds bounds
		{
			get
			{
				var s = transform.lossyScale;
				float w = sprite == null ? 0 : sprite.rect.width / sprite.pixelsPerUnit, h = sprite == null ? 0 : sprite.rect.height / sprite.pixelsPerUnit;
				return new Bounds(transform.position, new Vector3(w * s.x, h * s.y, 0));
			}
		}
	}

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];
		public float widthMultiplier = 1f;
		public Vector3 GetPosition(int index) => positions[index];
	}

	public static class Screen
	{
		public static int width = 1080, height = 1920;
	}

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 960;
		/// <summary>
		/// Does not check that the camera is enabled, whereas Unity's Camera.main takes the first
		/// enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main => (Camera)Engine.Objects.Where(g => g.tag == "MainCamera").Select(g => g.GetComponent(typeof(Camera))).FirstOrDefault(c => c != null);
		/// <summary>Orthographic: the screen's centre is the camera's position, orthographicSize is half its height.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float s = orthographicSize * 2 / Screen.height;
			var c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width * 0.5f) * s, c.y + (p.y - Screen.height * 0.5f) * s, c.z + p.z);
		}
	}

	public class AudioClip : Object
	{
		public float length { get; }
		internal float[][] samples;
		internal int frequency;
		/// <summary>A blank clip: no sound, a length.</summary>
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f, pitch = 1f;
		public float time;
		public bool isPlaying { get; private set; }
		public void Play() { time = 0; isPlaying = clip != null; }
		public void Stop() { time = 0; isPlaying = false; }
		public void Pause() => isPlaying = false;
		public void UnPause() => isPlaying = clip != null;

		void Update()
		{
			if (!isPlaying) return;
			time += Time.deltaTime * pitch;
			if (time < clip.length) return;
			if (loop) time %= clip.length;
			else Stop();
		}

		/// <summary>The samples of that channel just before the playing time of the VideoPlayer on this object.</summary>
		public void GetOutputData(float[] samples, int channel)
		{
			Array.Clear(samples, 0, samples.Length);
			var vp = (Video.VideoPlayer)GetComponent(typeof(Video.VideoPlayer));
			if (vp == null || !vp.isPlaying || vp.clip == null) return;
			var data = vp.clip.samples[Math.Min(channel, vp.clip.samples.Length - 1)];
			int end = (int)(vp.time * vp.clip.frequency);
			for (int i = 0; i < samples.Length; i++)
			{
				int j = end - samples.Length + i;
				if (j >= 0 && j < data.Length) samples[i] = data[j] * volume;
			}
		}
	}

	/// <summary>Reads file:// URLs and local paths from disk (at a steady rate, so progress moves), http(s) through HttpClient.</summary>
	public class WWW
	{
		public const int bytesPerSecond = 1 << 20;
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public string url { get; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; } = new byte[0];
		public string text => System.Text.Encoding.UTF8.GetString(bytes);
		public bool isDone => progress >= 1f;
		public float progress { get; private set; }
		byte[] data;
		float read;
		Task<byte[]> task;

		public WWW(string url)
		{
			this.url = url;
			if (url.StartsWith("http://") || url.StartsWith("https://"))
			{
				// The device's network (Application.internetReachability): off, a request fails at once.
				if (Application.internetReachability == NetworkReachability.NotReachable) { Fail("Cannot resolve destination host"); return; }
				task = http.GetByteArrayAsync(url);
				Engine.OnFrame += Poll;
				return;
			}
			try
			{
				data = File.ReadAllBytes(url.StartsWith("file://") ? new Uri(url).LocalPath : url);
				Engine.OnFrame += Read;
			}
			catch (Exception e) { Fail(e.Message); }
		}

		void Fail(string message) { error = message; progress = 1f; }

		void Read()
		{
			read += bytesPerSecond * Time.frameStep;
			progress = data.Length == 0 ? 1f : Math.Min(1f, read / data.Length);
			if (!isDone) return;
			bytes = data;
			Engine.OnFrame -= Read;
		}

		void Poll()
		{
			if (!task.IsCompleted) System.Threading.Thread.Sleep(1);
			if (!task.IsCompleted) return;
			Engine.OnFrame -= Poll;
			if (task.IsCompletedSuccessfully) { bytes = task.Result; progress = 1f; }
			else Fail(task.Exception?.InnerException?.Message ?? "Request timeout");
		}

		public void LoadImageIntoTexture(Texture2D tex) => tex.LoadImage(bytes);
	}

	public static class ScreenCapture
	{
		/// <summary>Nothing is rendered: writes a blank PNG of the screen's size into persistentDataPath.</summary>
		public static void CaptureScreenshot(string filename) =>
			File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename), Texture2D.BlankPng(Screen.width / 8, Screen.height / 8));
	}
}

namespace UnityEngine.Video
{
	public enum VideoSource { VideoClip, Url }

	/// <summary>Plays the PCM WAV at its url: its length and its sound, a blank 640x360 texture.</summary>
	public class VideoPlayer : Behaviour
	{
		public VideoSource source;
		public string url;
		internal AudioClip clip;
		double m_Time;
		readonly Texture2D blank = new Texture2D(640, 360);
		public bool isPrepared { get; private set; }
		public bool isPlaying { get; private set; }
		public bool canSetTime => isPrepared;
		public double length => clip == null ? 0 : clip.length;
		public double time { get => m_Time; set => m_Time = Math.Max(0, Math.Min(value, length)); }
		public Texture texture => isPrepared ? blank : null;

		/// <summary>
		/// Reads the file synchronously, so isPrepared is true on return, whereas Unity prepares
		/// asynchronously and reports through prepareCompleted.
		/// </summary>
		public void Prepare()
		{
			try { clip = Wav.Read(url.StartsWith("file://") ? new Uri(url).LocalPath : url); isPrepared = true; }
			catch (Exception e) { Debug.LogError("VideoPlayer cannot read " + url + ": " + e.Message); }
		}
		public void Play()
		{
			if (!isPrepared) Prepare();
			isPlaying = isPrepared;
		}
		public void Pause() => isPlaying = false;
		public void Stop() { isPlaying = false; m_Time = 0; }

		void Update()
		{
			if (!isPlaying) return;
			time = m_Time + Time.deltaTime;
			if (m_Time >= length) isPlaying = false;
		}
	}

	static class Wav
	{
		public static AudioClip Read(string path)
		{
			var b = File.ReadAllBytes(path);
			if (b.Length < 12 || System.Text.Encoding.ASCII.GetString(b, 0, 4) != "RIFF") throw new InvalidDataException("not a WAV file");
			int channels = 0, rate = 0, bits = 0, pos = 12;
			while (pos + 8 <= b.Length)
			{
				var id = System.Text.Encoding.ASCII.GetString(b, pos, 4);
				int size = BitConverter.ToInt32(b, pos + 4);
				if (id == "fmt ") { channels = BitConverter.ToInt16(b, pos + 10); rate = BitConverter.ToInt32(b, pos + 12); bits = BitConverter.ToInt16(b, pos + 22); }
				else if (id == "data")
				{
					if (bits != 16 || channels < 1) throw new InvalidDataException("not 16-bit PCM");
					size = Math.Min(size, b.Length - pos - 8);
					int n = size / 2 / channels;
					var s = new float[channels][];
					for (int c = 0; c < channels; c++) s[c] = new float[n];
					for (int i = 0; i < n; i++)
						for (int c = 0; c < channels; c++) s[c][i] = BitConverter.ToInt16(b, pos + 8 + (i * channels + c) * 2) / 32768f;
					return new AudioClip(Path.GetFileName(path), n / (float)rate) { samples = s, frequency = rate };
				}
				pos += 8 + size + (size & 1);
			}
			throw new InvalidDataException("no data chunk");
		}
	}
}
