using System.Collections.Generic;

namespace Plot_and_Store.Utility
{
    /// <summary>
    /// Sensor types whose sample modes are kept out of the application.
    /// </summary>
    internal static class HiddenSensorModes
    {
        private static readonly HashSet<int> _hiddenSensorTypes = new HashSet<int>();

        public static void HideModes(int sensorType)
        {
            _hiddenSensorTypes.Add(sensorType);
        }
    }
}
