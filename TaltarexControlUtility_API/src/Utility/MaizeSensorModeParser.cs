/*
 * Turns a sensor mode string into a ParsedSampleModeModel of named settings plus a configuration
 * source. The string is split on '|' into configuration segments and each segment into
 * space-separated tokens. Numeric tokens are classified by the unit text after their digits, and
 * word tokens by exact keyword match. A running section name starts at the EMG output mode and is
 * switched by Acc or Gyro range units and by the RMS keyword. It prefixes the channel, rate, bits
 * and range keys and collects the set of configuration types, which is finally mapped to a
 * ConfigurationSource; any token that cannot be classified throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TaltarexControlUtility_API.Model;
using TaltarexControlUtility_API.Utility.Converters;
using TaltarexControlUtility_API.Utility.Enums;

namespace TaltarexControlUtility_API.Utility
{
    using Interfaces = TaltarexControlUtility_API.Model.Interfaces;

    internal class MaizeSensorModeParser : TaltarexSensorModeParser
    {
        /// <summary>
        /// Separator between configuration segments; a single trailing one is removed before
        /// splitting.
        /// </summary>
        private const char MODE_CONFIG_DELIMITER = '|';

        /// <summary>
        /// Entry point from the base parser; every string goes through ParseMaizeMode.
        /// </summary>
        public override Interfaces.IParsedSampleModeModel ParseMode(string mode)
        {
            return ParseMaizeMode(mode);
        }

        /// <summary>
        /// Sets the single "test" entry to "normal" when the string contains "normal" anywhere,
        /// otherwise to the fixed enabled label, and marks the result as an ImuTest configuration.
        /// </summary>
        private Interfaces.IParsedSampleModeModel ParseMaizeIMUTestMode(string mode)
        {
            IDictionary<string, string> parsedModes = new Dictionary<string, string>()
            {
                { "test", mode.Contains("normal") ? "normal" : "on int refset enabled" }
            };

            string[] configTypes = { ModeConfiguration.ImuTest.OUTPUT_MODE };

            return new ParsedSampleModeModel(mode, parsedModes, configTypes);
        }

        /// <summary>
        /// The whole string must equal one of the Test mode terms exactly; each term maps to one
        /// value under the Test MODE key, and anything else throws.
        /// </summary>
        private Interfaces.IParsedSampleModeModel ParseMaizeTestMode(string mode)
        {
            IDictionary<string, string> parsedModes = new Dictionary<string, string>();

            string[] configTypes = { ModeConfiguration.Test.OUTPUT_MODE };

            switch (mode)
            {
                case ModeConfiguration.Test.ModeTerms.Identify:
                    parsedModes.Add(ModeConfiguration.Test.MODE, ModeConfiguration.Test.IDENTIFY);
                    break;
                case ModeConfiguration.Test.ModeTerms.ExportFault:
                    parsedModes.Add(ModeConfiguration.Test.MODE, ModeConfiguration.Test.EXPORT_FAULT);
                    break;
                case ModeConfiguration.Test.ModeTerms.SetFault:
                    parsedModes.Add(ModeConfiguration.Test.MODE, ModeConfiguration.Test.SET_FAULT);
                    break;
                case ModeConfiguration.Test.ModeTerms.ClearFault:
                    parsedModes.Add(ModeConfiguration.Test.MODE, ModeConfiguration.Test.CLEAR_FAULT);
                    break;
                case ModeConfiguration.Test.ModeTerms.NoAdsFault:
                    parsedModes.Add(ModeConfiguration.Test.MODE, ModeConfiguration.Test.NO_ADS_FAULT);
                    break;
                case ModeConfiguration.Test.ModeTerms.LEDColor:
                    parsedModes.Add(ModeConfiguration.Test.MODE, ModeConfiguration.Test.LED_COLOR);
                    break;
                case ModeConfiguration.Test.ModeTerms.KeepAlive:
                    parsedModes.Add(ModeConfiguration.Test.MODE, ModeConfiguration.Test.KEEP_ALIVE);
                    break;
                default:
                    throw new Exception("UNKNOWN MODE: Failed to parse \"" + mode + "\"");
            }

            return new ParsedSampleModeModel(mode, parsedModes, configTypes);
        }

        /// <summary>
        /// Requires a non-empty string, because an empty one fails when its last character is
        /// indexed. The original string, trailing delimiter included, is what the result keeps.
        /// </summary>
        private Interfaces.IParsedSampleModeModel ParseMaizeMode(string mode)
        {
            Dictionary<string, string> parsedModes = new Dictionary<string, string>();
            // A set, so repeated section switches add each type only once; it starts with EMG
            // because parsing always begins in the EMG section.
            HashSet<string> configTypes = new HashSet<string> { ModeConfiguration.Emg.OUTPUT_MODE };

            // Prefix for keys such as Channels, Rate, Bits and Range; tokens are read left to
            // right, so a setting belongs to the latest section named before it.
            string current = ModeConfiguration.Emg.OUTPUT_MODE;
            string modeString = mode;

            if (mode[mode.Length - 1] == MODE_CONFIG_DELIMITER)
                mode = mode.Substring(0, mode.Length - 1);

            foreach (string config in mode.Split(MODE_CONFIG_DELIMITER))
            {
                // Adjacent delimiters yield empty segments, which are skipped.
                if (config == "")
                    continue;

                // Split on single spaces, so i indexes only this segment's tokens; the two-token
                // guards below depend on this.
                string[] tokens = config.Trim().Split(' ');
                for (int i = 0; i < tokens.Length; i++)
                {
                    string token = tokens[i];

                    // Numeric token: ReadDigits consumes the leading number and advances start
                    // past it, leaving the unit suffix. For example, digits N followed by
                    // UNIT_RATE store N under current + "Rate".
                    if (token.Length > 0 && IsDigit(token[0]))
                    {
                        int start = 0;
                        string digits = ReadDigits(token, ref start);
                        string unit = token.Substring(start);

                        // Dictionary.Add throws ArgumentException when a key is produced twice, so
                        // a string that repeats a setting within one section fails.
                        switch (unit)
                        {
                            case ModeConfiguration.Emg.UNIT_CHANNELS:
                                parsedModes.Add(current + "Channels", digits);
                                break;
                            // With no unit, the number is a bandwidth only if the digits contain
                            // '-', as in a range; otherwise it falls through to default.
                            case "":
                                if (digits.Contains('-'))
                                {
                                    parsedModes.Add(ModeConfiguration.Emg.BANDWIDTH, digits);
                                    break;
                                }

                                goto default;
                            case ModeConfiguration.Emg.UNIT_RATE:
                                parsedModes.Add(current + "Rate", digits);
                                break;
                            case ModeConfiguration.Emg.UNIT_BITS:
                                parsedModes.Add(current + "Bits", digits);
                                break;
                            // Acc and Gyro range units open a new section before storing, so the
                            // range key and every following setting carry that section's prefix.
                            case ModeConfiguration.Acc.UNIT_RANGE:
                                current = ModeConfiguration.Acc.OUTPUT_MODE;
                                configTypes.Add(current);
                                parsedModes.Add(current + "Range", digits);
                                break;
                            case ModeConfiguration.Gyro.UNIT_RANGE:
                                current = ModeConfiguration.Gyro.OUTPUT_MODE;
                                configTypes.Add(current);
                                parsedModes.Add(current + "Range", digits);
                                break;
                            // The window unit is accepted only inside an RMS section; elsewhere it
                            // reaches default and throws unless it starts with a comma.
                            case ModeConfiguration.Rms.UNIT_WINDOW:
                                if (current == ModeConfiguration.Rms.OUTPUT_MODE)
                                {
                                    parsedModes.Add(ModeConfiguration.Rms.RMS_WINDOW, digits);
                                    break;
                                }

                                goto default;
                            default:
                                // A unit beginning with ',' means the token is a comma-separated
                                // channel list, which is stored whole as the active channels.
                                if (unit.StartsWith(','))
                                {
                                    parsedModes.Add(ModeConfiguration.Emg.ACTIVE_CHANNELS, token);
                                    break;
                                }

                                throw new Exception("UNKNOWN TOKEN: Failed to parse \"" + token.Substring(start) + "\" in token \"" + token + "\"\rMODE: \"" + mode + "\"");
                        }
                    }
                    else
                    {
                        switch (token)
                        {

                            // RMS only switches the section; its own settings arrive in later
                            // tokens.
                            case "RMS":
                                current = ModeConfiguration.Rms.OUTPUT_MODE;
                                configTypes.Add(current);
                                break;
                            // Only a segment of exactly two tokens, NO followed by SINC, turns
                            // sinc off. The i++ skips that SINC so it is not read again as sinc
                            // on, which would also throw on the duplicate key.
                            case ModeConfiguration.Emg.NO when tokens.Length == 2 && tokens[1] == ModeConfiguration.Emg.SINC:
                                i++;
                                parsedModes.Add("sinc", ModeConfiguration.Emg.OFF);
                                break;
                            case ModeConfiguration.Emg.SINC:
                                parsedModes.Add("sinc", ModeConfiguration.Emg.ON);
                                break;
                            case ModeConfiguration.Emg.LEC:
                                parsedModes.Add(ModeConfiguration.Emg.EC, ModeConfiguration.Emg.LOCAL);
                                break;
                            case ModeConfiguration.Emg.DEC:
                                parsedModes.Add(ModeConfiguration.Emg.EC, ModeConfiguration.Emg.DISTAL);
                                break;
                            // Each of these bias keywords is stored verbatim under "rld".
                            case ModeConfiguration.Emg.RLD_MID:
                            case ModeConfiguration.Emg.RLD_VBIAS:
                            case ModeConfiguration.Emg.RLD:
                            case ModeConfiguration.Emg.VBIAS:
                                parsedModes.Add("rld", token);
                                break;
                            case ModeConfiguration.Emg.MON1:
                                parsedModes.Add(ModeConfiguration.Emg.RLD_MON, ModeConfiguration.Emg.ON);
                                break;
                            // A two-word layout segment stores the whole untrimmed segment as the
                            // active channels and skips its second word.
                            case ModeConfiguration.Emg.CENTER when (tokens.Length == 2 && tokens[1] == ModeConfiguration.Emg.COLUMNS):
                            case ModeConfiguration.Emg.TOP when (tokens.Length == 2 && tokens[1] == ModeConfiguration.Emg.ROWS):
                                i++;
                                parsedModes.Add(ModeConfiguration.Emg.ACTIVE_CHANNELS, config);
                                break;
                            default:
                                // Gain token: the first two characters are skipped without being
                                // checked, and the digits read from index 2 become the gain.
                                if (token.Length > 0 && token[0] == 'G')
                                {
                                    const string GAIN_PATTERN = "G=";
                                    int start = GAIN_PATTERN.Length;
                                    parsedModes.Add(ModeConfiguration.Emg.GAIN, ReadDigits(token, ref start));
                                    break;
                                }
                                else if (token.StartsWith(ModeConfiguration.Emg.DC))
                                {
                                    // DC bandwidth: digits after the third character are stored
                                    // with a "DC-" prefix, so both bandwidth forms land under the
                                    // same BANDWIDTH key.
                                    const string DC_BANDWIDTH_PATTERN = "DC-";
                                    int start = DC_BANDWIDTH_PATTERN.Length;
                                    parsedModes.Add(ModeConfiguration.Emg.BANDWIDTH, DC_BANDWIDTH_PATTERN + ReadDigits(token, ref start));
                                    break;
                                }

                                throw new Exception("UNKNOWN TOKEN: Failed to parse \"" + token + "\" in configuration \"" + config + "\"\rMODE: \"" + mode + "\"");
                        }
                    }
                }

            }

            // When only the EMG section is present, the type becomes channel-specific. For
            // example, 16 under EMG_CHANNELS gives OUTPUT_MODE + "_16_ch". That key must have been
            // parsed, or the indexer throws KeyNotFoundException.
            if (configTypes.Count == 1 && configTypes.Contains(ModeConfiguration.Emg.OUTPUT_MODE))
            {
                configTypes.Remove(ModeConfiguration.Emg.OUTPUT_MODE);
                configTypes.Add($"{ModeConfiguration.Emg.OUTPUT_MODE}_{parsedModes[ModeConfiguration.Emg.EMG_CHANNELS]}_ch");
            }

            ConfigurationSource source = ConfigurationSourceConverter.ToSourceValue(configTypes.ToArray());

            // MON1 sets RLD_MON to ON in the loop; for the 16-channel EMG source, AddDefaultPair
            // is given OFF as the default for that key.
            if (source == ConfigurationSource.EMG_16_CH)
            {
                AddDefaultPair(parsedModes, ModeConfiguration.Emg.RLD_MON, ModeConfiguration.Emg.OFF, true);
            }

            // Unlike the test-mode parsers, this one hands the model the resolved source rather
            // than the list of types.
            return new ParsedSampleModeModel(modeString, parsedModes, source);
        }
    }
}
