/*
 * Returns each bound value unchanged and throws on conversion back, so bindings that use it must
 * be one-way.
 */
using System;
using System.Windows.Data;

namespace Windows
{
    public class timeInOutConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }
}
