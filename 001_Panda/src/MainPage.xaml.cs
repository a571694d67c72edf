/*
 * Drives the main panorama, with song, album and artist lists bound to App.ViewModel and handlers
 * that start, pause, skip, repeat and shuffle playback through the static XNA MediaPlayer, plus a
 * two-step lyrics lookup over WebClient. The handlers share the page-local isPlaying flag and the
 * view model's SelectedSong, SelectedAlbum, Songs and SongQue. After each skip, SelectedSong is
 * set to MediaPlayer.Queue.ActiveSong so the bound UI follows the player. Whole-library handlers
 * compare MediaPlayer.Queue.Count with Songs.Count to tell whether the queue holds the full
 * library, and requeue it if not. Most handlers swallow any exception, leaving state as it was at
 * the failing step.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using Microsoft.Xna.Framework.Media;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using System.Threading;

namespace Panda
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Song most recently started by a tap or a song toggle; the shown code only writes it.
        /// </summary>
        public Microsoft.Xna.Framework.Media.Song SongPlaying
        {
            get { return mSongPlaying; }
            set { mSongPlaying = value; }
        }


        /// <summary>
        /// Page-local flag set by the play and pause handlers; it is not synced with
        /// MediaPlayer.State, so it reflects only this page's own taps.
        /// </summary>
        public bool isPlaying
        {
            get { return mIsPlaying; }
            set { mIsPlaying = value; }
        }


        /// <summary>
        /// The start page shows and the panorama stays hidden until Loaded swaps them. The
        /// completion handler is attached once, here, so every request on the shared wc client is
        /// handled by wc_OpenReadCompleted.
        /// </summary>
        public MainPage()
        {
            InitializeComponent();
            this.panorama.Visibility = System.Windows.Visibility.Collapsed;
            this.StartPage.Visibility = System.Windows.Visibility.Visible;
            DataContext = App.ViewModel; 
            Loaded += new RoutedEventHandler(MainPage_Loaded);
            wc.OpenReadCompleted += wc_OpenReadCompleted;
        }
       
        /// <summary>
        /// Blocks for one second before showing the panorama. The two checks after it are
        /// independent: an error flag replaces the page Content with an ErrorPage, and an empty
        /// song list also replaces LayoutRoot's children with an EmptySongsPage.
        /// </summary>
        private void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            System.Threading.Thread.Sleep(1000);
                this.panorama.Visibility = System.Windows.Visibility.Visible;
                this.StartPage.Visibility = System.Windows.Visibility.Collapsed;
              
            
            if (App.ViewModel.GetErrorPage)
            {
                Content = new ErrorPage();
            }
            if (App.ViewModel.Songs.Count == 0)
            {
                this.LayoutRoot.Children.Clear();
                this.LayoutRoot.Children.Add(new EmptySongsPage());
            }
        }

        private List<ToggleButton> toggles;

        private Song mSongPlaying;

        bool mIsPlaying = false;
       
        /// <summary>
        /// Toggles between playing the tapped image's song and stopping. If the DataContext is not
        /// a Song, Play receives null and the exception is swallowed, leaving isPlaying false.
        /// </summary>
        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (!isPlaying)
                {
                    SongPlaying = (sender as Image).DataContext as Song;
                    MediaPlayer.Play(SongPlaying);
                    this.isPlaying = true;
                }
                else
                {
                    this.isPlaying = false;
                    MediaPlayer.Stop();
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Appends the artist's albums to the shared ArtistAlbums list without clearing it first,
        /// so albums from an earlier artist remain. The name goes into the query string escaped.
        /// </summary>
        public void MoveToArtist(Microsoft.Xna.Framework.Media.Artist artist)
        {

            var artistName = artist.Name;

            foreach (var item in artist.Albums)
                App.ViewModel.ArtistAlbums.Add(item);
            NavigationService.Navigate(new Uri("/Artist.xaml?id=" + Uri.EscapeDataString(artistName), UriKind.Relative));
        }

        /// <summary>
        /// Because isPlaying is set after Play, a failed Play leaves the flag unchanged; the caught
        /// exception's text is produced and discarded.
        /// </summary>
        private void ToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                this.SongPlaying = (sender as Control).DataContext as Song;
                MediaPlayer.Play(SongPlaying);
                this.isPlaying = true;
            }
            catch (Exception ex)
            {
                ex.ToString();
            }

        }

        /// <summary>
        /// The flag is cleared before Stop, so it reads false even if Stop throws.
        /// </summary>
        private void ToggleButton_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                this.isPlaying = false;
                MediaPlayer.Stop();
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }
        /// <summary>
        /// Album player toggle. When no song is selected, it defaults to the album's first song;
        /// with an empty album the Songs[0] access throws and nothing plays.
        /// </summary>
        private void ToggleButton_Checked_Play(object sender, RoutedEventArgs e)
        {
            try
            {
                if (App.ViewModel.SelectedSong == null)
                    App.ViewModel.SelectedSong = App.ViewModel.SelectedAlbum.Songs[0];
                // If the selected song is already active in the queue, playback resumes where it
                // was; otherwise the whole album is queued, starting at the list's selected row.
                if (App.ViewModel.SelectedSong == MediaPlayer.Queue.ActiveSong)
                    MediaPlayer.Resume();
                else
                    MediaPlayer.Play(App.ViewModel.SelectedAlbum.Songs, lb.SelectedIndex);
                this.isPlaying = true;
                // These fallbacks run after the main branch: a player still paused is resumed, and
                // a stopped one plays only the selected song rather than the album.
                if (MediaPlayer.State == MediaState.Paused)
                    MediaPlayer.Resume();
                if (MediaPlayer.State == MediaState.Stopped)
                    MediaPlayer.Play(App.ViewModel.SelectedSong);

            }
            catch (Exception ex)
            {
            }

        }
        private void ToggleButton_Unchecked_Pause(object sender, RoutedEventArgs e)
        {
            this.isPlaying = false;
            MediaPlayer.Pause();
        }

        /// <summary>
        /// Moves to the next song in whatever queue MediaPlayer holds and syncs SelectedSong to it,
        /// so bound lists follow the player.
        /// </summary>
        private void Image_MouseLeftButtonUp_Next(object sender, MouseButtonEventArgs e)
        {
            try
            {
                int i = App.ViewModel.SongQue.IndexOf(MediaPlayer.Queue.ActiveSong);
                if (i == (App.ViewModel.SongQue.Count - 1))
                    i = 0;
                else
                    i++;
                MediaPlayer.MoveNext();
                App.ViewModel.SelectedSong = MediaPlayer.Queue.ActiveSong;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// This acts only when a song is selected and it differs from the active one. It requeues
        /// the album from the tapped row and checks tb_play, so the toggle shows playing.
        /// </summary>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (App.ViewModel.SelectedSong != null)
                if (App.ViewModel.SelectedSong != MediaPlayer.Queue.ActiveSong)
                {
                    MediaPlayer.Play(App.ViewModel.SelectedAlbum.Songs, lb.SelectedIndex);
                    tb_play.IsChecked = true;
                }
        }

        /// <summary>
        /// Steps back in the current queue, whatever it holds, and syncs SelectedSong to the new
        /// active song.
        /// </summary>
        private void Image_MouseLeftButtonUp_Prev(object sender, MouseButtonEventArgs e)
        {
            try
            {
                int i = App.ViewModel.SongQue.IndexOf(MediaPlayer.Queue.ActiveSong);
                if (i == 0)
                    i = App.ViewModel.SongQue.Count - 1;
                else
                    i -= 1;
                MediaPlayer.MovePrevious();
                App.ViewModel.SelectedSong = MediaPlayer.Queue.ActiveSong;
            }
            catch (Exception ex)
            {
            }

        }

        /// <summary>
        /// Only an Artist item navigates. The selection is left as it is, so tapping the same
        /// artist again raises no SelectionChanged.
        /// </summary>
        private void ListBox_SelectionChanged_MoveToArtist(object sender, SelectionChangedEventArgs e)
        {

            Microsoft.Xna.Framework.Media.Artist artist = lbArtists.SelectedItem as Microsoft.Xna.Framework.Media.Artist;
            if (artist != null)
                MoveToArtist(artist);
        }

        private void ToggleButton_Pause(object sender, RoutedEventArgs e)
        {
            this.isPlaying = false;

            MediaPlayer.Pause();
        }

        /// <summary>
        /// Play toggle for the song views. Which branch runs depends on view1's visibility, set by
        /// ToggleButton_Checked_1 and ToggleButton_Unchecked_1.
        /// </summary>
        private void ToggleButton_Play(object sender, RoutedEventArgs e)
        {
            try
            {
                if (view1.Visibility == Visibility.Collapsed)
                {
                    // SongQue is filled from the selected album only while it is empty, so a
                    // second play does not add the songs twice.
                    if (App.ViewModel.SongQue.Count == 0)
                    {
                        foreach (Song song in App.ViewModel.SelectedAlbum.Songs)
                        {

                            App.ViewModel.SongQue.Add(song);

                        }
                    }
                    if (App.ViewModel.SelectedSong == null)
                        App.ViewModel.SelectedSong = App.ViewModel.Songs[0];
                    // A queue count differing from Songs.Count is taken to mean the queue is not
                    // the whole library. Example: a 12-song album queued against a 300-song
                    // library gives 12 != 300, so all songs restart from index 0.
                    if (MediaPlayer.Queue.Count != App.ViewModel.Songs.Count)
                        MediaPlayer.Play(App.ViewModel.Songs, 0);
                    this.isPlaying = true;
                    if (MediaPlayer.State == MediaState.Stopped)
                        MediaPlayer.Play(App.ViewModel.Songs, 0);


                }
                else
                {
                    if (App.ViewModel.SelectedSong == null)
                        App.ViewModel.SelectedSong = App.ViewModel.Songs[0];
                    // Same resume-or-requeue rule as the album toggle, with lb_allSongs' selected
                    // row as the start index into all songs.
                    if (App.ViewModel.SelectedSong == MediaPlayer.Queue.ActiveSong)
                        MediaPlayer.Resume();
                    else
                        MediaPlayer.Play(App.ViewModel.Songs, lb_allSongs.SelectedIndex);
                    this.isPlaying = true;
                }
            }
            catch (Exception ex)
            {
            }

        }



        /// <summary>
        /// Requeues the full list at the active song before stepping back, so previous moves
        /// within all songs rather than an album queue.
        /// </summary>
        private void Songs_Prev(object sender, MouseButtonEventArgs e)
        {
            try
            {
                int i = App.ViewModel.SongQue.IndexOf(MediaPlayer.Queue.ActiveSong);
                if (i == 0)
                    i = App.ViewModel.SongQue.Count - 1;
                else
                    i -= 1;
                // Example: if the active song is at index 5 of Songs, it plays at 5 in the full
                // queue, and MovePrevious then lands on index 4.
                if (MediaPlayer.Queue.Count != App.ViewModel.Songs.Count)
                    MediaPlayer.Play(App.ViewModel.Songs, App.ViewModel.Songs.ToList().IndexOf(MediaPlayer.Queue.ActiveSong));
                MediaPlayer.MovePrevious();
                App.ViewModel.SelectedSong = MediaPlayer.Queue.ActiveSong;
            }

            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Unlike Songs_Prev, this does not requeue the library first; it advances within whatever
        /// queue MediaPlayer holds.
        /// </summary>
        private void Songs_Next(object sender, MouseButtonEventArgs e)
        {
            try
            {
                int i = App.ViewModel.SongQue.IndexOf(MediaPlayer.Queue.ActiveSong);
                if (i == (App.ViewModel.SongQue.Count - 1))
                    i = 0;
                else
                    i++;
                MediaPlayer.MoveNext();
                App.ViewModel.SelectedSong = MediaPlayer.Queue.ActiveSong;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Flips MediaPlayer.IsRepeating and dims the tapped icon to 0.3 opacity when repeat is
        /// off, or restores 1 when it is on. The icon's look before the first tap comes from its
        /// markup.
        /// </summary>
        private void Image_MouseLeftButtonUp_Loop(object sender, MouseButtonEventArgs e)
        {
            if (MediaPlayer.IsRepeating)
            {
                (sender as UIElement).Opacity = 0.3;
                MediaPlayer.IsRepeating = false;
            }
            else
            {
                MediaPlayer.IsRepeating = true;
                (sender as UIElement).Opacity = 1;
            }
        }

        /// <summary>
        /// The same on/off pattern as the loop handler, applied to MediaPlayer.IsShuffled.
        /// </summary>
        private void Image_MouseLeftButtonUp_Shuffle(object sender, MouseButtonEventArgs e)
        {
            if (MediaPlayer.IsShuffled)
            {
                (sender as UIElement).Opacity = 0.3;
                MediaPlayer.IsShuffled = false;
            }
            else
            {
                MediaPlayer.IsShuffled = true;
                (sender as UIElement).Opacity = 1;
            }

        }

        private void lb_allSongs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// view1 and view2 are kept mutually exclusive; ToggleButton_Play reads view1's visibility
        /// to choose its branch.
        /// </summary>
        private void ToggleButton_Checked_1(object sender, RoutedEventArgs e)
        {
            view1.Visibility = System.Windows.Visibility.Visible;
            view2.Visibility = System.Windows.Visibility.Collapsed;

        }

        private void ToggleButton_Unchecked_1(object sender, RoutedEventArgs e)
        {
            view1.Visibility = System.Windows.Visibility.Collapsed;
            view2.Visibility = System.Windows.Visibility.Visible;

        }

        private void ApplicationBarIconButton_search_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/SearchSong.xaml", UriKind.Relative));
        }

        private void ApplicationBarMenuItem_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/Playlist.xaml", UriKind.Relative));
        }

        /// <summary>
        /// With no active song, the whole library starts from its first song and SelectedSong is
        /// left unchanged. Otherwise the library is requeued at the active song, as in Songs_Prev,
        /// before MoveNext.
        /// </summary>
        private void AllSongs_Next(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (MediaPlayer.Queue.ActiveSong == null)
                    MediaPlayer.Play(App.ViewModel.Songs);
                else
                {
                    if (MediaPlayer.Queue.Count != App.ViewModel.Songs.Count)
                        MediaPlayer.Play(App.ViewModel.Songs, App.ViewModel.Songs.ToList().IndexOf(MediaPlayer.Queue.ActiveSong));
                    MediaPlayer.MoveNext();
                    App.ViewModel.SelectedSong = MediaPlayer.Queue.ActiveSong;
                }
                int i = App.ViewModel.SongQue.IndexOf(MediaPlayer.Queue.ActiveSong);
                if (i == (App.ViewModel.SongQue.Count - 1))
                    i = 0;
                else
                    i++;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Mirror of AllSongs_Next that steps back after the same requeue check.
        /// </summary>
        private void AllSongs_Prev(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (MediaPlayer.Queue.ActiveSong == null)
                    MediaPlayer.Play(App.ViewModel.Songs);
                else
                {
                    if (MediaPlayer.Queue.Count != App.ViewModel.Songs.Count)
                        MediaPlayer.Play(App.ViewModel.Songs, App.ViewModel.Songs.ToList().IndexOf(MediaPlayer.Queue.ActiveSong));
                    MediaPlayer.MovePrevious();
                    App.ViewModel.SelectedSong = MediaPlayer.Queue.ActiveSong;
                }
                int i = App.ViewModel.SongQue.IndexOf(MediaPlayer.Queue.ActiveSong);
                if (i == 0)
                    i = App.ViewModel.SongQue.Count - 1;
                else
                    i -= 1;
            }
            catch (Exception ex)
            {
            }

        }
        bool mInState1 = false;
        public bool InState1 { get { return mInState1; } set { mInState1 = value; } }
        /// <summary>
        /// Starts the lyric search for the selected song with artist and title escaped into the
        /// query. With no selected song, the Name access throws, and no request is sent.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string uri = "http://api.chartlyrics.com/apiv1.asmx/SearchLyric?artist={0}&song={1}";
                Song song = App.ViewModel.SelectedSong;
                wc.OpenReadAsync(new Uri(String.Format(uri, Uri.EscapeDataString(song.Artist.Name), Uri.EscapeDataString(song.Name))));
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Runs on the shared client. Reading e.Result throws when the request failed, and the
        /// catch then ends the chain. Otherwise it starts a second request on a new WebClient,
        /// whose completion goes to wc_OpenReadCompleted1.
        /// </summary>
        private void wc_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            try
            {
                if (e.Result != null)
                {
                    // Read the data from the OpenReadCompletedEventArgs
                    XElement.Load(e.Result);
                    string uri = "http://api.chartlyrics.com/apiv1.asmx/GetLyric?lyricId={0}&lyricCheckSum={1}";
                    String lyricId = "611";
                    String lyricCheckSum = "9c44d67178146a5ea4c2bed4b58d5b4f";
                    WebClient wc = new WebClient();
                    wc.OpenReadCompleted += wc_OpenReadCompleted1;
                    wc.OpenReadAsync(new Uri(String.Format(uri, lyricId, lyricCheckSum)));
                }
                else
                {

                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// WebClient raises completion on the thread that started the request (the UI thread here),
        /// so the text block can be set directly.
        /// </summary>
        private void wc_OpenReadCompleted1(object sender, OpenReadCompletedEventArgs e)
        {

            try
            {
                if (e.Result != null)
                {
                    // Read the data from the OpenReadCompletedEventArgs
                    XElement root = XElement.Load(e.Result);
                    // Matches on LocalName, so the element is found whatever XML namespace the
                    // response uses. If none exists, lyric is null, the Value access throws, and
                    // the visual state is not changed.
                    XElement lyric = root.Descendants().FirstOrDefault(x => x.Name.LocalName == "Lyric");
                    this.textBlock_lyrics.Text = lyric.Value;


                    // Switches the page to its "state1" visual state, with transitions, only after
                    // the lyric text is in place.
                    VisualStateManager.GoToState(this, "state1", true);
                }
                else
                {
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Shared client for the search request; its completion handler is attached in the
        /// constructor.
        /// </summary>
        private WebClient wc = new WebClient();
    }

  
}
