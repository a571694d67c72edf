/*
 * Formats a TimeSpan as minutes and seconds for display, and returns an empty string while either
 * the view model's play position or the value itself is zero.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Microsoft.Xna.Framework.Media;
using System.Globalization;
namespace Panda
{
    public class TimeConverter : IValueConverter
    {
        public object Convert(Object value, Type targetType,
        Object parameter, CultureInfo culture)
        {
            // The checks use the total, so an exact minute such as 2:00 still shows.
            if (App.ViewModel.PlayPosition.TotalSeconds == 0)
                return "";
            if (((TimeSpan)value).TotalSeconds == 0)
                return "";
            // For 2 minutes 5 seconds this gives 02:05; hours are not shown, so 1:02:05 also
            // displays as 02:05.
            return ((TimeSpan)value).ToString(@"mm\:ss");
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
