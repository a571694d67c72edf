/*
 * Reads the phone's media library once, in the constructor, into Songs, Albums, Artists and
 * Playlists, and selects the first album when there is one. The pages replace the selected album
 * and song, ArtistSongs and SearchResult whole, and each of these setters raises PropertyChanged
 * with its own name so bindings read it again. ArtistAlbums and SongQue keep one instance each for
 * the model's life; only their contents change. PlayPosition is read live from MediaPlayer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Microsoft.Xna.Framework.Media;

namespace Panda
{
    /// <summary>
    /// What the pages bind to: the phone's music library, the chosen album and song, and the lists
    /// that the artist and search pages fill. A library that can't be read sets GetErrorPage and
    /// leaves Songs empty.
    /// </summary>
    public class MainViewModel : INotifyPropertyChanged
    {
        private Album mSelectedAlbum;
        private Song mSelectedSong;
        private SongCollection mArtistSongs;
        private List<Song> mSearchResult;
        private ObservableCollection<Album> mArtistAlbums = new ObservableCollection<Album>();
        private List<Song> mSongQue = new List<Song>();

        public event PropertyChangedEventHandler PropertyChanged;

        public MainViewModel()
        {
            // Any failure while opening or reading the library lands in the catch; properties
            // assigned before the throw keep their values and the rest stay null, so of the four
            // collections only Songs is sure to be non-null afterwards.
            try
            {
                MediaLibrary library = new MediaLibrary();
                Songs = library.Songs;
                Albums = library.Albums;
                Artists = library.Artists;
                Playlists = library.Playlists;
                // An empty library leaves SelectedAlbum null, as Albums[0] would fail on zero
                // albums.
                if (Albums.Count > 0)
                    SelectedAlbum = Albums[0];
            }
            catch (Exception ex)
            {
                GetErrorPage = true;
                Songs = new SongCollection();
            }
        }

        private void NotifyPropertyChanged(String propertyName)
        {
            // Copying the handler first means a subscriber removed between the null check and the
            // call cannot make the call fail.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public SongCollection Songs { get; private set; }
        public AlbumCollection Albums { get; private set; }
        public ArtistCollection Artists { get; private set; }
        public PlaylistCollection Playlists { get; private set; }
        public bool GetErrorPage { get; private set; }

        public Album SelectedAlbum
        {
            get { return mSelectedAlbum; }
            set
            {
                mSelectedAlbum = value;
                NotifyPropertyChanged("SelectedAlbum");
            }
        }

        public Song SelectedSong
        {
            get { return mSelectedSong; }
            set
            {
                mSelectedSong = value;
                NotifyPropertyChanged("SelectedSong");
            }
        }

        public SongCollection ArtistSongs
        {
            get { return mArtistSongs; }
            set
            {
                mArtistSongs = value;
                NotifyPropertyChanged("ArtistSongs");
            }
        }

        public List<Song> SearchResult
        {
            get { return mSearchResult; }
            set
            {
                mSearchResult = value;
                NotifyPropertyChanged("SearchResult");
            }
        }

        /// <summary>
        /// One instance for the model's life; bindings see changes to its contents through
        /// ObservableCollection's own events, not through PropertyChanged.
        /// </summary>
        public ObservableCollection<Album> ArtistAlbums
        {
            get { return mArtistAlbums; }
        }

        /// <summary>
        /// A plain List raises no change events, so a bound view does not see songs added or
        /// removed.
        /// </summary>
        public List<Song> SongQue
        {
            get { return mSongQue; }
        }

        /// <summary>
        /// Read from MediaPlayer on every get and never announced through PropertyChanged, so a
        /// binding shows a new position only when it reads the property again.
        /// </summary>
        public TimeSpan PlayPosition
        {
            get { return MediaPlayer.PlayPosition; }
        }
    }
}
