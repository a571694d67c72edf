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
        public bool Isplaying
        {
            get { return mIsPlaying; }
            set { mIsPlaying = value; }
        }


        private void lb_playlists_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        

        /// <summary>
        /// Each instance keeps one flag, so a tap after playing pauses whatever is playing,
        /// whichever playlist was tapped. A resumed tap restarts the tapped playlist from its first
        /// song.
        /// </summary>
        private void StackPanel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (Isplaying == true)
            {
                Isplaying = false;
                Microsoft.Xna.Framework.Media.Playlist play = (sender as FrameworkElement).DataContext as Microsoft.Xna.Framework.Media.Playlist;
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
