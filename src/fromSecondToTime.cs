/*
 * Parses the value's text as a whole number and returns what global.Actions.Convert gives for it;
 * text that does not parse, or a null value, yields false, and converting back is not supported.
 */
using System;
using System.Text;
using System.Windows.Data;

namespace Windows
{
    [System.Windows.Data.ValueConversion(typeof(bool), typeof(string))]
    public class fromSecondToTime : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                return global.Actions.Convert(int.Parse(value.ToString()));
            }
            catch (Exception)
            {
                return false;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) { throw new System.NotSupportedException(); }
    }
}
