/*
 * Chooses a cell background brush from a list of string rows, with the converter parameter naming
 * the check, and only works one way. Every case not flagged below gives white.
 */
using System;
using System.Windows.Data;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;
using System.Windows.Media;


namespace Windows
{
    public class TCBackroundConvertor: IValueConverter
    {
       
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
            string par = parameter.ToString();

            List<List<string>> s = value as List<List<string>>;
            if (par == "Total")
            {
                // A row with exactly one of its first two cells empty, such as ["", "5"], turns
                // the whole list yellow. Both operators evaluate every side, so each row needs at
                // least two cells.
                if (s != null && (s.Any(x => x[0] == "" & x[1] != "") | s.Any(x => x[1] == "" & x[0] != "")))
                    return new SolidColorBrush(Colors.Yellow);
                else
                    return new SolidColorBrush(Colors.White);
            }
            else
            {
                if (s != null)
                {
                    if (s.Count() > int.Parse(par[1].ToString()))
                    {
                        // Parameter "I2" checks column 0 of row 2, and any other first letter
                        // means column 1. The cell turns violet red only when it is the one empty
                        // cell in its row.
                        if ((s[int.Parse(par[1].ToString())][par[0].ToString() == "I" ? 0 : 1] == "" & s[int.Parse(par[1].ToString())].Where(x => x == "").Count() == 1))
                            return new SolidColorBrush(Colors.MediumVioletRed);
                        else
                            return new SolidColorBrush(Colors.White);
                    }
                    else
                        return new SolidColorBrush(Colors.White);
                }
                else
                    return new SolidColorBrush(Colors.White);
            }




      
    }
	
    public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
}
