using System;
using System.Globalization;
using System.Windows.Data;
using TaltarexControlUtility_API.Utility;

namespace TaltarexControlUtility_API.View.Converters
{
    /// <summary>
    /// Class for converting bandwidth values into a sensor's stack width for visual display.
    /// Used for sizing each rectangle in the Bandwidth stack representation.
    /// </summary>
    internal class BandwidthToElementSizeConverter : IValueConverter
    {
        /// <summary>
        /// The result is pixels: bandwidth slots times the pixel width of one slot across a 598 px
        /// bar. For example, with 2 slots, a bandwidth of 1 gives 299, or 298 when a parameter is
        /// given.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int bandwidth = System.Convert.ToInt32(value);
            // Any non-null converter parameter subtracts a 1 px margin, whatever its value.
            bool hasMargin = parameter != null;
            double margin = hasMargin ? 1 : 0;
            double barWidth = 598;

            // View needs to immediately convert bandwidths to a pixel width value with margin.
            return bandwidth * (barWidth / Singleton.NumberOfSlots) - margin;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new NotImplementedException();
        }
    }
}
