/*
 * Maps a bool to a background brush for one-way bindings: false gets the theme's semitransparent
 * brush, and true gets no brush at all.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows;

namespace Metroclass.Converters
{
    public class boolToEmptySolidBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxes value directly, so a null or non-bool input throws instead of falling back.
            if (!(bool)value)
                return (SolidColorBrush)Application.Current.Resources["PhoneSemitransparentBrush"];
            else
                return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way use is supported; a two-way binding would throw here.
            throw new NotImplementedException();
        }
    }
}
