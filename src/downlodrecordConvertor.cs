/*
 * Maps any value other than exactly an empty string, including null or a non-string, to the
 * download image found in the Items folder beside the assembly; an empty string gives an empty
 * string. Both directions behave the same.
 */
using System;
using System.Reflection;

namespace Windows
{
    public class downlodrecordConvertor : System.Windows.Data.IValueConverter
    {

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            string path = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if ((value as string) != "")
                return new System.Windows.Controls.Image()
                {
                    Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(path + "\\Items\\downlod.png"))
                }.Source;
            else return "";
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string path = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if ((value as string) != "")
                return new System.Windows.Controls.Image()
                {
                    Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(path + "\\Items\\downlod.png"))
                }.Source;
            else return "";
        }
    }
}
