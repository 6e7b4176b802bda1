/*
 * A one-way binding converter that shows a DateTime as its short time string. Converting back
 * throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Metroclass.Converters
{
    public class TimeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Formats with the current thread's culture, not the culture argument. A null or
            // non-DateTime value throws on the cast.
            return ((DateTime)value).ToShortTimeString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
