// Stand-in data access for the video service: reads the catalogue that stubs/youtube holds.
// Setting: GAME_CATALOGUE, the catalogue folder (default stubs/youtube).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

static class Catalogue
{
	public class Format
	{
		public string type;
		public int resolution;
		public int formatCode;
		public bool encrypted;
	}

	public class Video
	{
		public string id, title, description, duration, thumbnail, media;
		public string[] tags = new string[0];
		public Format[] formats = new Format[0];
	}

	public static string Folder => Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_CATALOGUE") is string f && f != "" ? f : "stubs/youtube");

	public static List<Video> Videos => JsonConvert.DeserializeObject<List<Video>>(File.ReadAllText(Path.Combine(Folder, "catalogue.json")));

	public static Video Find(string id) => Videos.FirstOrDefault(v => v.id == id);

	public static string FileUrl(string name) => new Uri(Path.Combine(Folder, name)).AbsoluteUri;
}
