using System;
using System.Windows;
using System.Windows.Data;
using Microsoft.Xna.Framework.Media;
using System.Globalization;
namespace Panda
{
    /// <summary>
    /// This formats a TimeSpan as minutes and seconds, so 83 seconds shows as 01:23.
    /// </summary>
    public class TimeConverter : IValueConverter
    {
        public object Convert(Object value, Type targetType,
        Object parameter, CultureInfo culture)
        {
            // The checks use the Seconds component, not the total, so at an exact minute such as
            // 2:00 the text is blank.
            if (App.ViewModel.PlayPosition.Seconds == 0)
                return "";
            if (((TimeSpan)value).Seconds == 0)
                return "";
            return ((TimeSpan)value).ToString(@"mm\:ss");
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
