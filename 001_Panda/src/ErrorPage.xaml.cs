/*
 * Shows the playlists bound to the shared App.ViewModel and lets a tap on a playlist entry start
 * or pause playback through the static XNA MediaPlayer. The page keeps its own play flag, which
 * only flips with taps and is never read back from MediaPlayer.State, so it can differ from real
 * playback if playback changes elsewhere.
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
    public partial class ErrorPage : PhoneApplicationPage
    {
        public ErrorPage()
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
        /// <summary>
        /// Page-local play flag; it starts false, so the first tap after the page is built plays
        /// rather than pauses.
        /// </summary>
        bool mIsPlaying = false;
        public bool Isplaying
        {
            get { return mIsPlaying; }
            set { mIsPlaying = value; }
        }


        private void lb_playlists_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }


        /// <summary>
        /// Taps take turns: one plays every song of the tapped entry's Playlist from its first
        /// song, and the next pauses whatever MediaPlayer is playing, whichever entry that second
        /// tap hit.
        /// </summary>
        private void StackPanel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (Isplaying == true)
            {
                Isplaying = false;
                Microsoft.Xna.Framework.Media.MediaPlayer.Pause();
            }
            else
            {
                Isplaying = true;
                Microsoft.Xna.Framework.Media.Playlist play = (sender as FrameworkElement).DataContext as Microsoft.Xna.Framework.Media.Playlist;
                Microsoft.Xna.Framework.Media.MediaPlayer.Play(play.Songs);
            }
        }
    }
}
