/*
 * Maps a bool to a WPF Visibility for bindings, with the converter parameter choosing the hidden
 * state and the direction; converting back is not supported.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;


namespace Agilent.Jalnezo.SQLServerInstallWrapper
{
    public class BooleanToVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var paramString = parameter as string;
            // The value is unboxed straight to bool, so a null or non-bool binding source throws
            // here.
            var rawValue = (bool)value;

            if (paramString != null)
            {
                if (paramString == "Hidden")
                {
                    return rawValue ? Visibility.Visible : Visibility.Hidden;
                }

                // Flags are split on '|' and may come in any order: with true, "Inverse|Hidden"
                // gives Hidden and "Inverse" alone gives Collapsed.
                var paramStrings = paramString.Split('|');
                if (paramStrings.Contains("Inverse"))
                {
                    if (paramStrings.Contains("Hidden"))
                    {
                        return rawValue ? Visibility.Hidden : Visibility.Visible;
                    }
                    else
                    {
                        return rawValue ? Visibility.Collapsed : Visibility.Visible;
                    }
                }
            }
				
            // Reached with no parameter, or with flags that lack Inverse such as "Hidden|X", which
            // therefore collapse when false.
            return rawValue ? Visibility.Visible : Visibility.Collapsed;
        }

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
