// Stand-in of the phone for running here: XNA's music library, read from a folder, and its player,
// which keeps the queue and the clock but plays no sound.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Microsoft.Xna.Framework
{
	public static class FrameworkDispatcher
	{
		/// <summary>
		/// In XNA this call updates framework components such as audio and media; in this stub it
		/// does nothing but advance MediaPlayer.
		/// </summary>
		public static void Update() => Media.MediaPlayer.Update();
	}
}

namespace Microsoft.Xna.Framework.Audio { internal static class NamespaceMarker { } }

namespace Microsoft.Xna.Framework.Media
{
	public enum MediaState { Stopped, Playing, Paused }

	public sealed class Song
	{
		public string Name { get; internal set; }
		public TimeSpan Duration { get; internal set; }
		public Album Album { get; internal set; }
		public Artist Artist { get; internal set; }
	}

	public sealed class Album
	{
		internal string ArtFile;
		public string Name { get; internal set; }
		public Artist Artist { get; internal set; }
		public SongCollection Songs { get; internal set; }
		public Stream GetAlbumArt() => ArtFile == null ? null : File.OpenRead(ArtFile);
	}

	public sealed class Artist
	{
		public string Name { get; internal set; }
		public AlbumCollection Albums { get; internal set; }
		public SongCollection Songs { get; internal set; }
	}

	public sealed class Playlist
	{
		public string Name { get; internal set; }
		public SongCollection Songs { get; internal set; }
	}

	public sealed class SongCollection : ReadOnlyCollection<Song>
	{
		public SongCollection() : base(new List<Song>()) { }
		internal SongCollection(IEnumerable<Song> songs) : base(songs.ToList()) { }
	}

	public sealed class AlbumCollection : ReadOnlyCollection<Album>
	{
		internal AlbumCollection(IEnumerable<Album> albums) : base(albums.ToList()) { }
	}

	public sealed class ArtistCollection : ReadOnlyCollection<Artist>
	{
		internal ArtistCollection(IEnumerable<Artist> artists) : base(artists.ToList()) { }
	}

	public sealed class PlaylistCollection : ReadOnlyCollection<Playlist>
	{
		internal PlaylistCollection(IEnumerable<Playlist> playlists) : base(playlists.ToList()) { }
	}

	/// <summary>
	/// The folder named by MEDIA_LIBRARY (default: Music beside this assembly): each
	/// Artist/Album/Song.wav is a song, cover.png or cover.jpg an album's art, each top-level .m3u a
	/// playlist. A folder is read once, so every library of it holds the same objects.
	/// </summary>
	public sealed class MediaLibrary
	{
		static readonly Dictionary<string, MediaLibrary> sRead = new Dictionary<string, MediaLibrary>();

		public MediaLibrary()
		{
			string folder = Path.GetFullPath(Environment.GetEnvironmentVariable("MEDIA_LIBRARY") ?? Path.Combine(AppContext.BaseDirectory, "Music"));
			MediaLibrary read;
			lock (sRead)
				if (!sRead.TryGetValue(folder, out read))
					sRead[folder] = read = new MediaLibrary(folder);
			(Songs, Albums, Artists, Playlists) = (read.Songs, read.Albums, read.Artists, read.Playlists);
		}

		MediaLibrary(string folder)
		{
			var songs = new Dictionary<string, Song>();
			var albums = new List<Album>();
			var artists = new List<Artist>();
			foreach (string artistFolder in Sorted(Directory.GetDirectories(folder)))
			{
				var artist = new Artist { Name = Path.GetFileName(artistFolder) };
				var artistAlbums = new List<Album>();
				foreach (string albumFolder in Sorted(Directory.GetDirectories(artistFolder)))
				{
					var album = new Album { Name = Path.GetFileName(albumFolder), Artist = artist };
					album.ArtFile = new[] { "cover.png", "cover.jpg" }.Select(f => Path.Combine(albumFolder, f)).FirstOrDefault(File.Exists);
					album.Songs = new SongCollection(Sorted(Directory.GetFiles(albumFolder, "*.wav")).Select(f => songs[f] =
						new Song { Name = Path.GetFileNameWithoutExtension(f), Duration = WaveDuration(f), Album = album, Artist = artist }));
					artistAlbums.Add(album);
				}
				artist.Albums = new AlbumCollection(artistAlbums);
				artist.Songs = new SongCollection(artistAlbums.SelectMany(a => a.Songs).OrderBy(s => s.Name, StringComparer.Ordinal));
				albums.AddRange(artistAlbums);
				artists.Add(artist);
			}
			Songs = new SongCollection(songs.Values.OrderBy(s => s.Name, StringComparer.Ordinal));
			Albums = new AlbumCollection(albums.OrderBy(a => a.Name, StringComparer.Ordinal));
			Artists = new ArtistCollection(artists);
			Playlists = new PlaylistCollection(Sorted(Directory.GetFiles(folder, "*.m3u")).Select(f => new Playlist
			{
				Name = Path.GetFileNameWithoutExtension(f),
				Songs = new SongCollection(File.ReadLines(f).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#"))
					.Select(l => songs.GetValueOrDefault(Path.GetFullPath(Path.Combine(folder, l)))).Where(s => s != null))
			}));
		}

