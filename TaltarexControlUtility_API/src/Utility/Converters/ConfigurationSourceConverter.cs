/*
 * Translates between ConfigurationSource values and the ordered lists of data stream names that
 * identify them, and builds readable labels for each source. ToSourceValue walks the enum in
 * declaration order and returns the first source whose name list matches exactly. ToString derives
 * the label from the enum member's own name.
 */
using System;
using System.Collections.Generic;
using TaltarexControlUtility_API.Utility.Enums;

namespace TaltarexControlUtility_API.Utility.Converters
{
    internal static class ConfigurationSourceConverter
    {
        /// <summary>
        /// Order within each array matters, since matching compares the arrays position by
        /// position.
        /// </summary>
        private static readonly Dictionary<ConfigurationSource, string[]> _sources = new Dictionary<ConfigurationSource, string[]>()
        {
            {  ConfigurationSource.EMG, new string[] { "emg" } },
            {  ConfigurationSource.EMG_4_CH, new string[] { "emg_4_ch" } },
            {  ConfigurationSource.EMG_8_CH, new string[] { "emg_8_ch" } },
            {  ConfigurationSource.EMG_9_CH, new string[] { "emg_9_ch" } },
            {  ConfigurationSource.EMG_16_CH, new string[] { "emg_16_ch" } },
            {  ConfigurationSource.EMG_RMS, new string[] { "emg", "rms" } },
            {  ConfigurationSource.EMG_RMS_IMU, new string[] { "emg", "rms", "acc", "gyro" } },
            {  ConfigurationSource.EMG_ACC, new string[] { "emg", "acc" } },
            {  ConfigurationSource.EMG_GYRO, new string[] { "emg", "gyro" } },
            {  ConfigurationSource.EMG_IMU, new string[] { "emg", "acc", "gyro" } },
            {  ConfigurationSource.EMG_OR, new string[] { "emg", "orientation" } },
            {  ConfigurationSource.IMU, new string[] { "acc", "gyro" } },
            {  ConfigurationSource.SIG, new string[] { "sig" } },
            {  ConfigurationSource.SIG_IMU, new string[] { "sig", "acc", "gyro" } },
            {  ConfigurationSource.SIG_OR, new string[] { "sig", "orientation" } },
            {  ConfigurationSource.PUSH, new string[] { "push" } },
            {  ConfigurationSource.EKG_ACC, new string[] { "ekg", "acc" } },
            {  ConfigurationSource.GONI, new string[] { "goni" } },
            {  ConfigurationSource.IMU_SELF_TEST, new string[] { "imu_self-test" } },
            {  ConfigurationSource.TEST, new string[] { "test" } },
            {  ConfigurationSource.ENG, new string[] { "eng" } }
        };

        /// <summary>
        /// Requires the same length and the same string at each position; for example {"emg","acc"}
        /// matches EMG_ACC but {"acc","emg"} does not.
        /// </summary>
        private static bool AreEqual(string[] expected, string[] actual)
        {
            bool areEqual = true;
            if (actual.Length == expected.Length)
            {
                for (int i = 0; i < expected.Length; i++)
                {
                    if (actual[i] != expected[i])
                    {
                        areEqual = false;
                        break;
                    }
                }
            }
            else
            {
                areEqual = false;
            }
            return areEqual;
        }

        /// <summary>
        /// UNKNOWN is returned as soon as the walk reaches it, without a lookup. Other members are
        /// looked up in _sources, whose indexer throws for a member with no entry. UNKNOWN is also
        /// returned when nothing matches.
        /// </summary>
        public static ConfigurationSource ToSourceValue(string[] sources)
        {
            foreach (ConfigurationSource source in Enum.GetValues(typeof(ConfigurationSource)))
            {
                if (source == ConfigurationSource.UNKNOWN || AreEqual(_sources[source], sources))
                {
                    return source;
                }
            }
            return ConfigurationSource.UNKNOWN;
        }

        /// <summary>
        /// Names with a digit join their parts with spaces, other names with " &amp; ", and
        /// single-word names get " Only"; then abbreviations are spelled out. For example, EMG_8_CH
        /// gives "EMG 8 CH", EMG_ACC gives "EMG &amp; Accelerometer" and GONI gives "Goniometer
        /// Only".
        /// </summary>
        public static string ToString(ConfigurationSource source)
        {
            // The general rules would give "IMU & SELF & TEST", so this label is returned
            // directly.
            if (source == ConfigurationSource.IMU_SELF_TEST)
            {
                return "IMU Self-Test";
            }

            string sourceString = source.ToString();
            bool containsNum = ContainsNum(sourceString);

            if (sourceString.Contains('_'))
            {
                sourceString = sourceString.Replace("_", containsNum ? " " : " & ");
            }
            else
            {
                sourceString += " Only";
            }
            // Plain substring swaps on the upper-case name, applied in this order.
            sourceString = sourceString.Replace("GYRO", "Gyroscope");
            sourceString = sourceString.Replace("ACC", "Accelerometer");
            sourceString = sourceString.Replace("OR", "Orientation");
            sourceString = sourceString.Replace("SIG", "Signal");
            sourceString = sourceString.Replace("GONI", "Goniometer");

            return sourceString;
        }

        /// <summary>
        /// Checks ASCII digits only.
        /// </summary>
        private static bool ContainsNum(string aString)
        {
            foreach (char c in aString)
            {
                if (c >= '0' && c <= '9')
                {
                    return true;
                }
            }
            return false;
        }
    }
}
