/*
 * One shared player plays "groove" twice, built lazily and read by several tests: a first play
 * with loading snapshots, taps, the result, share and Next, then a second play ending in Retry.
 * Other tests run fresh players for the crazy level, a comma-decimal culture, a save with
 * unreadable notes and videos that cannot be opened. Checks read the printed Eval and Score lines,
 * the snapshots and the saved JSON.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Xunit;

/// <summary>Loading, analysis, obstacles, taps, the result and a later play.</summary>
public class PlayTests
{
	/// <summary>
	/// 170 tap cycles of 0.15 s each give 25.5 s of fixed-rhythm tapping, whatever the notes are.
	/// </summary>
	static readonly string Taps = string.Concat(Enumerable.Repeat("down PlayTouch; wait 0.05; up PlayTouch; wait 0.1; ", 170));
	/// <summary>
	/// The first play takes snapshots 0.3, 0.8, 3.8 and 8.8 s after OnPlay, a fifth on the result
	/// and a sixth after Next; Lazy runs both plays once for all tests.
	/// </summary>
	static readonly Lazy<(Player player, string first, string second)> played = new Lazy<(Player, string, string)>(() =>
	{
		var player = new Player();
		var first = player.Run(Player.ToPlayMode("groove") + "; call PlayModePanel.OnPlay; wait 0.3; show; wait 0.5; show; wait 3; show; wait 5; show; "
			+ Taps + "wait 5; show; call ResultPanel.OnResultShare; call ResultPanel.OnResultNext; wait 1; show");
		var second = player.Run(Player.ToPlayMode("groove") + "; call PlayModePanel.OnPlay; wait 3; show; " + Taps + "wait 5; show; call ResultPanel.OnResultRetry; wait 1; show");
		return (player, first, second);
	});

	static int[] Percentages(string output) =>
		Regex.Matches(output, @"TextPercentage: (\d+)%").Select(m => int.Parse(m.Groups[1].Value)).ToArray();

	[Fact]
	public void LoadingDownloadsOnceThenAnalysesAheadOfPlay()
	{
		var (player, first, second) = played.Value;
		var percentages = Percentages(first);
		Assert.Equal(3, percentages.Length);
		// The three loading percentages must rise: the first above 2, the second below 50 and the
		// third above 50.
		Assert.True(percentages[0] > 2 && percentages[0] < percentages[1] && percentages[1] < 50 && percentages[2] > 50, string.Join(",", percentages));
		Assert.Contains("YT downloadURL=file://", first);
		// Analysis must be logged before "> wait 5", the first text after the tapping starts.
		Assert.Contains("AnalyzeSamples2Notes", first.Substring(0, first.IndexOf("> wait 5")));
		// Piece [4] is the 8.8 s snapshot, taken after loading has finished.
		Assert.DoesNotContain("PanelLoading", first.Split("> show")[4]);
		Assert.DoesNotContain("YT downloadURL", second);
		Assert.Equal("pno0000003C", player.Save()["cachevid"]);
	}

	[Fact]
	public void TapsAreJudgedByDistanceAndScoredByLevelSpeedAndCombo()
	{
		var lines = played.Value.first.Split('\n');
		int judged = 0;
		for (int i = 0; i + 1 < lines.Length; i++)
		{
			var eval = Regex.Match(lines[i], @"Eval dtframe=(\S+) distance=(\S+)");
			if (!eval.Success) continue;
			float dt = Math.Abs(float.Parse(eval.Groups[1].Value)), d = Math.Abs(float.Parse(eval.Groups[2].Value));
			// Within 1 frame or 0.2 of distance a tap earns 30, within 0.6 earns 20, within 1.5
			// earns 10, and beyond that it earns no Score line at all.
			int expected = dt <= 1 || d <= 0.2f ? 30 : d <= 0.6f ? 20 : d <= 1.5f ? 10 : 0;
			var score = Regex.Match(lines[i + 1], @"Score\+(\d+) points=(\d+) lvlSpdPower=(\S+) comboPower=(\S+)\((\d+)");
			// A missing Score line counts as 0 points, so an Eval line and its Score line must
			// agree on whether the tap scored.
			Assert.Equal(expected, score.Success ? int.Parse(score.Groups[2].Value) : 0);
			if (!score.Success) continue;
			judged++;
			Assert.Equal(1f, float.Parse(score.Groups[3].Value));
			Assert.Equal(Math.Clamp(int.Parse(score.Groups[5].Value) * 0.5f, 1f, 50f), float.Parse(score.Groups[4].Value));
			// With combo 5 and 20 points, the power is 5 × 0.5 = 2.5 and the score is 50.
			Assert.Equal((int)(expected * Math.Clamp(int.Parse(score.Groups[5].Value) * 0.5f, 1f, 50f)), int.Parse(score.Groups[1].Value));
		}
		Assert.True(judged > 3);
	}

	[Fact]
	public void ResultShowsAndSavesTheCountsScoreGradeAndNotes()
	{
		var (player, first, _) = played.Value;
		// Piece [5] is the result snapshot, taken 5 s after the taps.
		var result = Player.LastShow("> show" + first.Split("> show")[5]);
		int Count(string item) => int.Parse(result.First(l => l.StartsWith("Count" + item + ":")).Split(": ")[1]);
		int total = Count("Perfect") + Count("Great") + Count("Good") + Count("Miss");
		// With 40 notes and 2 misses, 2 ≤ 40 × 0.05 gives A; no misses gives S, up to 30% gives B,
		// and more gives C.
		var grade = Count("Miss") == 0 ? "S" : Count("Miss") <= total * 0.05 ? "A" : Count("Miss") <= total * 0.3 ? "B" : "C";
		Assert.Contains("Grade" + grade + ": " + grade, result);
		Assert.Contains("SocialConnector.Share text=Piano and Drum Groove\n" + Count("MaxCombo") + "combo " + Count("Score") + "pts!", first);
		Assert.Contains("?vid=pno0000003C", first);
		Assert.Contains("[TubeSearch]", first.Split("> show")[^1]);
		Assert.Contains("TextBest: Best " + Count("Score") + " : MaxCombo " + Count("MaxCombo"), first.Split("> show")[^1]);
		Assert.DoesNotContain("Error:", first);
		var data = player.Save()["videoNotesData_pno0000003C"];
		// Rows are split by two spaces and fields by commas; the first two notes lie 0.6 s apart.
		Assert.Contains("\"csvNotes\":\"1,2.383,0,0,  1,2.983,0,1,", data);
		// The groove beats every 0.6 s: each analysis window keeps its last beat, so at most one beat in a row is left out.
		var secs = player.SavedNotes("pno0000003C").Split("  ").Select(r => r.Split(',')).Where(f => f.Length > 3 && f[0] != "999").Select(f => float.Parse(f[1], CultureInfo.InvariantCulture)).ToArray();
		// Each gap between notes must stay below 1.3 s: a gap of 1.2 s (one beat dropped) passes,
		// while 1.8 s fails.
		Assert.All(secs.Skip(1).Zip(secs), p => Assert.True(p.First - p.Second < 1.3f, p.ToString()));
		// The save is read after both plays, so it counts two.
		Assert.Contains("\"plays\":2", data);
	}

	[Fact]
	public void ALaterPlayLoadsTheSavedNotesAndRetryReplays()
	{
		var (_, first, second) = played.Value;
		// The notes the first play logged must be logged again by the second before its first
		// snapshot, with no analysis.
		var saved = Regex.Match(first, @"notesCsv= (.*)").Groups[1].Value;
		Assert.Contains("notesCsv= " + saved, second.Substring(0, second.IndexOf("> show")));
		Assert.DoesNotContain("TubeAudioAnalyzer Play()", second);
		Assert.Contains("GradeC: C", second);
		Assert.Contains("[PlayScene]", second.Split("> show")[^1]);
		// The second Run has a play and a retry, and the downloader must be created twice.
		Assert.Equal(2, Regex.Matches(second, "YTDownloader Create").Count);
	}

	[Fact]
	public void TheCrazyLevelPlaysItsNotes()
	{
		var player = new Player();
		// The save is preset to GameLevel 3, so the play starts on that level.
		player.Write(new Dictionary<string, string> { ["ver"] = "1.4", ["GameLevel"] = "3" });
		var output = player.Run(Player.ToPlayMode("groove") + "; call PlayModePanel.OnPlay; wait 8.8; " + Taps);
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("Eval dtframe=", output);
	}

	[Fact]
	public void NotesSavedOnACommaDecimalDeviceReadBackAndUnreadableOnesAreAnalysedAgain()
	{
		// de-DE writes decimals with commas, but the saved notes must still use dots.
		var player = new Player { Culture = "de-DE" };
		player.Run(Player.ToPlayMode("groove") + "; call PlayModePanel.OnPlay; wait 8.8; " + Taps + "wait 5");
		Assert.StartsWith("1,2.383,0,0,  1,2.983,0,1,", player.SavedNotes("pno0000003C"));

		var older = new Player();
		// With comma decimals, "2,383" splits into extra fields, so these notes fail to parse and
		// must be analysed again.
		older.Write(new Dictionary<string, string> { ["ver"] = "1.4",
			["videoNotesData_pno0000003C"] = JsonConvert.SerializeObject(new VideoNotesData { vid = "pno0000003C", csvNotes = "1,2,383,0,0,  1,2,983,0,1,  999,999,000,0,0,  " }) });
		var output = older.Run(Player.ToPlayMode("groove") + "; call PlayModePanel.OnPlay; wait 10");
		Assert.Contains("Failed to parse", output);
		Assert.Contains("AnalyzeSamples2Notes", output);
	}

	[Fact]
	public void AVideoThatCannotBeOpenedShowsTheErrorPanelThatReloads()
	{
		// "stream" cannot be opened: the error panel's OnNext loads again, giving a second
		// downloader, and Cancel leads back to the search with the play-mode panel.
		var output = new Player().Run(Player.ToPlayMode("stream") + "; call PlayModePanel.OnPlay; wait 1; show; call NetErrorPanel.OnNext; wait 1; show; call LoadingPanel.OnCancel; wait 1; show");
		var shows = output.Split("> show");
		Assert.Contains("NetErrorPanel(Clone)", shows[1]);
		Assert.Equal(2, Regex.Matches(output, "YTDownloader Create").Count);
		Assert.Contains("[TubeSearch]", shows[3]);
		Assert.Contains("PanelPlayMode(Clone)", shows[3]);

		// "cello" must also end on the error panel.
		Assert.Contains("NetErrorPanel(Clone)", new Player().Run(Player.ToPlayMode("cello") + "; call PlayModePanel.OnPlay; wait 1; show").Split("> show")[^1]);
	}
}
