/*
 * Collects the string constants used to read sample-mode strings: per output, its naming token,
 * the unit suffixes of its numeric tokens, the option names and the fixed value tokens; test modes
 * carry their full descriptive strings.
 */
namespace TaltarexControlUtility_API.Utility.Enums
{
    /// <summary>
    /// Tokens of the pipe-separated sample-mode strings and the option names and values they are
    /// parsed into, for example "16ch|1000Hz|17bit|LEC|RLDMID|DC-500|NO SINC|G=1|".
    /// </summary>
    internal static class ModeConfiguration
    {
        /// <summary>
        /// EMG output; its unit tokens also serve the output that is current while parsing.
        /// </summary>
        internal static class Emg
        {
            public const string OUTPUT_MODE = "emg";

            /// <summary>
            /// In the example string these suffixes end the first three tokens: 16ch, 1000Hz and
            /// 17bit.
            /// </summary>
            public const string UNIT_CHANNELS = "ch";
            public const string UNIT_RATE = "Hz";
            public const string UNIT_BITS = "bit";

            /// <summary>
            /// Option names in camelCase, distinct from the uppercase tokens found in the mode
            /// strings.
            /// </summary>
            public const string EMG_CHANNELS = "emgChannels";
            public const string ACTIVE_CHANNELS = "activeChannels";
            public const string BANDWIDTH = "bandwidth";
            public const string GAIN = "gain";
            public const string EC = "ec";
            public const string RLD_MON = "rldMon";

            /// <summary>
            /// In the example they form the single token NO SINC, with a space between them.
            /// </summary>
            public const string NO = "NO";
            public const string SINC = "SINC";
            public const string LEC = "LEC";
            public const string DEC = "DEC";
            /// <summary>
            /// RLDMID is a whole token of the example string; RLDVBIAS is RLD followed by VBIAS,
            /// and both parts are listed on their own below.
            /// </summary>
            public const string RLD_MID = "RLDMID";
            public const string RLD_VBIAS = "RLDVBIAS";
            public const string RLD = "RLD";
            public const string VBIAS = "VBIAS";
            public const string MON1 = "MON1";
            /// <summary>
            /// DC begins the example token DC-500.
            /// </summary>
            public const string DC = "DC";
            public const string CENTER = "CENTER";
            public const string COLUMNS = "COLUMNS";
            public const string TOP = "TOP";
            public const string ROWS = "ROWS";

            /// <summary>
            /// Lowercase words; local and off appear in the NoAdsFault description as local EC and
            /// RLD off.
            /// </summary>
            public const string LOCAL = "local";
            public const string DISTAL = "distal";
            public const string ON = "on";
            public const string OFF = "off";
        }

        internal static class Acc
        {
            public const string OUTPUT_MODE = "acc";
            public const string UNIT_RANGE = "g";
        }

        internal static class Gyro
        {
            public const string OUTPUT_MODE = "gyro";
            public const string UNIT_RANGE = "dps";
        }

        internal static class Rms
        {
            public const string OUTPUT_MODE = "rms";
            public const string UNIT_WINDOW = "ms";
            public const string RMS_WINDOW = "rmsWindow";
        }

        internal static class ImuTest
        {
            /// <summary>
            /// Unlike the other output tokens it holds an underscore and a hyphen;
            /// ConfigurationSource has a matching IMU_SELF_TEST.
            /// </summary>
            public const string OUTPUT_MODE = "imu_self-test";
        }

        /// <summary>
        /// Test modes, which carry no sensor data; each is known only by its whole mode string.
        /// </summary>
        internal static class Test
        {
            public const string OUTPUT_MODE = "test";
            public const string MODE = "mode";

            /// <summary>
            /// Short lowercase names of the test modes; each pairs with the full string of the same
            /// name in ModeTerms.
            /// </summary>
            public const string IDENTIFY = "identify";
            public const string EXPORT_FAULT = "export fault log";
            public const string SET_FAULT = "set fault log erase flag";
            public const string CLEAR_FAULT = "clear fault log erase flag";
            public const string NO_ADS_FAULT = "no ADS fault";
            public const string LED_COLOR = "LED color test";
            public const string KEEP_ALIVE = "keep-alive";

            internal static class ModeTerms
            {
                public const string Identify = "Identify mode - blink LED white, no data";
                public const string ExportFault = "Export fault log";
                public const string SetFault = "Set fault log erase flag, no data";
                public const string ClearFault = "Clear fault log erase flag, no data";
                /// <summary>
                /// Repeats the settings of the example mode string (16 channels, 1000Hz, 17 bits,
                /// gain 1, DC-500Hz) in comma-separated prose, so it can only be matched whole and
                /// not token by token.
                /// </summary>
                public const string NoAdsFault = "Analog data - no ADS fault (16ch, 1000Hz, 17bits, local EC, RLD off, G=1, DC-500Hz, normal input)";
                public const string LEDColor = "LED color test, no data";
                public const string KeepAlive = "Keep-alive mode, no data";
            }
        }
    }
}
