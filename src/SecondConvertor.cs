using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Globalization;

namespace Windows
{
	[ValueConversion(typeof(float), typeof(float))]
	public class SecondConvertor : IValueConverter 
	{


		public object Convert
			(object value, Type targetType,
		   object parameter, CultureInfo culture)
		{
			try
			{
				// Seconds become minutes, then are multiplied by NumSecon: 90 seconds with
				// NumSecon 2 gives 90 / 60 * 2 = 3. Unparsable input gives no value, so the
				// binding shows its fallback.
				return float.Parse(value.ToString()) / 60F * global.Global.campnyDitalesGlobal.NumSecon;
			}
			catch (Exception ex)
			{
				return DependencyProperty.UnsetValue;
			}



		}
		public object ConvertBack
	   (object value, Type targetType,
		object parameter, CultureInfo culture)
		{
			try
			{
				// An empty string is passed back unchanged so a cleared box does not trigger a
				// parse failure; otherwise 3 with NumSecon 2 gives 3 / 2 * 60 = 90.
				if (value.ToString() != "")
					return float.Parse(value.ToString()) / global.Global.campnyDitalesGlobal.NumSecon * 60F;
				else
					return value;


			}
			catch (Exception ex)
			{
				return DependencyProperty.UnsetValue;
			}
		}
	}
}
