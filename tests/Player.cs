using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the start program on typed commands, as a player would, with its own save folder.</summary>
public class Player
{
	public static readonly string Root = FindRoot();
	public readonly string SaveDir = Directory.CreateTempSubdirectory("save").FullName;
	public string Version = "1.4", Lang = "en_US.UTF-8", Culture = "", RemoteSettings = Path.Combine(Root, "stubs/remote-settings.json");

	static string FindRoot()
	{
		var dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "Game.slnx"))) dir = Path.GetDirectoryName(dir);
		return dir;
	}

	/// <summary>The player's settings (environment variables) for this player.</summary>
	(string, string)[] Settings() => new[] { ("GAME_SAVE_DIR", SaveDir), ("GAME_VERSION", Version), ("GAME_REMOTE_SETTINGS", RemoteSettings),
		("GAME_CATALOGUE", Path.Combine(Root, "stubs/youtube")), ("LANG", Lang), ("GAME_CULTURE", Culture) };

	/// <summary>The commands' output (what the program printed).</summary>
	public string Run(string commands, string scene = "TitleScene")
	{
		var info = new ProcessStartInfo("dotnet", new[] { Path.Combine(AppContext.BaseDirectory, "Player.dll"), scene })
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = Root,
		};
		foreach (var (name, value) in Settings()) info.Environment[name] = value;
		using var p = Process.Start(info);
		p.StandardInput.Write(commands.Replace("; ", "\n") + "\n");
		p.StandardInput.Close();
		var output = p.StandardOutput.ReadToEnd();
		p.WaitForExit();
		return output;
	}

	/// <summary>The save data as the game wrote it (decrypted with the game's Crypt).</summary>
	public Dictionary<string, string> Save() =>
		JsonConvert.DeserializeObject<Dictionary<string, string>>(Crypt.Decrypt(File.ReadAllText(Path.Combine(SaveDir, "ejsavedata.dat"))));

	/// <summary>Writes save data as the game would, before a run.</summary>
	public void Write(Dictionary<string, string> save) =>
		File.WriteAllText(Path.Combine(SaveDir, "ejsavedata.dat"), Crypt.Encrypt(JsonConvert.SerializeObject(save)));

	/// <summary>The notes that the game saved for that video (its csvNotes).</summary>
	public string SavedNotes(string vid) => JsonConvert.DeserializeObject<VideoNotesData>(Save()["videoNotesData_" + vid]).csvNotes;

	/// <summary>The lines of the last `show` in the output.</summary>
	public static string[] LastShow(string output) =>
		output.Substring(output.LastIndexOf("> show", StringComparison.Ordinal)).Split('\n').Skip(2).TakeWhile(l => l.StartsWith("  ")).Select(l => l.Trim()).ToArray();

	/// <summary>From the title to the search, past the news message.</summary>
	public const string ToSearch = "wait 0.5; call MessagePanel.OnAction; call TitleScene.OnPlay; wait 1";

	/// <summary>From the title to the play-mode panel of the search's first node for that word.</summary>
	public static string ToPlayMode(string word) => ToSearch + "; type SearchInput " + word + "; call TubeSearch.OnSearch; wait 1; call VideoNode.OnSelected; wait 0.5";

	/// <summary>Runs the start program inside this process on the commands, leaving its objects for the test to read.</summary>
	public string RunHere(string commands, string scene = "TitleScene")
	{
		foreach (var (name, value) in Settings()) Environment.SetEnvironmentVariable(name, value);
		var (input, output, printed) = (Console.In, Console.Out, new StringWriter());
		Console.SetIn(new StringReader(commands.Replace("; ", "\n")));
		Console.SetOut(printed);
		try { Program.Main(new[] { scene }); }
		finally { Console.SetIn(input); Console.SetOut(output); }
		return printed.ToString();
	}

	/// <summary>down/up at each note of the saved video below the level's limit (Easy 2, Hard 3), read on the frame of its time.</summary>
	public static string PerfectTaps(string csvNotes, int lvlLimit = 2)
	{
		// The cached video's clock starts 13 frames after OnPlay; a press is read on the next frame.
		string taps = "";
		int frame = 0;
		foreach (var note in csvNotes.Split("  ").Select(r => r.Split(',')).Where(f => f.Length > 3 && f[0] != "999" && int.Parse(f[3]) < lvlLimit))
		{
			int at = (int)Math.Round(float.Parse(note[1], CultureInfo.InvariantCulture) * 60) + 12;
			taps += "wait " + ((at - frame - 1) / 60f).ToString("F4", CultureInfo.InvariantCulture) + "; up PlayTouch; wait 0.0167; down PlayTouch; ";
			frame = at;
		}
		return taps;
	}
}
