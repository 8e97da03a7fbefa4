/*
 * Maps numeric sensor type codes to display names and back through one fixed table.
 */
using System;
using System.Collections.Generic;

namespace TaltarexControlUtility_API.Utility.Converters
{
    internal class SensorTypeStringConverter
    {
        private static readonly Dictionary<int, string> _sensorTypes = new Dictionary<int, string>()
        {
            { 14, "Avanti" },
            { 16, "Quattro" },
            { 17, "Galileo" },
            { 18, "Single Snap" },
            { 19, "Spring Contact" },
            { 20, "FSR" },
            { 21, "EKG" },
            { 22, "Load Cell Adapter" },
            { 23, "Goniometer" },
            { 24, "Mini" },
            { 25, "Analog Input Adapter" },
            { 26, "Trigger" },
            { 27, "Double Mini Head" },
            { 28, "Double Snap Lead" },
            { 29, "Maize" },
            { 30, "Engineering" }
        };

        /// <summary>
        /// Throws KeyNotFoundException for a code missing from the table, such as 15.
        /// </summary>
        public static string GetTypeString(int sensorType)
        {
            return _sensorTypes[sensorType];
        }

        /// <summary>
        /// Searches the table for an exact, case-sensitive name match and throws when none is
        /// found, so callers must pass a name as it appears in the table.
        /// </summary>
        public static int GetTypeInt(string sensorType)
        {
            foreach (var (key, value) in _sensorTypes)
            {
                if (value == sensorType)
                {
                    return key;
                }
            }
            throw new Exception("Type " + sensorType + " not found.");
        }
    }
}
