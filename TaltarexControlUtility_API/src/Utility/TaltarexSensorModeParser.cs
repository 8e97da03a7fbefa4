/*
 * Turns a sensor sample-mode description into a ParsedSampleModeModel holding a key/value table of
 * settings and the signal types found. ParseMode answers two exact EMG-plus-IMU descriptions from
 * fixed tables and sends every other string to ParseTaltarexMode. That scanner removes spaces and
 * walks the text one character at a time. It tracks parenthesis depth and a current subject set by
 * three-letter words such as "emg" or "acc", and files each number it reads under a key chosen by
 * the unit letters after it and by the subject. After the walk, an emg or sig type gets a default
 * channel count of "1" when none was read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TaltarexControlUtility_API.Model;
using TaltarexControlUtility_API.Model.Interfaces;

namespace TaltarexControlUtility_API.Utility
{
    internal class TaltarexSensorModeParser
    {
        public TaltarexSensorModeParser()
        { }

        /// <summary>
        /// Virtual so a subclass can replace the parsing. The two special cases are matched by
        /// exact string equality, so any difference in spacing or wording falls through to the
        /// general scanner.
        /// </summary>
        public virtual IParsedSampleModeModel ParseMode(string mode)
        {
            if (mode == "EMG plus accelerometer (+/- 16g), +/-11mv, 20-450Hz")
            {
                // *Special Case* Note:  EMG + IMU Sensors use the same sample mode regardless of Accelerometer/Gyro Range settings, but packet changes
                Dictionary<string, string> configurations = new Dictionary<string, string> { // Values taken from EMG_ModeDetails.txt
                    { "signalType", "raw" }, // signal type
                    { "emgRate", "1926" }, // emg rate
                    { "accRange", "16" }, // acc range
                    { "accRate", "148" }, // acc rate
                    { "emgRange", "11" }, // emg range
                    { "bandwidth", "20-450" }, // bandwidth
                    { "emgChannels", "1" } // Number of EMG Channels
                };
                string[] modes = new string[] { "emg", "acc" };
                return new ParsedSampleModeModel(mode, configurations, modes);
            }

            if (mode == "EMG plus gyro (+/- 2000 dps), +/-11mv, 20-450Hz")
            {
                // *Special Case* Note:  EMG + IMU Sensors use the same sample mode regardless of Accelerometer/Gyro Range settings, but packet changes
                Dictionary<string, string> configurations = new Dictionary<string, string> { // Values taken from EMG_ModeDetails.txt
                    { "signalType", "raw" }, // signal type
                    { "emgRate", "1926" }, // emg rate
                    { "gyroRange", "2000" }, // gyro range
                    { "gyroRate", "148" }, // gyro rate
                    { "emgRange", "11" }, // emg range
                    { "bandwidth", "20-450" }, // bandwidth
                    { "emgChannels", "1" } // Number of EMG Channels
                };
                string[] modes = new string[] { "emg", "gyro" };
                return new ParsedSampleModeModel(mode, configurations, modes);
            }

            return ParseTaltarexMode(mode);
        }

        /// <summary>
        /// Example: "EMG 1926Hz" becomes "EMG1926Hz". At index 2 the word "emg" sets the subject
        /// and adds the type, and the number is read as "1926" ending at 'H'. "Hz" under subject
        /// emg then stores emgRate=1926, and emgChannels=1 is added afterwards by default.
        /// Dictionary.Add throws on a repeated key, so a string that yields the same key twice
        /// fails.
        /// </summary>
        private IParsedSampleModeModel ParseTaltarexMode(string mode)
        {
            Dictionary<string, string> configurations = new Dictionary<string, string>();
            var types = new HashSet<string>();

            // paren is the current parenthesis depth. lastConfigurtion is the subject that later
            // numbers are filed under, with null meaning none, which a top-level comma restores.
            int paren = 0;
            string lastConfigurtion = null;
            string input = mode.Replace(" ", "");
            // Starting at 2 when the text begins with a letter lets the three-letter window at the
            // end of the loop read input[i - 2] without going below zero.
            for (int i = IsDigit(input[0]) ? 0 : 2; i < input.Length; i++) // Determines if input starts with rate or mode
            {
                char current = input[i];

                if (current == '(')
                {
                    paren++;
                    continue;
                }
                else if (current == ')')
                {
                    paren--;
                    continue;
                }

                // Commas inside parentheses leave the subject in place.
                if (paren == 0 && current == ',') //Deals with ACC, GYRO, OR Config Inconsistency
                {
                    lastConfigurtion = null;
                    continue;
                }

                // ReadDigits also takes '-' and '.', so a range such as "20-450" or a decimal is
                // read as one value.
                if (IsDigit(current))
                {
                    if (paren == 1 && input[i - 1] == 'x') // gain
                    {
                        configurations.Add("gain", ReadDigits(input, ref i));
                        // Steps back so the loop's i++ reads the character after the gain, such as
                        // its closing parenthesis.
                        i--;
                    }
                    else
                    {
                        // After ReadDigits, i points at the first character past the number, which
                        // is where its unit starts.
                        string value = ReadDigits(input, ref i);

                        // After a "gain" or "odr" word the number is stored under that word, and
                        // the unit checks below still run.
                        if (lastConfigurtion == "gain" || lastConfigurtion == "odr") //Deal with subtype configuration
                        {
                            configurations.Add(lastConfigurtion, value);
                        }

                        if (i >= input.Length) // Error in sample mode string
                        {
                            break;
                        }

                        current = input[i];
                        // A unit at the very end of the text has no next character.
                        char nextChar = i + 1 < input.Length ? input[i + 1] : ' ';

                        // A parenthesis right after a number is counted here because the continue
                        // below steps the loop past it.
                        if (current == '(')
                        {
                            paren++;
                        }
                        else if (current == ')')
                        {
                            paren--;
                        }

                        // For Hz the subject decides the key, so subject acc gives accRate. With
                        // no subject the value is a bandwidth such as "20-450". Under subjects not
                        // listed, such as "ekg" or "gain", nothing is stored.
                        if (current == 'H' && nextChar == 'z')
                        {
                            if (lastConfigurtion == "emg" || lastConfigurtion == "acc" || lastConfigurtion == "gyro" || 
                                lastConfigurtion == "sig" || lastConfigurtion == "or" || lastConfigurtion == "push")
                            {
                                configurations.Add(lastConfigurtion + "Rate", value);
                            }
                            else if (lastConfigurtion == null)
                            {
                                configurations.Add("bandwidth", value);
                            }
                            else if (lastConfigurtion == "maxSR")
                            {
                                configurations.Add("maxSR", value);
                            }
                        }
                        else if (current == 'g')
                        {
                            configurations.Add("accRange", value);
                            lastConfigurtion = "acc";
                            types.Add(lastConfigurtion);
                        }
                        else if (current == 'd' && nextChar == 'p')
                        {
                            configurations.Add("gyroRange", value);
                            lastConfigurtion = "gyro";
                            types.Add(lastConfigurtion);
                        }
                        else if (current == 'm' && nextChar.ToString().ToLower() == "v")
                        {
                            configurations.Add("emgRange", value);
                        }
                        else if (current == 'b' && nextChar == 'i')
                        {
                            if (lastConfigurtion == "acc" || lastConfigurtion == "gyro" || lastConfigurtion == "emg")
                            {
                                configurations.Add(lastConfigurtion + "Bits", value);
                            }
                            else if (lastConfigurtion == "or")
                            {
                                continue;
                            }
                            else if (lastConfigurtion == null)
                            {
                                configurations.Add("bits", value);
                            }
                        }
                        else if (current == 'm' && nextChar == 's')
                        { //rms window
                            if (configurations.Contains(new KeyValuePair<string, string>("signalType", "rms")))
                            {
                                configurations.Add("rmsWindow", value);
                            }
                        }
                        else if ((current == 'H' || current == 'L') && nextChar == 'F') //LF/HF Channels
                        {
                            string filter = current.ToString().ToLower() + nextChar.ToString().ToLower();
                            configurations.Add(filter + "Channels", value);
                        }
                        else if ((i - 2 > 0 && input[i - 2] == 'x') || current == 'x') //Channels - Deal with subtype configuration
                        {
                            configurations.Add(lastConfigurtion + "Channels", value);
                        }
                    }
                    // A top-level comma right after the value still ends the subject.
                    if (paren == 0 && input[i] == ',')
                    {
                        lastConfigurtion = null;
                    }
                    continue;
                }

                // The word is the three characters ending at i, lower-cased, so "EMG" matches at
                // its last letter; windows that straddle two words match no case.
                string nextWord = string.Format("{0}{1}{2}", input[i - 2], input[i - 1], input[i]).ToLower();
                switch (nextWord)
                {
                    case "emg":
                    case "acc":
                    case "sig":
                    case "ekg": //subtype convenient lastConfigurtion
                        lastConfigurtion = nextWord;
                        types.Add(lastConfigurtion);
                        break;
                    case "gyr": //subtype convenient lastConfigurtion
                        lastConfigurtion = "gyro";
                        types.Add(lastConfigurtion);
                        break;
                    // Orientation is written with two letters, so it is matched together with the
                    // comma before it. The subject becomes "or" but the type recorded is
                    // "orientation".
                    case ",or": //subtype convenient lastConfigurtion
                        lastConfigurtion = "or";
                        types.Add("orientation");
                        break;
                    case "pus": //subtype convenient lastConfigurtion
                        lastConfigurtion = "push";
                        types.Add("push");
                        break;
                    case "gai": // gain
                        lastConfigurtion = "gain";
                        break;
                    case "max": //subtype convenient lastConfigurtion
                        lastConfigurtion = "maxSR";
                        break;
                    // Only records the goni type and leaves the subject unchanged.
                    case "gon": // for gon
                        types.Add("goni");
                        break;
                    case "odr": //subtype convenient lastConfigurtion
                    case "ski":
                        lastConfigurtion = nextWord;
                        break;
                    // These set signalType directly without changing the subject.
                    case "raw": // signal type
                    case "rms":
                        configurations.Add("signalType", nextWord);
                        break;
                    // Bandwidth here is the word low or high rather than a number.
                    case "low": // Low Pass Filter
                        configurations.Add("bandwidth", "low");
                        break;
                    case "hig": // High Pass Filter
                        configurations.Add("bandwidth", "high");
                        break;
                }
            }

            var typesArray = types.ToArray();

            // Only the first emg or sig type met in the set gets the default. The non-exact match
            // treats any key containing, for example, "emgChannels" as already present.
            foreach (var type in typesArray)
            {
                if (type == "emg" || type == "sig")
                {
                    AddDefaultPair(configurations, type + "Channels", "1", false);
                    break;
                }
            }

            return new ParsedSampleModeModel(mode, configurations, typesArray);

        }

        /// <summary>
        /// Adds key with defaultValue unless it is already present. With exactMatch false, presence
        /// means any existing key that contains key as a substring.
        /// </summary>
        protected void AddDefaultPair(Dictionary<string, string> configurations, string key, string defaultValue, bool exactMatch = true)
        {
            bool containsKey = false;
            foreach (KeyValuePair<string, string> configuration in configurations)
            {
                if (exactMatch ? configuration.Key.Equals(key) : configuration.Key.Contains(key))
                {
                    containsKey = true;
                    break;
                }
            }
            if (!containsKey)
            {
                configurations.Add(key, defaultValue);
            }
        }

        /// <summary>
        /// Only ASCII '0' to '9' count, unlike char.IsDigit, which also accepts other Unicode
        /// digits.
        /// </summary>
        protected bool IsDigit(char character)
        {
            return character >= '0' && character <= '9';
        }

        /// <summary>
        /// Takes the character at index unconditionally, then extends over digits, '-' and '.',
        /// leaving index on the first character after the number. For "20-450Hz" starting at '2' it
        /// returns "20-450" with index at 'H'.
        /// </summary>
        protected string ReadDigits(string input, ref int index)
        {
            int indexOld = index++;
            while (index < input.Length && (IsDigit(input[index]) || input[index] == '-' || input[index] == '.'))
            {
                index++;
            }
            return input.Substring(indexOld, index - indexOld);
        }
    }
}
