using System;
using System.Globalization;
using System.Windows.Data;
using TaltarexControlUtility_API.Utility.Enums;

namespace TaltarexControlUtility_API.View.Converters
{
    /// <summary>
    /// Convert a boolean value to a string depending on the value.
    /// Used for displaying Cancel or Add Sensors on the Add Sensors button.
    /// </summary>
    internal class IsPairingBoolToString : IValueConverter
    {
        /// <summary>
        /// The value must be an ApplicationState, or the cast throws. Only PAIRING shows "Cancel";
        /// every other state shows "Add New Sensor".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var isPairing = ((ApplicationState)value) == ApplicationState.PAIRING;
            string retVal = "Add New Sensor";
            if (isPairing)
            {
                retVal = "Cancel";
            }

            return retVal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
