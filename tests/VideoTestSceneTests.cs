/*
 * Runs the TubePlayerTestScene in the player process after earlier runs in the same save folder
 * have played or selected a video. It checks what the viewer and the downloader demo print. The
 * video-id parser is also called directly.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The video test scene and the downloader demo.</summary>
public class VideoTestSceneTests
{
	/// <summary>
	/// Types a URL or id into UrlInput, asks the demo to play it, waits a second and returns the
	/// output with one show.
	/// </summary>
	static string Play(Player player, string input) =>
		player.Run("wait 0.5; type UrlInput " + input + "; call YoutubeDemoUsageDL.PlayFromInput; wait 1; show", "TubePlayerTestScene");

	[Fact]
	public void TheViewerPlaysTheSavedVideoAndTheDemoPlaysTypedOnes()
	{
		var player = new Player();
		// Playing groove for 3 seconds leaves a video in the save folder for the test scene to
		// play.
		player.Run(Player.ToPlayMode("groove") + "; call PlayModePanel.OnPlay; wait 3");
		var output = player.Run("wait 1; show; call YoutubeDemoUsageDL.DemoPlayback; wait 1; show; call TubePlayer.OnFast; call TubePlayerTestScene.OnBack; wait 0.1; show", "TubePlayerTestScene");
		var shows = output.Split("> show").Skip(1).ToArray();
		// One second in, progress reads between 0.01 and 0.09.
		Assert.Matches(@"Progress = 0\.0[1-9]", shows[0]);
		Assert.Contains("panels: PanelLoading(Clone), PanelMain", shows[0]);
		Assert.Contains("YT downloadURL=file://", output);
		Assert.Contains("TextPercentage: 98%", shows[1]);
		Assert.DoesNotContain("PanelMain", shows[1]);
		Assert.Contains("[TitleScene]", shows[2]);
		// No format line is printed before DemoPlayback is called.
		Assert.DoesNotContain("info.FormatCode", output.Substring(0, output.IndexOf("DemoPlayback")));

		// Solo is only selected, not played, and the viewer then prints format 18 as it resolves
		// the video.
		player.Run(Player.ToPlayMode("solo"));
		var resolved = player.Run("wait 1; show", "TubePlayerTestScene");
		Assert.Contains("info.FormatCode=18", resolved);
		Assert.Matches(@"Progress = 0\.0[1-9]", resolved);

		// Watch links with extra parameters, short links and bare ids all give the same id; a link
		// from another host fails and opens the error panel.
		Assert.Contains("TubePlayer PlayVideo() videoID=drm0000002B", Play(player, "https://www.youtube.com/watch?v=drm0000002B&t=3"));
		Assert.Contains("TubePlayer PlayVideo() videoID=pno0000003C", Play(player, "https://youtu.be/pno0000003C"));
		Assert.Contains("TubePlayer PlayVideo() videoID=drm0000002B", Play(player, "drm0000002B"));
		var other = Play(player, "https://vimeo.com/watch?v=drm0000002B");
		Assert.Contains("Error: youtube URL error.", other);
		Assert.Contains("NetErrorPanel(Clone)", other.Split("> show")[^1]);
	}

	[Fact]
	public void GetVideoIdTakesEveryFormOfTheServicesUrlsAndRefusesOthers()
	{
		Assert.Equal("abc", YoutubeLight.YTDownloader.GetVideoID("https://m.youtube.com/watch?v=abc"));
		Assert.Equal("abc", YoutubeLight.YTDownloader.GetVideoID("https://www.youtube.com/embed/abc"));
		Assert.Equal("abc", YoutubeLight.YTDownloader.GetVideoID("abc"));
		// A youtube channel link and a watch link on another host both give null.
		Assert.Null(YoutubeLight.YTDownloader.GetVideoID("https://youtube.com/channel/abc"));
		Assert.Null(YoutubeLight.YTDownloader.GetVideoID("http://example.com/watch?v=abc"));
	}
}
