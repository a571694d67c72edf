/*
 * Binds the search page to the shared view model and, on each change of the text, replaces
 * SearchResult with a new list of the matching songs.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace Panda
{
    public partial class SearchSong : PhoneApplicationPage
    {
        public SearchSong()
        {
            InitializeComponent();

            DataContext = App.ViewModel;
        }

        /// <summary>
        /// Lists the songs whose name holds the typed text, ignoring case.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                string text = (sender as TextBox).Text;
                // Empty text matches every song, as IndexOf of an empty string gives 0; a throw
                // here leaves the previous SearchResult in place.
                App.ViewModel.SearchResult = App.ViewModel.Songs.Where(s => s.Name.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            }
            catch (Exception ex)
            {
            }
        }
    }
}
