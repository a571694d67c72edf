/*
 * Lists the playlists from App.ViewModel and lets a tap on an entry play, pause or resume it
 * through the static XNA MediaPlayer. Besides its play flag, the page remembers the last playlist
 * it started, so a tap can tell a pause or resume of that list from a switch to another one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Xna.Framework.Media;

namespace Panda
{
    public partial class Playlist : PhoneApplicationPage
    {
        public Playlist()
        {
            InitializeComponent();

            DataContext = App.ViewModel; 
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            try
            {
            }
            catch (Exception ex)
            {
            }
        }
        bool mIsPlaying = false;
        /// <summary>
        /// Playlist started by the most recent play tap; it stays null until the first one.
        /// </summary>
        Microsoft.Xna.Framework.Media.Playlist mPlaylist;
        public bool Isplaying
        {
            get { return mIsPlaying; }
            set { mIsPlaying = value; }
        }


        private void lb_playlists_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        

        /// <summary>
        /// A tap on the playlist that is playing pauses it, and the next tap on it resumes it. A tap
        /// on another playlist, or once playback has ended, plays the tapped one from its first song.
        /// </summary>
        private void StackPanel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // All three conditions must hold to pause. A stale flag, a stopped player, or a tap on
            // a different entry falls through to the play branch.
            if (Isplaying == true && MediaPlayer.State == MediaState.Playing && (sender as FrameworkElement).DataContext == mPlaylist)
            {
                Isplaying = false;
                Microsoft.Xna.Framework.Media.MediaPlayer.Pause();
            }
            else
            {
                Isplaying = true;
                Microsoft.Xna.Framework.Media.Playlist play = (sender as FrameworkElement).DataContext as Microsoft.Xna.Framework.Media.Playlist;
                if (play == mPlaylist && MediaPlayer.State == MediaState.Paused)
                    MediaPlayer.Resume();
                else
                    Microsoft.Xna.Framework.Media.MediaPlayer.Play(play.Songs);
                // This is recorded after playback starts, so the next tap compares against the
                // list now playing.
                mPlaylist = play;
            }
        }

       

     
    }
}
