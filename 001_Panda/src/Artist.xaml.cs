/*
 * Drives a page for one music library artist. On arrival it looks up the artist named by the "id"
 * query value, fills the shared view model's album list, and selects and starts playing the first
 * album. Tap and toggle handlers then play or stop single songs, step the media player's queue
 * back or forward, and point the view model's song list at either all of the artist's songs or one
 * album's songs. The page keeps its own playing flag and current song, while the album and song
 * lists live in App.ViewModel, which is the data context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework.Media;
using System.ComponentModel;

namespace Panda
{
    public partial class Artist : PhoneApplicationPage,INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for Albums; writes go through the property so that PropertyChanged is
        /// raised.
        /// </summary>
        private AlbumCollection mAlbums;

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String propertyName)
        {
            // Copying the event to a local first means a handler removed between the null check
            // and the call cannot turn the call into a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Set in OnNavigatedTo and read by the song-list handlers; it stays null when no library
        /// artist has a matching name.
        /// </summary>
        Microsoft.Xna.Framework.Media.Artist artist = null;
        // Constructor
        public Artist()
        {
            InitializeComponent();
        }
        public AlbumCollection Albums
        {
            get { return mAlbums; }
            set 
            {
                mAlbums = value;
                this.NotifyPropertyChanged("Albums");
            }
        }
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            {
                try
                {
                    // when page is navigated to set data context to selected item in list
                    App.ViewModel.ArtistSongs = null;
                    // A missing "id" key or a name with no exact match ends in an exception that
                    // the catch below absorbs, leaving the page without albums or playback.
                    string value = NavigationContext.QueryString["id"];
                    artist = new MediaLibrary().Artists.FirstOrDefault(x => x.Name == value);

                    this.DataContext = App.ViewModel;

                    // Clearing first keeps albums from a previously shown artist out of the shared
                    // list.
                    App.ViewModel.ArtistAlbums.Clear();
                    foreach (var album in artist.Albums)
                    {
                        App.ViewModel.ArtistAlbums.Add(album);
                    }
                    // Indexing at 0 needs at least one album; with none, the exception ends the
                    // method before anything is played.
                    App.ViewModel.SelectedAlbum = App.ViewModel.ArtistAlbums[0];


                    // This plays the artist's first album.
                    MediaPlayer.Play(App.ViewModel.ArtistAlbums[0].Songs);


                   
                    
                }
                catch (Exception ex)
                {
                    
                }
            }
        }


        public Song SongPlaying { get; set; }
        public bool isPlaying { get; set; }

        private void Image_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // While isPlaying is true, a tap on any image stops playback; otherwise the tapped
                // image's Song is played and the flag is set.
                if(!isPlaying)
                {
                    SongPlaying = (sender as Image).DataContext as Song;
                    MediaPlayer.Play(SongPlaying);
                    isPlaying = true;
                }else
                { 
                    isPlaying = false;
                    MediaPlayer.Stop();
                }


                    
            }
            catch(Exception)
            {

            }
        }



        private void ToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                    // Shares isPlaying with the image tap handler, so a song started here is
                    // stopped by the next image tap.
                    SongPlaying = (sender as Control).DataContext as Song;
                    MediaPlayer.Play(SongPlaying);
                    isPlaying = true;
            }
            catch(Exception ex)
            {
                ex.ToString();
            }
        }

        private void ToggleButton_Unchecked(object sender, RoutedEventArgs e)
        {
            isPlaying = false;
            MediaPlayer.Stop();
        }

        private void Image_MouseLeftButtonUp_Prev(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                
                int songIndex = App.ViewModel.SongQue.IndexOf(MediaPlayer.Queue.ActiveSong);
                if (songIndex == 0)
                    songIndex = App.ViewModel.SongQue.Count - 1;
                else
                    songIndex--;
                // Stepping is left to the media player's queue; afterwards the active song is
                // copied into the view model so the selection follows playback.
                MediaPlayer.MovePrevious();
                App.ViewModel.SelectedSong = MediaPlayer.Queue.ActiveSong;

            }
            catch(Exception ex)
            {

            }
        }

        private void Image_MouseLeftButtonUp_Next(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                int songIndex = App.ViewModel.SongQue.IndexOf(MediaPlayer.Queue.ActiveSong);
                if (songIndex == App.ViewModel.SongQue.Count-1)
                    songIndex = 0;
                else
                    songIndex++;

                // Same pattern as the previous-song handler: the queue advances and SelectedSong
                // is read back from it.
                MediaPlayer.MoveNext();
                App.ViewModel.SelectedSong = MediaPlayer.Queue.ActiveSong;
            }
            catch(Exception ex)
            {

            }
        }

        private void Border_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Shows every song by the artist rather than a single album's songs.
                App.ViewModel.ArtistSongs = artist.Songs;
            }
            catch(Exception )
            {

            }
        }

        private void Border_MouseLeftButtonUp_1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                 // The tapped album comes from the border's DataContext, so the song list narrows
                 // to that album.
                 App.ViewModel.ArtistSongs = ((sender as Border).DataContext as Album).Songs;
                   
            }
            catch(Exception )
            {

            }

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same effect as the first border tap: the song list goes back to all of the
                // artist's songs.
                App.ViewModel.ArtistSongs=artist.Songs;
            }
            catch(Exception)
            {

            }
        }
    }
}
