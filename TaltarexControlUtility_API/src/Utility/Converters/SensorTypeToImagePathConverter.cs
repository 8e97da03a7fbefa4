/*
 * Maps sensor type codes to icon image resource paths inside the assembly, with a single fallback
 * for codes it does not list.
 */
using System.Collections.Generic;

namespace TaltarexControlUtility_API.Utility.Converters
{
    internal class SensorTypeToImagePathConverter
    {
        /// <summary>
        /// Covers only some type codes; for example, 18, 26 and 28 to 30 have no entry.
        /// </summary>
        private static readonly Dictionary<int, string> _imagePaths = new Dictionary<int, string>()
        {
            { 14, "/TaltarexControlUtility-API;component/Images/SensorIcons48/icon_taltarex_avanti.png" },
            { 16, "/TaltarexControlUtility-API;component/Images/SensorIcons48/icon_taltarex_quattro.png" },
            { 17, "/TaltarexControlUtility-API;component/Images/SensorIcons48/icon_taltarex_galileo.png" },
            { 19, "/TaltarexControlUtility-API;component/Images/SensorIcons48/icon_taltarex_spring.png" },
            { 20, "/TaltarexControlUtility-API;component/Images/SensorIcons48/icon_taltarex_fsr.png" },
            { 21, "/TaltarexControlUtility-API;component/Images/SensorIcons48/icon_taltarex_ekg.png" },
            { 22, "/TaltarexControlUtility-API;component/Images/SensorIcons48/icon_taltarex_force.png" },
            { 23, "/TaltarexControlUtility-API;component/Images/SensorIcons48/icon_taltarex_goni.png" },
            { 24, "/TaltarexControlUtility-API;component/Images/SensorIcons48/icon_taltarex_mini.png" },
            { 25, "/TaltarexControlUtility-API;component/Images/SensorIcons48/icon_taltarex_analog.png" },
            { 27, "/TaltarexControlUtility-API;component/Images/SensorIcons48/icon_taltarex_duo.png" }
        };

        /// <summary>
        /// Never throws for an unknown code: any code without an entry, such as 29, gets the path
        /// stored for 14.
        /// </summary>
        public static string GetImagePath(int sensorType)
        {
            if (_imagePaths.ContainsKey(sensorType))
            {
                return _imagePaths[sensorType];
            }
            return _imagePaths[14];
        }
    }
}
