/*
 * Runs the player process against one save folder per test, changing the version, language or
 * remote-settings file between runs. Because the folder outlives each run, settings, seen news and
 * version checks carry from one run to the next. Assertions read the printed output, the decrypted
 * save, or files in the folder.
 */
using System.IO;
using Xunit;

/// <summary>The title screen, its settings and its play button.</summary>
public class TitleTests
{
	[Fact]
	public void StartWipesSavesOlderThan13AndKeepsNewerOnes()
	{
		// A 1.2 save sets Hard, stored as GameLevel "2".
		var player = new Player { Version = "1.2" };
		player.Run("wait 0.1; call TitleScene.OnSettings; call SettingsPanel.OnLevelHard; call SettingsPanel.OnBack");
		Assert.Equal("2", player.Save()["GameLevel"]);

		player.Version = "1.4";
		// A file dropped in the save folder before a 1.4 start must be gone afterwards, and the
		// save must record ver 1.4.
		File.WriteAllBytes(Path.Combine(player.SaveDir, "v.mp4"), new byte[8]);
		var output = player.Run("wait 0.1; call TitleScene.OnSettings; call SettingsPanel.OnLevelNormal; call SettingsPanel.OnBack");
		Assert.Contains("AppLovin: SDK started", output);
		Assert.False(File.Exists(Path.Combine(player.SaveDir, "v.mp4")));
		Assert.Equal("1.4", player.Save()["ver"]);

		player.Version = "1.5";
		// A 1.5 start over a 1.4 save updates ver but keeps the Normal level ("1") chosen in the
		// 1.4 run.
		player.Run("wait 0.1");
		Assert.Equal("1.5", player.Save()["ver"]);
		Assert.Equal("1", player.Save()["GameLevel"]);
	}

	[Fact]
	public void SaveRoundTripsThroughAFreshLoad()
	{
		var player = new Player();
		player.Run("wait 0.1; call TitleScene.OnSettings; call SettingsPanel.OnSpeed20; call SettingsPanel.OnLevelHard; call SettingsPanel.OnBack");
		// A fresh process must mark the saved Hard and 2.0 speed buttons and leave Easy unmarked.
		var shown = Player.LastShow(player.Run("wait 0.1; call TitleScene.OnSettings; wait 0.1; show"));
		Assert.Contains(shown, l => l.StartsWith("BtnHard marked"));
		Assert.Contains(shown, l => l.StartsWith("BtnSpd20 marked"));
		Assert.DoesNotContain(shown, l => l.StartsWith("BtnEasy marked"));
	}

	[Fact]
	public void NewsIsShownOnceAndANewerRemoteVersionAsksForTheUpdate()
	{
		var player = new Player();
		Assert.Contains("TextMessage: New songs every week!", player.Run("wait 0.5; show"));
		// The news appears on the first run only.
		Assert.DoesNotContain("TextMessage:", player.Run("wait 0.5; show"));

		player.RemoteSettings = Path.Combine(player.SaveDir, "remote.json");
		// A remote Version of 2.0, above the player's 1.4, brings up the update message. Its
		// action opens the store page and quits.
		File.WriteAllText(player.RemoteSettings, "{\"Version\": 2.0}");
		var output = player.Run("wait 0.5; show; call MessagePanel.OnAction; wait 0.1");
		Assert.Contains("TextMessage: New version available!", output);
		Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=", output);
		Assert.Contains("Application.Quit", output);
	}

	[Fact]
	public void SettingsLinksOpenAndJapaneseSystemsKeepTheJapaneseText()
	{
		var player = new Player { Lang = "ja_JP.UTF-8" };
		// Under a Japanese locale, the news and catch text stay in Japanese, and both settings
		// links open their pages.
		var output = player.Run("wait 0.5; show; call TitleScene.OnSettings; call SettingsPanel.OnInformations; call SettingsPanel.OnPrivacy; call SettingsPanel.OnBack; wait 0.1; show");
		Assert.Contains("TextMessage: 毎週新曲追加！", output);
		Assert.Contains("TextCatch: ユーチューブｘ音ゲーｘスピード", output);
		Assert.Contains("OpenURL https://info.example/youtubeat", output);
		Assert.Contains("OpenURL http://privacy.example/privacy-policy/", output);
		Assert.DoesNotContain("PanelSettings", Player.LastShow(output)[^1]);
	}

	[Fact]
	public void PlayWaitsForRemoteSettingsAndTheNetwork()
	{
		var player = new Player();
		// With the network off, Play and then Next both leave the error panel up. In the last
		// attempt, the network goes off just before Play and comes back before Next, and the
		// search opens.
		var output = player.Run("net off; wait 0.5; call TitleScene.OnPlay; wait 0.1; show; call NetErrorPanel.OnNext; wait 0.1; show; "
			+ "net on; wait 0.1; call NetErrorPanel.OnNext; net off; call TitleScene.OnPlay; wait 0.1; net on; call NetErrorPanel.OnNext; wait 0.1; show");
		// shows[0] is the text before the first show, so the three shows are shows[1] to shows[3].
		var shows = output.Split("> show");
		Assert.Contains("panels: NetErrorPanel(Clone)", shows[1]);
		Assert.Contains("panels: NetErrorPanel(Clone)", shows[2]);
		Assert.Contains("[TubeSearch]", shows[3]);
	}
}
