using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;

namespace Beldebex.ControlLibrary.Session
{
   public class TimesToStringConverter : DependencyObject, IValueConverter
    {

        /// <summary>
        /// 0 or less (no limit) is shown as "Infinite", other ints as their number. Other values pass
        /// through unchanged.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int)
            {
                return (int)value <= 0 ? "Infinite" : value.ToString();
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
