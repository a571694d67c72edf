/*
 * Drives the Panda app end to end through the emulator's text commands and checks the screen text,
 * the shared MediaPlayer and App.ViewModel. Each test restarts the app with Start, whose library
 * argument sets MEDIA_LIBRARY. Because the player, the view model and the environment are
 * process-wide, parallel test runs are turned off. The lyrics test starts the ChartLyrics service
 * on a free local port and routes web requests to it.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Media;
using Panda;
using WindowsPhone;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PandaTests
{
	static string Start(string library = null, string uri = "/MainPage.xaml")
	{
		// A null library removes the variable, so the default Music folder beside the test
		// assembly is read.
		Environment.SetEnvironmentVariable("MEDIA_LIBRARY", library);
		Emulator.Start(new App(), uri);
		return Emulator.Screen();
	}

	static string Do(params string[] commands)
	{
		foreach (string command in commands)
			Emulator.Do(command);
		return Emulator.Screen();
	}

	/// <summary>
	/// Null unless the player is Playing, so comparing it with a song also checks that the song is
	/// not paused or stopped.
	/// </summary>
	static Song Playing => MediaPlayer.State == MediaState.Playing ? MediaPlayer.Queue.ActiveSong : null;

	[Fact]
	public void StartShowsTheLibraryElseTheEmptyOrErrorPage()
	{
		string screen = Start();
		Assert.StartsWith("MainPage", screen);
		Assert.Contains("panorama", screen);
		Assert.DoesNotContain("StartPage", screen);
		foreach (string shown in new[] { "First Light", "Low Tide", "Night Roads", "Amber Lane", "Brass Harbor", "\"1\" \"Dawn\"", "\"2\" \"Open Road\"" })
			Assert.Contains(shown, screen);
		Assert.Equal(7, App.ViewModel.Songs.Count);
		string empty = Directory.CreateTempSubdirectory().FullName;
		Assert.Contains("EmptySongsPage", Start(empty));
		// An empty temp folder gives the empty page; a folder that does not exist makes
		// Directory.GetDirectories throw while the library is read, and the error page shows.
		Assert.Contains("ErrorPage", Start(Path.Combine(empty, "missing")));
	}

	[Fact]
	public void AlbumPlayerPlaysFromTheChosenSongAndSteps()
	{
		Start();
		string screen = Do("tap albums/2", "tap lb/1");
		SongCollection songs = App.ViewModel.SelectedAlbum.Songs;
		Assert.Contains("#2 \"3\" \"Quiet Streets\"", screen);
		Assert.Contains("tb_play [x]", screen);
		Assert.Equal(songs[1], Playing);
		Do("tap tb_play");
		Assert.Equal(MediaState.Paused, MediaPlayer.State);
		// Resume, then next: playback moves to the third song and the list's selection follows it.
		Do("tap tb_play", "tap next");
		Assert.Equal(songs[2], Playing);
		Assert.Equal(2, ((ListBox)Emulator.Find("lb")).SelectedIndex);
		// prev is checked before loop and shuffle go on, so a shuffled move's random step plays no
		// part; Opacity 1 marks a switch that is on, 0.3 one that is off.
		Do("tap prev", "tap loop", "tap shuffle");
		Assert.Equal(songs[1], Playing);
		Assert.True(MediaPlayer.IsRepeating && MediaPlayer.IsShuffled);
		Assert.Equal(1, Emulator.Find("loop").Opacity);
		Do("tap loop", "tap shuffle");
		Assert.False(MediaPlayer.IsRepeating || MediaPlayer.IsShuffled);
		Assert.Equal(0.3, Emulator.Find("shuffle").Opacity);
	}

	[Fact]
	public void PlayWithNothingSelectedStartsTheAlbumAndNextWrapsAtItsEnd()
	{
		Start();
		SongCollection songs = App.ViewModel.SelectedAlbum.Songs;
		Do("tap tb_play");
		Assert.Equal(songs[0], Playing);
		// Two nexts lead back to the first song, so the selected album holds two songs: the index
		// steps 0, 1, then (2 + 2) % 2 = 0 in the player's wrapping move.
		Do("tap next", "tap next");
		Assert.Equal(songs[0], Playing);
	}

	[Fact]
	public void SongsListPlaysStopsAndStepsInBothViews()
	{
		Start();
		SongCollection songs = App.ViewModel.Songs;
		Assert.Contains("#6 img <no picture> toggle [ ] \"7\" \"Salt Wind\"", Do("tap tb_view"));
		Do("tap lb_allSongs/1/img");
		Assert.Equal(songs[1], Playing);
		Do("tap lb_allSongs/1/img");
		Assert.Equal(MediaState.Stopped, MediaPlayer.State);
		Do("tap lb_allSongs/2/toggle");
		Assert.Equal(songs[2], Playing);
		Do("tap lb_allSongs/2/toggle", "tap tb_songs_play");
		Assert.Equal(songs[0], Playing);
		// After the play button's second tap, the step is read from Queue.ActiveSong, which does
		// not depend on the player being Playing; the queue holds the whole list.
		Do("tap tb_songs_play", "tap allSongs_next");
		Assert.Equal(songs[1], MediaPlayer.Queue.ActiveSong);
		Assert.Equal(songs.Count, MediaPlayer.Queue.Count);
		Do("tap allSongs_prev");
		Assert.Equal(songs[0], App.ViewModel.SelectedSong);
		Assert.Contains("songs_next", Do("tap tb_view", "tap songs_next"));
		Assert.Equal(songs[1], MediaPlayer.Queue.ActiveSong);
		Do("tap songs_prev");
		Assert.Equal(songs[0], MediaPlayer.Queue.ActiveSong);
		Do("tap albums/1", "tap lb/1", "tap songs_prev");
		Assert.Equal("Quiet Streets", MediaPlayer.Queue.ActiveSong.Name);
	}

	[Fact]
	public void AlbumAndArtistRowsShowTheAlbumArt()
	{
		string screen = Start();
		Assert.Contains("<picture> \"First Light\"", screen);
		Assert.Contains("<no picture> \"Night Roads\"", screen);
		Assert.Contains("<picture> \"Brass Harbor\"", screen);
	}

	[Fact]
	public void DispatcherServiceMovesThePlayerOn()
	{
		Start();
		// The waits let the dispatcher move PlayPosition on; one more second runs past the first
		// song's end, so the album's second song starts.
		Do("tap lb/0", "wait 0.4");
		Assert.True(MediaPlayer.PlayPosition > TimeSpan.Zero);
		Do("wait 1");
		Assert.Equal(App.ViewModel.SelectedAlbum.Songs[1], Playing);
	}

	[Fact]
	public void TimeConverterShowsWholeMinutes()
	{
		Start();
		var converter = new TimeConverter();
		// Before anything plays the converter gives an empty string; once a song plays it formats
		// two minutes as 02:00, and zero still gives an empty string.
		Assert.Equal("", converter.Convert(TimeSpan.FromMinutes(2), typeof(string), null, null));
		Do("tap lb/0", "wait 0.2");
		Assert.Equal("02:00", converter.Convert(TimeSpan.FromMinutes(2), typeof(string), null, null));
		Assert.Equal("", converter.Convert(TimeSpan.Zero, typeof(string), null, null));
	}

	[Fact]
	public void ArtistPagePlaysTheFirstAlbumAndListsSongs()
	{
		Start();
		Microsoft.Xna.Framework.Media.Artist artist = App.ViewModel.Artists[0];
		Assert.StartsWith("Artist", Do("tap lbArtists/0"));
		Assert.Equal(artist.Albums, App.ViewModel.ArtistAlbums);
		Assert.Equal(artist.Albums[0].Songs[0], Playing);
		Do("tap next");
		Assert.Equal(artist.Albums[0].Songs[1], Playing);
		Do("tap prev");
		Assert.Equal(artist.Albums[0].Songs[0], Playing);
		Assert.Contains("#2 img <no picture> toggle [ ] \"5\" \"Quiet Streets\"", Do("tap lb_albums/1"));
		Assert.Contains("\"4\" \"Open Road\"", Do("tap all"));
		Do("tap header", "tap lb_songs/1/img");
		Assert.Equal(artist.Songs[1], Playing);
		Do("tap lb_songs/1/img");
		Assert.Equal(MediaState.Stopped, MediaPlayer.State);
		Do("tap lb_songs/2/toggle");
		Assert.Equal(artist.Songs[2], Playing);
		Assert.StartsWith("MainPage", Do("back"));
	}

	[Fact]
	public void ArtistPageOfAnUnknownArtistOpensEmpty()
	{
		// The id names an artist the library lacks, so the page opens with no albums and the
		// player stays stopped.
		Assert.StartsWith("Artist", Start(uri: "/Artist.xaml?id=Nobody"));
		Assert.Empty(App.ViewModel.ArtistAlbums);
		Assert.Equal(MediaState.Stopped, MediaPlayer.State);
	}

	[Fact]
	public void PlaylistTapPlaysThenPauses()
	{
		Start();
		Assert.Contains("#0 \"Evening\"", Do("appbar playlists"));
		Do("tap lb_playlists/0");
		Assert.Equal("Midnight Ferry", Playing.Name);
		Do("wait 0.3", "tap lb_playlists/0");
		Assert.Equal(MediaState.Paused, MediaPlayer.State);
		Do("tap lb_playlists/0");
		Assert.Equal("Midnight Ferry", Playing.Name);
		// Tapping the paused playlist resumes rather than restarts, so the 0.3 second wait is
		// kept, less a margin.
		Assert.True(MediaPlayer.PlayPosition >= TimeSpan.FromSeconds(0.25));
	}

	[Fact]
	public void SearchListsMatchingSongsNumbered()
	{
		Start();
		string screen = Do("appbar search", "type search A");
		Assert.Contains("#0 \"1\" \"Dawn\"", screen);
		Assert.Contains("#3 \"4\" \"Salt Wind\"", screen);
		Assert.DoesNotContain("Gulls", screen);
		Assert.DoesNotContain("#0", Do("type search zzz"));
	}

	[Fact]
	public void LyricsButtonShowsTheLyricFromTheService()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		// Binding port 0 lets the system pick a free port, and stopping the listener frees that
		// port for the service.
		string url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		// The service runs on a background thread so that it cannot keep the test process alive.
		new Thread(() => Assembly.Load("ChartLyrics").EntryPoint.Invoke(null, new object[] { new[] { "--urls", url } })) { IsBackground = true }.Start();
		// Polls at most 100 times, 200 ms apart (about 20 seconds), until the service answers.
		using (var client = new HttpClient())
			for (int i = 0; i < 100 && !Answers(client, url); i++)
				Thread.Sleep(200);
		// Requests made through WebRequest reach the local service by way of the default proxy.
		WebRequest.DefaultWebProxy = new WebProxy(url);
		string lyric = XElement.Load("lyrics.xml").Elements().First(l => (string)l.Attribute("Id") == "611").Value;

		Start();
		Do("tap lb/0", "tap lyrics");
		var text = (TextBlock)Emulator.Find("textBlock_lyrics");
		// The lyric arrives asynchronously, so the test waits up to 100 steps of 0.1 seconds for
		// it.
		for (int i = 0; i < 100 && text.Text != lyric; i++)
			Do("wait 0.1");
		Assert.Equal(lyric, text.Text);
		Assert.Contains("state1", VisualStateManager.GetStates((Control)((ContentControl)Application.Current.RootVisual).Content).Values);
	}

	static bool Answers(HttpClient client, string url)
	{
		try
		{
			// Any failure, such as a refused connection before the service listens, counts as not
			// answering.
			return client.GetAsync(url + "/apiv1.asmx/SearchLyric?artist=&song=").Result.IsSuccessStatusCode;
		}
		catch (Exception)
		{
			return false;
		}
	}
}
