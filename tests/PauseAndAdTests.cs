/*
 * Each test runs a fresh Player through a script of commands ("wait", "call", "type", "down"/"up",
 * "show") and checks the text it prints, the "show" snapshots and the saved values. A Player keeps
 * its save between Runs, so a test can set something up in one Run and check its effect in the
 * next. Snapshots are picked out by splitting the output at "> show" and passing each piece to
 * LastShow, whose last line lists the open panels. The tests cover the pause panel's timing
 * adjust, game over and continue, interstitial and banner ads, local notifications and the review
 * prompt.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Pause, timing adjust, game over and continue, ads and notifications.</summary>
public class PauseAndAdTests
{
	/// <summary>
	/// Goes from the title screen to a search for "groove" and starts playing the selected video;
	/// tests append more commands after "; ".
	/// </summary>
	const string ToPlay = "wait 0.5; call MessagePanel.OnAction; call TitleScene.OnPlay; wait 1; type SearchInput groove; call TubeSearch.OnSearch; wait 1; call VideoNode.OnSelected; wait 0.5; call PlayModePanel.OnPlay";

	[Fact]
	public void PauseAdjustsTheTimingWithinBoundsAndExitReturnsToTheSearch()
	{
		var player = new Player();
		// Thirty more presses would take the adjust from -1 to +29, but the third snapshot must
		// read +25, so +25 is the upper bound.
		var adjust = string.Concat(Enumerable.Repeat("call Game.OnPlayAdjustPlus; ", 30));
		// A second OnPlayPause while already paused must leave the pause panel open, because the
		// first snapshot still lists PanelPlayPause. The adjust goes +2, then -3 to -1, then up to
		// the bound.
		var output = player.Run(ToPlay + "; wait 10; call Game.OnPlayPause; call Game.OnPlayPause; call Game.OnPlayAdjustPlus; call Game.OnPlayAdjustPlus; wait 0.1; show; "
			+ "call Game.OnPlayAdjustMinus; call Game.OnPlayAdjustMinus; call Game.OnPlayAdjustMinus; wait 0.1; show; " + adjust + "wait 0.1; show; "
			+ "call Game.OnPlayPauseContinue; wait 0.1; show; call Game.OnPlayPauseExit; wait 0.5; show");
		// Splitting drops the text before the first "show"; adding the marker back lets LastShow
		// find each snapshot, so shows[i] holds the lines of the (i+1)-th snapshot.
		var shows = output.Split("> show").Skip(1).Select(s => Player.LastShow("> show" + s)).ToArray();
		Assert.Contains("TextAdjust: +2", shows[0]);
		Assert.Contains("panels: PanelPlay, PanelPlayPause", shows[0]);
		Assert.Contains("TextAdjust: -1", shows[1]);
		Assert.Contains("TextAdjust: +25", shows[2]);
		Assert.Equal("25", player.Save()["adjustFrame"]);
		// [^1] is the panels line, so after continuing only PanelPlay may be open.
		Assert.Equal("panels: PanelPlay", shows[3][^1]);
		Assert.Contains("PanelPlayMode(Clone)", shows[4][^1]);
	}

	[Fact]
	public void TheAdjustedTimingMovesThePlayClockOfTheNextPlay()
	{
		var player = new Player();
		// This Run only stores the +2 adjust in the save; the next Run on the same player plays
		// the same video with it.
		player.Run(ToPlay + "; wait 20; call Game.OnPlayPause; call Game.OnPlayAdjustPlus; call Game.OnPlayAdjustPlus; call Game.OnPlayPauseContinue; wait 20");
		var taps = Player.PerfectTaps(player.SavedNotes("pno0000003C"));
		// Taps come from the saved notes, so each one lands on a note's own frame and any dtframe
		// comes from the adjust alone.
		var evals = Regex.Matches(player.Run(ToPlay + "; " + taps), @"Eval dtframe=(\S+)").Select(m => m.Groups[1].Value).ToArray();
		// Taps on the notes' frames are judged 2 frames late.
		Assert.Equal((17, 17), (evals.Length, evals.Count(dt => dt == "2.0")));
	}

	[Fact]
	public void ExitingOwesAnInterstitialOnlyOnce45SecondsOfVideoHavePlayed()
	{
		// The first exit comes 66 s after the start (AdInterSec has passed) but at about 36 s of video; the second at about 47 s.
		var output = new Player().Run("wait 0.5; call MessagePanel.OnAction; call TitleScene.OnPlay; wait 20; type SearchInput medley; call TubeSearch.OnSearch; wait 1; "
			+ "call VideoNode.OnSelected; wait 0.5; call PlayModePanel.OnPlay; wait 44; call Game.OnPlayPause; call Game.OnPlayPauseExit; wait 1; "
			+ "call PlayModePanel.OnPlay; wait 53; call Game.OnPlayPause; call Game.OnPlayPauseExit; wait 4; show");
		// exits[1] is the output between the first and second exit, and exits[2] the output after
		// the second.
		var exits = output.Split("call Game.OnPlayPauseExit");
		Assert.DoesNotContain("interstitial shown", exits[1]);
		Assert.Contains("interstitial shown", exits[2]);
		Assert.Contains("PanelPlayMode(Clone)", Player.LastShow(output)[^1]);
	}

	[Fact]
	public void GameOverContinuesOnceAfterTheAdWithACountdown()
	{
		// Hard level with no taps for 28 s must end in game over, so the first snapshot lists
		// PanelGameOver(Clone).
		var toGameOver = ToPlay.Replace("call PlayModePanel.OnPlay", "call PlayModePanel.OnLevelHard; call PlayModePanel.OnPlay") + "; wait 28; show; ";
		// The second OnContinueAds must not show a second ad. The counter reads 3 at 3.1 s and 2
		// at 4.6 s, and by 6.6 s only PanelPlay is left.
		var output = new Player().Run(toGameOver + "call GameOverPanel.OnContinueAds; call GameOverPanel.OnContinueAds; wait 3.1; show; wait 1.5; show; wait 2; show");
		var shows = output.Split("> show").Skip(1).Select(s => Player.LastShow("> show" + s)).ToArray();
		Assert.Contains("panels: PanelPlay, PanelGameOver(Clone)", shows[0]);
		Assert.Single(Regex.Matches(output, "interstitial shown"));
		Assert.Contains(shows[1], l => l.StartsWith("TextCounter: 3"));
		Assert.Contains(shows[2], l => l.StartsWith("TextCounter: 2"));
		Assert.Equal("panels: PanelPlay", shows[3][^1]);
		// A fresh player reaches the same game over to check that exiting leads to the play-mode
		// panel.
		var exit = Player.LastShow(new Player().Run(toGameOver + "call GameOverPanel.OnExit; wait 1; show"));
		Assert.Contains("PanelPlayMode(Clone)", exit[^1]);
	}

	[Fact]
	public void NotificationsAreScheduledFromTheSecondPlayAndTheBannerAfter30Seconds()
	{
		var player = new Player();
		// On the first play no notification may be scheduled, but the banner must appear.
		var first = player.Run(ToPlay + "; wait 45; call ResultPanel.OnResultNext; wait 1");
		Assert.DoesNotContain("LocalNotification", first);
		Assert.Contains("AppLovin: banner shown", first);
		// 82800 s is 23 hours; 601200 and 2588400 add 6 and 29 days of 86400 s to it. Earlier
		// notifications are cancelled exactly once before these are set.
		var second = player.Run(ToPlay + "; wait 45; call ResultPanel.OnResultNext; wait 1; call TubeSearch.OnBack; wait 0.1; call TitleScene.OnPlay; wait 1");
		Assert.Single(Regex.Matches(second, "all cancelled"));
		Assert.Contains("LocalNotification: in 82800 s YoutuBeat: That's my song!", second);
		Assert.Contains("in 601200 s", second);
		Assert.Contains("in 2588400 s", second);
		// The search starts from the only PlayModePanel.OnPlay in this Run, so the banner must be
		// hidden after the play begins.
		Assert.Contains("AppLovin: banner hidden", second.Substring(second.LastIndexOf("call PlayModePanel.OnPlay")));
	}

	[Fact]
	public void BetweenPlaysAnInterstitialShowsOnceAdInterSecHasPassedThenThePlayModePanel()
	{
		// Three plays, with a retry and two Nexts: an interstitial must show on exactly one of
		// them, and each play starts the video.
		var output = new Player().Run(ToPlay + "; wait 45; call ResultPanel.OnResultRetry; wait 45; call ResultPanel.OnResultNext; wait 1; show; wait 3; show; "
			+ "call PlayModePanel.OnPlay; wait 45; call ResultPanel.OnResultNext; wait 1; show");
		var shows = output.Split("> show").Skip(1).Select(s => Player.LastShow("> show" + s)).ToArray();
		Assert.Single(Regex.Matches(output, "interstitial shown"));
		Assert.Equal(3, Regex.Matches(output, "TubePlayer PlayVideo").Count);
		// One second after the first Next the play-mode panel is not yet open; three seconds later
		// it is, while the third play's Next opens it within a second because no second ad is due.
		Assert.DoesNotContain("PanelPlayMode(Clone)", shows[0][^1]);
		Assert.Contains("PanelPlayMode(Clone)", shows[1][^1]);
		Assert.Contains("PanelPlayMode(Clone)", shows[2][^1]);
	}

	[Fact]
	public void AThirdPlayWithFewMissesAsksOnceForAReview()
	{
		var player = new Player();
		// Two plays with no taps must not ask for a review.
		var early = player.Run(ToPlay + "; wait 45; call ResultPanel.OnResultNext; wait 1; call PlayModePanel.OnPlay; wait 45; call ResultPanel.OnResultNext; wait 4; show");
		Assert.DoesNotContain("Rate Us", early);
		var taps = Player.PerfectTaps(player.SavedNotes("pno0000003C"));
		// On the third play, perfect taps bring up "Rate Us"; OnOk opens the store page once. A
		// fourth perfect play must not ask again, and RateThisApp is saved as "1".
		var output = player.Run(ToPlay + "; " + taps + "wait 8; call ResultPanel.OnResultNext; wait 1; show; call MessagePanel.OnOk; wait 1; "
			+ "call VideoNode.OnSelected; wait 0.5; call PlayModePanel.OnPlay; " + taps + "wait 8; call ResultPanel.OnResultNext; wait 4; show");
		var shows = output.Split("> show").Skip(1).Select(s => Player.LastShow("> show" + s)).ToArray();
		Assert.Contains(shows[0], l => l.Contains("Rate Us"));
		Assert.Single(Regex.Matches(output, "OpenURL market://details"));
		Assert.DoesNotContain(shows[1], l => l.Contains("Rate Us"));
		Assert.Contains("PanelPlayMode(Clone)", shows[1][^1]);
		Assert.Equal("1", player.Save()["RateThisApp"]);
	}
}
