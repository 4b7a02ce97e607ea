/*
 * Turns a value whose text parses as true into the current privilege's user name; false, text that
 * does not parse, or a null value all yield an empty string, and converting back is not supported.
 */
using System;
using System.Windows.Data;

namespace Windows
{
    class convertFromBoolTiUsr : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if(  bool.Parse(value.ToString()))
                {
                    return global.Global.currentPrivilege.User;
                }
                return "";
            }
            catch (Exception)
            {
                return "";
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) { throw new System.NotSupportedException(); }
    }
}
