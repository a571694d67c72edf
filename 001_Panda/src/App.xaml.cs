using System;
using System.Windows;
using Microsoft.Phone.Controls;

namespace Panda
{
    public partial class App : Application
    {
        private static MainViewModel mViewModel = null;

        /// <summary>
        /// The view model that the pages bind to; each App reads the music library anew.
        /// </summary>
        public static MainViewModel ViewModel
        {
            get { return mViewModel; }
        }

        /// <summary>
        /// The frame that the pages are shown and navigated in.
        /// </summary>
        public PhoneApplicationFrame RootFrame { get; private set; }

        public App()
        {
            mViewModel = new MainViewModel();
            InitializeComponent();
            RootFrame = new PhoneApplicationFrame();
            RootVisual = RootFrame;
        }
    }
}
