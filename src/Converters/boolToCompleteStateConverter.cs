/*
 * A one-way binding converter that turns a completion flag into the localized Completed or
 * Uncompleted text. Converting back throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Metroclass.Converters
{
    public class boolToCompleteStateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast needs a non-null bool. Any other value throws instead of falling
            // through to Uncompleted.
            if ((bool)value) {
                return Res.Lang.Completed;
            }
            return Res.Lang.Uncompleted;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
