/*
 * Binds a page to the shared view model and makes a tap on a playlist entry alternately start that
 * playlist's songs and pause playback. The page's Isplaying flag decides which of the two a tap
 * does.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework.Media;

namespace Panda
{
    public partial class EmptySongsPage : PhoneApplicationPage
    {
        // Constructor
        public EmptySongsPage()
        {
            InitializeComponent();
           
            
            // Set once here, so bindings see App.ViewModel from construction on.
            this.DataContext = App.ViewModel;
           
            
        }
        // NavigatE to
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            {
                try
                {

                }
                catch (Exception ex)
                {

                }
            }
        }



        public bool Isplaying { get; set; }

        private void lb_playlists_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }

        private void StackPanel_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Microsoft.Xna.Framework.Media.Playlist p;
            // While playing, a tap pauses no matter which playlist was tapped; the next tap calls
            // Play on the tapped playlist's songs rather than resuming.
            if (Isplaying)
            {
                Isplaying = false;

                MediaPlayer.Pause();
            }
            else
            {

                Isplaying = true;

                p = (sender as FrameworkElement).DataContext as Microsoft.Xna.Framework.Media.Playlist;
                MediaPlayer.Play(p.Songs);
            }
        }
    }
}
