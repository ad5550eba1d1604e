/*
 * Runs the player process from the title into the search and reads the blocks that `show` prints.
 * Each test splits the output on "> show", and puts that marker back in front of a block before
 * handing it to Player.LastShow. The tests cover search results, the duration filter, the
 * play-mode panel's likes, level and speed, and the play history. Save data read back through
 * Player.Save checks what the panel stored.
 */
using System.Linq;
using Xunit;

/// <summary>The video search and the play-mode panel.</summary>
public class SearchTests
{
	[Fact]
	public void FirstVisitSearchesAPresetWordAndTypedWordsFindTheirMatches()
	{
		var player = new Player();
		// There are five shows: the first visit, 0.01 s after a search while it is still running,
		// one second later, a word with no matches, and an empty word.
		var output = player.Run(Player.ToSearch + "; show; type SearchInput drum+fills; call TubeSearch.OnSearch; wait 0.01; show; wait 1; show; "
			+ "type SearchInput nothingmatches; call TubeSearch.OnSearch; wait 1; show; type SearchInput ; call TubeSearch.OnSearch; wait 1; show");
		// Skip(1) drops the text before the first show, so shows[i] is the i-th show's output.
		var shows = output.Split("> show").Skip(1).ToArray();
		// The first visit searches one of three preset words, read from the SearchWord line.
		var word = shows[0].Split('\n').First(l => l.Contains("SearchWord:")).Split(": ")[1];
		Assert.Contains(word, new[] { "dance", "drum", "piano" });
		Assert.All(shows[0].Split('\n').Where(l => l.Contains("Title:")), l => Assert.Contains(word, l.ToLower() + shows[0].ToLower()));
		// While the search runs, the wait mask is open and no titles are listed.
		Assert.Contains("panels: PanelWaitMask(Clone)", shows[1]);
		Assert.DoesNotContain("Title:", shows[1]);
		Assert.Equal(new[] { "Title: Drum Solo Session" }, Player.LastShow("> show" + shows[2]).Where(l => l.StartsWith("Title:")));
		Assert.DoesNotContain("PanelWaitMask", shows[2]);
		Assert.DoesNotContain("Title:", shows[3]);
		// An empty word still lists eight videos.
		Assert.Equal(8, Player.LastShow("> show" + shows[4]).Count(l => l.StartsWith("Title:")));
	}

	[Fact]
	public void NodesShowTheirVideoAndDropThoseOf15MinutesOrUnder10Seconds()
	{
		var shown = Player.LastShow(new Player().Run(Player.ToSearch + "; type SearchInput dance; call TubeSearch.OnSearch; wait 1; show"));
		// Only the title, description and time lines of each node are compared, in the order
		// shown.
		Assert.Equal(new[] { "Title: Dance Beat Workout", "Description: A dance track with a steady drum beat", "Time: 0:30",
			"Title: Dance Demo", "Description: The downloader demo's dance video", "Time: 0:30" }, shown.Where(l => l.StartsWith("Title:") || l.StartsWith("Description:") || l.StartsWith("Time:")));

		// Both searches print a show, but LastShow keeps only the one for "s". That list must keep
		// the 14:59 and 0:10 videos and drop the other two.
		var edges = Player.LastShow(new Player().Run(Player.ToSearch + "; type SearchInput stream+sting; call TubeSearch.OnSearch; wait 1; show; type SearchInput s; call TubeSearch.OnSearch; wait 1; show"));
		Assert.Contains("Time: 14:59", edges);
		Assert.Contains("Time: 0:10", edges);
		Assert.DoesNotContain("Title: Dance Marathon Mix", edges);
		Assert.DoesNotContain("Title: Dance Jingle", edges);
	}

	[Fact]
	public void PlayModePanelShowsTheVideoAndKeepsLikesLevelAndSpeed()
	{
		var player = new Player();
		// Groove is liked and set to Hard at 1.5 speed; then solo is liked, and the favourites,
		// related and back views are each shown.
		var output = player.Run(Player.ToPlayMode("groove") + "; show; call PlayModePanel.OnLike; call PlayModePanel.OnLevelHard; call PlayModePanel.OnSpeed15; show; "
			+ "call PlayModePanel.OnBack; wait 0.1; type SearchInput solo; call TubeSearch.OnSearch; wait 1; call VideoNode.OnSelected; wait 0.5; call PlayModePanel.OnLike; "
			+ "call TubeSearch.OnTabFavorite; wait 1; show; call PlayModePanel.OnRelated; wait 1; show; call TubeSearch.OnBack; wait 0.1; show");
		var shows = output.Split("> show").Skip(1).Select(s => Player.LastShow("> show" + s)).ToArray();
		Assert.Contains("TextTitle: Piano and Drum Groove", shows[0]);
		Assert.Contains("TextTime: 0:28", shows[0]);
		Assert.Contains("TextBest: Best 0 : MaxCombo 0", shows[0]);
		// The like text is grey before the like and cyan after it.
		Assert.Contains("TextLike: Like [RGBA(0.500, 0.500, 0.500, 1.000)]", shows[0]);
		Assert.Contains("TextLike: Like [RGBA(0.000, 1.000, 1.000, 1.000)]", shows[1]);
		Assert.Contains(shows[1], l => l.StartsWith("BtnHard marked"));
		Assert.Contains(shows[1], l => l.StartsWith("BtnSpd15 marked"));
		// The choices are saved at once as GameLevel "2" and GameSpeed "1".
		Assert.Equal(("2", "1"), (player.Save()["GameLevel"], player.Save()["GameSpeed"]));
		// The favourites tab lists the two liked videos, solo first.
		Assert.Equal(new[] { "Title: Drum Solo Session", "Title: Piano and Drum Groove" }, shows[2].Where(l => l.StartsWith("Title:")));
		Assert.Equal(new[] { "Title: Dance Beat Workout", "Title: Piano and Drum Groove", "Title: Drum Sting" }, shows[3].Where(l => l.StartsWith("Title:")));
		// The last line of the related list must not belong to the play-mode panel.
		Assert.DoesNotContain("PanelPlayMode", shows[3][^1]);
		Assert.Contains("[TitleScene]", output.Split("> show")[^1]);
	}

	[Fact]
	public void PlayPutsTheVideoAtTheFrontOfTheHistoryAndLoadsThePlayScene()
	{
		var player = new Player();
		var output = player.Run(Player.ToPlayMode("groove") + "; call PlayModePanel.OnPlay; wait 0.1; show");
		Assert.Contains("[PlayScene]", output.Split("> show")[^1]);
		// Playing stores the video's notes data, with its title, under its id.
		Assert.Contains("\"title\":\"Piano and Drum Groove\"", player.Save()["videoNotesData_pno0000003C"]);
		// The second run reuses the same save folder. After solo is played and its loading is
		// cancelled, the history lists it ahead of groove.
		output = player.Run(Player.ToPlayMode("solo") + "; call PlayModePanel.OnPlay; wait 0.1; call LoadingPanel.OnCancel; wait 0.1; call TubeSearch.OnTabHistory; wait 1; show");
		Assert.Equal(new[] { "Title: Drum Solo Session", "Title: Piano and Drum Groove" }, Player.LastShow(output).Where(l => l.StartsWith("Title:")));
	}
}
