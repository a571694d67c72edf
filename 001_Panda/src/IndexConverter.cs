/*
 * Turns a bound Song into its 1-based position in a list chosen by the converter parameter: the
 * selected album, the view model's songs, the search results, or, by default, the songs of the
 * song's own artist. Any exception, such as one from a null list or a non-Song value in the
 * default branch, yields an empty string instead of a number.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Microsoft.Xna.Framework.Media;
using System.Globalization;

namespace Panda
{
    public class IndexConverter : IValueConverter
    {
        public object Convert(Object value, Type targetType,
        Object parameter, CultureInfo culture)
        {
            try
            {
                if (parameter != null && parameter.ToString() == "album")
                {
                    Song s = value as Song;
                    int index= App.ViewModel.SelectedAlbum.Songs.ToList().IndexOf(s);
                    // IndexOf gives -1 for a song that is not in the list, so that case shows 0; a
                    // song at index 2 shows 3.
                    return index + 1;
                }
                else if (parameter != null && parameter.ToString() == "songs")
                {
                    Song s = value as Song;
                    int index = App.ViewModel.Songs.ToList().IndexOf(s);
                    return index + 1;
                }
                else if (parameter != null && parameter.ToString() == "search")
                {
                    Song s = value as Song;
                    int index = App.ViewModel.SearchResult.ToList().IndexOf(s);
                    return index + 1;
                }


                else
                {
                    Song s = value as Song;
                    // With no matching parameter, numbering follows the artist's own song
                    // collection.
                    int index = s.Artist.Songs.ToList().IndexOf(s);
                    return index + 1;
                }

            }
            catch (Exception ex)
            {
                return "";
            }
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
