using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;

namespace Beldebex.ControlLibrary.Session
{
   public class TimesToStringConverter : DependencyObject, IValueConverter
    {

        /// <summary>
        /// Any int, whatever its value, is shown as "Infinite". Other values pass through
        /// unchanged.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int)
            {
                return "Infinite";
            }
            return value;
        }

        /// <summary>
        /// Null or non-numeric text, including "Infinite", converts back to 0.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return 0;
            }
            if (int.TryParse(value.ToString(), out int times))
            {
                return times;
            }
            return 0;
        }
    }
}
