/*
 * Turns an XNA Artist or Album bound in XAML into a BitmapImage of its album art, or into null
 * when there is no art to show. For an artist, the first album in its collection stands in for the
 * whole artist.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Microsoft.Xna.Framework.Media;
using System.Windows.Media.Imaging;
using System.IO;
using System.Globalization;

namespace Panda
{
    public class AlbumArtConverter : IValueConverter
    {
        public object Convert(Object value, Type targetType,
        Object parameter, CultureInfo culture)
        {
            Album a = null;
            Stream albumArtStream = null;

            if (value is Microsoft.Xna.Framework.Media.Artist)
            {
                AlbumCollection albums = (value as Microsoft.Xna.Framework.Media.Artist).Albums;
                // An artist whose album collection is null or empty leaves the album null, so no
                // stream is read and the converter returns null.
                if (albums != null && albums.Count > 0)
                    a = albums[0];
            }
            else
                a = value as Album;

            BitmapImage img = new BitmapImage();
            if(a == null)
            {

            }else
            albumArtStream=  a.GetAlbumArt();

            if (albumArtStream != null)
            {
                // SetSource is called before Close so the stream is still open when the image
                // takes it.
                img.SetSource(albumArtStream);
                albumArtStream.Close();
                return img;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            // Binding back is a pass-through that hands the value back unchanged.
            return value;
        }
    }
}