		public SongCollection Songs { get; }
		public AlbumCollection Albums { get; }
		public ArtistCollection Artists { get; }
		public PlaylistCollection Playlists { get; }

		static IEnumerable<string> Sorted(string[] paths) => paths.OrderBy(p => p, StringComparer.Ordinal);

		/// <summary>The data chunk's length over the format chunk's bytes per second.</summary>
		static TimeSpan WaveDuration(string file)
		{
			using (var reader = new BinaryReader(File.OpenRead(file)))
			{
				reader.ReadBytes(12);
				int bytesPerSecond = 0;
				while (true)
				{
					string chunk = new string(reader.ReadChars(4));
					int size = reader.ReadInt32();
					if (chunk == "data")
						return TimeSpan.FromSeconds((double)size / bytesPerSecond);
					byte[] body = reader.ReadBytes(size + size % 2);
					if (chunk == "fmt ")
						bytesPerSecond = BitConverter.ToInt32(body, 8);
				}
			}
		}
	}

	public sealed class MediaQueue
	{
		internal IList<Song> Songs = new List<Song>();
		public int ActiveSongIndex { get; internal set; } = -1;
		public int Count => Songs.Count;
		public Song this[int index] => Songs[index];
		public Song ActiveSong => ActiveSongIndex >= 0 && ActiveSongIndex < Count ? Songs[ActiveSongIndex] : null;
	}

	/// <summary>
	/// The phone's player without sound: FrameworkDispatcher.Update moves PlayPosition on by the
	/// real time passed while Playing, and at a song's end starts the next.
	/// </summary>
	public static class MediaPlayer
	{
		static readonly Random sRandom = new Random();
		static readonly Stopwatch sClock = Stopwatch.StartNew();
		static TimeSpan sLastUpdate;

		public static MediaQueue Queue { get; } = new MediaQueue();
		/// <summary>
		/// Unlike XNA's MediaPlayer, this stub raises no MediaStateChanged or ActiveSongChanged
		/// event, so a change of State or of the active song is seen only by reading it.
		/// </summary>
		public static MediaState State { get; private set; }
		public static TimeSpan PlayPosition { get; private set; }
		public static bool IsRepeating { get; set; }
		public static bool IsShuffled { get; set; }

		public static void Play(Song song) => Play(new[] { song ?? throw new ArgumentNullException(nameof(song)) }, 0);
		public static void Play(SongCollection songs) => Play(songs, 0);
		public static void Play(SongCollection songs, int index) => Play(songs.ToList(), index);

		static void Play(IList<Song> songs, int index)
		{
			if (index < 0 || index >= songs.Count)
				throw new ArgumentOutOfRangeException(nameof(index));
			Queue.Songs = songs;
			Queue.ActiveSongIndex = index;
			PlayPosition = TimeSpan.Zero;
			SetState(MediaState.Playing);
		}

		public static void Pause()
		{
			if (State == MediaState.Playing)
				SetState(MediaState.Paused);
		}

		public static void Resume()
		{
			if (State == MediaState.Paused)
				SetState(MediaState.Playing);
		}

		public static void Stop()
		{
			SetState(MediaState.Stopped);
			PlayPosition = TimeSpan.Zero;
		}

		public static void MoveNext() => Move(1, true);
		public static void MovePrevious() => Move(-1, true);

		/// <summary>Steps through the queue, or to another song at random when shuffled; past an end it wraps or stops.</summary>
		static void Move(int step, bool wrap)
		{
			int count = Queue.Count;
			if (count == 0)
				return;
			int next = IsShuffled && count > 1 ? (Queue.ActiveSongIndex + sRandom.Next(1, count)) % count : Queue.ActiveSongIndex + step;
			if (!wrap && next >= count)
				Stop();
			else
			{
				Queue.ActiveSongIndex = (next + count) % count;
				PlayPosition = TimeSpan.Zero;
			}
		}

		static void SetState(MediaState state)
		{
			Update();
			State = state;
		}

		internal static void Update()
		{
			TimeSpan now = sClock.Elapsed;
			if (State == MediaState.Playing)
			{
				PlayPosition += now - sLastUpdate;
				if (PlayPosition >= Queue.ActiveSong.Duration)
					Move(1, IsRepeating);
			}
			sLastUpdate = now;
		}

		/// <summary>Stand-in only: the state of a phone just switched on.</summary>
		internal static void Reset()
		{
			Stop();
			Queue.Songs = new List<Song>();
			Queue.ActiveSongIndex = -1;
			IsRepeating = IsShuffled = false;
		}
	}
}
