/*
 * Turns a sensor's list of sample-mode strings into a configuration model. Each accepted mode is
 * parsed into a configuration source and a set of option/value pairs, and both the modes and the
 * options are grouped by source. All parsing happens in the constructor, so a mode that fails to
 * parse, or whose source is unknown and not tolerated, makes construction throw. Within each
 * source, options are kept in a fixed display order, and each registered mode keeps references to
 * the value models it uses. Reading ConfigurationModel then marks, for every value, the values of
 * the other options that never occur with it in any mode, applies default selections, and wraps
 * the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TaltarexControlUtility_API.Bridge;
using TaltarexControlUtility_API.Model;
using TaltarexControlUtility_API.Model.Interfaces;
using TaltarexControlUtility_API.Utility;
using TaltarexControlUtility_API.Utility.Enums;

namespace TaltarexControlUtility_API.Service
{
    /// <summary>
    /// Subclasses can pass a different parser through the protected constructor and override
    /// IsOptionAutoSelected to change which options receive a default value.
    /// </summary>
    internal class ModeParsingService
    {
        /// <summary>
        /// Option lists per source, each kept in OptionToOrder order; a sorted dictionary is used
        /// so that sources are enumerated in key order.
        /// </summary>
        private IDictionary<ConfigurationSource, ICollection<IConfigurationOptionModel>> _configurationData;
        /// <summary>
        /// Every accepted parsed mode, grouped by source; this is the data used to decide which
        /// value combinations actually occur together.
        /// </summary>
        private IDictionary<ConfigurationSource, ICollection<IParsedSampleModeModel>> _parsedModes;
        private readonly ITCUSensorBridge _sensorData;
        private readonly TaltarexSensorModeParser _parser;

        public ModeParsingService(ITCUSensorBridge sensorData) : this(sensorData, new TaltarexSensorModeParser()) { }

        /// <summary>
        /// Both dictionaries must exist before ParseModes runs, because parsing fills them; any
        /// exception from parsing propagates out of the constructor.
        /// </summary>
        protected ModeParsingService(ITCUSensorBridge sensorData, TaltarexSensorModeParser parser)
        {
            _sensorData = sensorData;
            _parser = parser;

            _parsedModes = new Dictionary<ConfigurationSource, ICollection<IParsedSampleModeModel>>();
            _configurationData =
                new SortedDictionary<ConfigurationSource, ICollection<IConfigurationOptionModel>>();

            ParseModes(_sensorData.SampleModes);
        }

        /// <summary>
        /// Generates a configuration model for this sensor. This will have a list of all available options and value
        /// for each option, organized by their source (ex: Signal Configuration, Signal Processing, etc).
        /// </summary>
        public IConfigurationModel ConfigurationModel
        {
            // Each read mutates the shared option and value models in place and repeats the work.
            // Blocked values are computed for every value first, and defaults are applied
            // afterwards.
            get
            {
                foreach(KeyValuePair<ConfigurationSource, ICollection<IConfigurationOptionModel>> source in _configurationData)
                {
                    foreach(IConfigurationOptionModel option in source.Value)
                    {
                        foreach(IConfigurationValueModel value in option.Values)
                        {
                            SetBlockedValues(value, source.Key, option);
                        }
                    }
                }

                foreach(KeyValuePair<ConfigurationSource, ICollection<IConfigurationOptionModel>> source in _configurationData)
                {
                    foreach(IConfigurationOptionModel option in source.Value)
                    {
                        if(IsOptionAutoSelected(option))
                        {
                            // Values is never empty at this point, because AddOption always adds a
                            // value right after it creates an option. emgRange takes its first
                            // value; every other auto-selected option takes its last.
                            if(option.Option.Equals("emgRange"))
                            { option.SelectedValue = option.Values.First(); }
                            else
                            { option.SelectedValue = option.Values.Last(); }
                        }
                    }
                }

                return new ConfigurationModel(_sensorData, _configurationData, _parsedModes);
            }
        }

        /// <summary>
        /// Default rule: an option gets a default if it cannot be cleared, if its name contains
        /// "bandwidth", or if it is exactly "gain"; MaizeModeParsingService keeps only the first
        /// condition.
        /// </summary>
        protected virtual bool IsOptionAutoSelected(IConfigurationOptionModel option) => !option.CanClear || option.Option.Contains("bandwidth") || option.Option.Equals("gain");

        /// <summary>
        /// Finds or creates the named option in the source's list and adds the value to it. Returns
        /// the option name paired with the value model, so the parsed mode can record which value
        /// it uses.
        /// </summary>
        private KeyValuePair<string, IConfigurationValueModel> AddOption(ref ICollection<IConfigurationOptionModel> options, string option, string value)
        {
            IConfigurationOptionModel theOption = options.FirstOrDefault(opt => opt.Option == option);
            if(theOption == null)
            {
                theOption = new ConfigurationOptionModel(option);
                // A known option is inserted before the first existing option that has a higher
                // order index, and an unknown one (-1) is appended. Example: for the list
                // [emgChannels(2), gain(6)] and a new emgRange(4), the loop breaks at i=1, which
                // gives [emgChannels, emgRange, gain]. Existing unknown options return -1, so they
                // never stop the loop.
                int optionOrderIndex = OptionToOrder(theOption);
                if(optionOrderIndex != -1)
                {
                    List<IConfigurationOptionModel> optList = options.ToList();
                    int optCount = optList.Count();
                    if(optCount == 0)
                    {
                        optList.Add(theOption);
                    }
                    else
                    {
                        int i = 0;
                        for(i = 0; i < optCount; i++)
                        {
                            if(optionOrderIndex < OptionToOrder(optList[i])) { break; }
                        }
                        optList.Insert(i, theOption);
                    }
                    // The insertion is done on a copy, so the new list is handed back through ref
                    // and the caller must store it.
                    options = optList;
                }
                else
                {
                    // Unordered options are appended directly to the collection the caller passed
                    // in.
                    options.Add(theOption);
                }
            }

            IConfigurationValueModel val = theOption.AddValue(value);

            return new KeyValuePair<string, IConfigurationValueModel>(theOption.Option, val);
        }

        /// <summary>
        /// Groups modes by their source and creates the list when the source is first seen.
        /// </summary>
        private void AddParsedMode(IParsedSampleModeModel mode)
        {
            if(!_parsedModes.ContainsKey(mode.SourceValue))
            {
                var matchingMode = new List<IParsedSampleModeModel> { mode };
                _parsedModes.Add(mode.SourceValue, matchingMode);
            }
            else
            {
                _parsedModes[mode.SourceValue].Add(mode);
            }
        }

        /// <summary>
        /// Collects the values of the named option from every mode of this source that also sets
        /// blockingOption to blockingValue. A value missing from the result never appears together
        /// with that blocking value. The blocking pair is matched by option name and value string.
        /// </summary>
        private ICollection<IConfigurationValueModel> GetAvailableValuesForOption(ConfigurationSource sourceValue, string option, string blockingOption, string blockingValue)
        {
            HashSet<IConfigurationValueModel> availableValues = new HashSet<IConfigurationValueModel>();

            // A source present in _configurationData is always present here too, because
            // ParseModes registers the mode before it creates the source's option list.
            foreach(IParsedSampleModeModel mode in _parsedModes[sourceValue])
            {
                bool hasBlockingValue = false;
                var possibleValues = new List<IConfigurationValueModel>();
                foreach(var configuration in mode.ConfigurationModels)
                {
                    if(configuration.Key == blockingOption && configuration.Value.Value == blockingValue)
                    {
                        hasBlockingValue = true;
                    }
                    else if(configuration.Key == option)
                    {
                        possibleValues.Add(configuration.Value);
                    }
                }

                // Only modes that contain the blocking pair contribute values; all other modes are
                // ignored.
                if(hasBlockingValue)
                {
                    foreach(IConfigurationValueModel value in possibleValues)
                    {
                        availableValues.Add(value);
                    }
                }
            }

            return availableValues;
        }

        /// <summary>
        /// Returns the source's option list and creates an empty one the first time the source is
        /// requested.
        /// </summary>
        private ICollection<IConfigurationOptionModel> GetOptionsFromConfigurationData(ConfigurationSource source)
        {
            if(!_configurationData.ContainsKey(source))
            {
                _configurationData.Add(source, new List<IConfigurationOptionModel>());
            }

            return _configurationData[source];
        }

        /// <summary>
        /// Parses <paramref name="modes"/> into: an available configuration model and a dictionary for lookup of configuration values.
        /// </summary>
        /// <param name="modes"></param>
        private void ParseModes(ICollection<string> modes)
        {
            foreach(string mode in modes)
            {
                // Mode strings in this list are skipped completely, without being parsed.
                var ignored = new List<string> {
                    "SIG raw x4 (1926 Hz-148Hz), Low Bandwidth",
                    "undefined",
                    "16ch|1000Hz|17bit|LEC|RLDMID|DC-500|NO SINC|G=1|Inputs Shorted|",
                    "16ch|1000Hz|17bit|LEC|RLDMID|DC-500|NO SINC|G=2|Inputs Shorted|",
                    "16ch|1000Hz|17bit|LEC|RLDMID|DC-500|NO SINC|G=3|Inputs Shorted|",
                    "16ch|1000Hz|17bit|LEC|RLDMID|DC-500|NO SINC|G=4|Inputs Shorted|",
                    "16ch|1000Hz|17bit|LEC|RLDMID|DC-500|NO SINC|G=6|Inputs Shorted|",
                    "16ch|1000Hz|17bit|LEC|RLDMID|DC-500|NO SINC|G=8|Inputs Shorted|",
                    "16ch|1000Hz|17bit|LEC|RLDMID|DC-500|NO SINC|G=12|Inputs Shorted|",
                    "16ch|1000Hz|17bit|LEC|RLDMID|20-450|SINC|G=1|Inputs Shorted|",
                    "16ch|1000Hz|17bit|LEC|RLDMID|20-450|SINC|G=2|Inputs Shorted|",
                    "16ch|1000Hz|17bit|LEC|RLDMID|20-450|SINC|G=3|Inputs Shorted|",
                    "16ch|1000Hz|17bit|LEC|RLDMID|20-450|SINC|G=4|Inputs Shorted|",
                    "16ch|1000Hz|17bit|LEC|RLDMID|20-450|SINC|G=6|Inputs Shorted|",
                    "16ch|1000Hz|17bit|LEC|RLDMID|20-450|SINC|G=8|Inputs Shorted|",
                    "16ch|1000Hz|17bit|LEC|RLDMID|20-450|SINC|G=12|Inputs Shorted|",
                    "4ch|2000Hz|24bit|LEC|RLDMID|20-950|SINC|G=1|1,2,3,4|",
                    "4ch|2000Hz|24bit|LEC|RLDMID|20-950|SINC|G=1|5,6,7,8|",
                    "4ch|2000Hz|24bit|LEC|RLDMID|20-950|SINC|G=1|9,10,11,12|",
                    "4ch|2000Hz|24bit|LEC|RLDMID|20-950|SINC|G=1|13,14,15,16|",
                    "4ch|2000Hz|24bit|LEC|RLDMID|20-950|SINC|G=6|1,2,3,4|",
                    "4ch|2000Hz|24bit|LEC|RLDMID|20-950|SINC|G=6|5,6,7,8|",
                    "4ch|2000Hz|24bit|LEC|RLDMID|20-950|SINC|G=6|9,10,11,12|",
                    "4ch|2000Hz|24bit|LEC|RLDMID|20-950|SINC|G=6|13,14,15,16|",
                    "4ch|2000Hz|24bit|LEC|RLDMID|20-950|SINC|G=12|1,2,3,4|",
                    "4ch|2000Hz|24bit|LEC|RLDMID|20-950|SINC|G=12|5,6,7,8|",
                    "4ch|2000Hz|24bit|LEC|RLDMID|20-950|SINC|G=12|9,10,11,12|",
                    "4ch|2000Hz|24bit|LEC|RLDMID|20-950|SINC|G=12|13,14,15,16|",
                    "4ch|2000Hz|24bit|LEC|RLDMID|DC-950|SINC|G=1|1,2,3,4|",
                    "4ch|2000Hz|24bit|LEC|RLDMID|DC-950|SINC|G=1|5,6,7,8|",
                    "4ch|2000Hz|24bit|LEC|RLDMID|DC-950|SINC|G=1|9,10,11,12|",
                    "4ch|2000Hz|24bit|LEC|RLDMID|DC-950|SINC|G=1|13,14,15,16|",
                    "4ch|2000Hz|24bit|LEC|RLDMID|DC-950|SINC|G=6|1,2,3,4|",
                    "4ch|2000Hz|24bit|LEC|RLDMID|DC-950|SINC|G=6|5,6,7,8|",
                    "4ch|2000Hz|24bit|LEC|RLDMID|DC-950|SINC|G=6|9,10,11,12|",
                    "4ch|2000Hz|24bit|LEC|RLDMID|DC-950|SINC|G=6|13,14,15,16|",
                    "4ch|2000Hz|24bit|LEC|RLDMID|DC-950|SINC|G=12|1,2,3,4|",
                    "4ch|2000Hz|24bit|LEC|RLDMID|DC-950|SINC|G=12|5,6,7,8|",
                    "4ch|2000Hz|24bit|LEC|RLDMID|DC-950|SINC|G=12|9,10,11,12|",
                    "4ch|2000Hz|24bit|LEC|RLDMID|DC-950|SINC|G=12|13,14,15,16|",
                    "4ch|1000Hz|17bit|LEC|RLDMID|DC-450|SINC|G=1|2mV@2Hz|",
                    "4ch|1000Hz|17bit|LEC|RLDMID|DC-450|NO SINC|G=1|rails|",
                    "IMU self-test (normal) (settings specified by IMU datasheet)",
                    "IMU self-test (on int refset enabled) (settings specified by IMU datasheet)",
                    "Identify mode - blink LED white, no data",
                    "Export fault log",
                    "Set fault log erase flag, no data",
                    "Clear fault log erase flag, no data",
                    "Analog data - no ADS fault (16ch, 1000Hz, 17bits, local EC, RLD off, G=1, DC-500Hz, normal input)",
                    "LED color test, no data",
                    "Keep-alive mode, no data"
                };
                if (!ignored.Contains(mode))
                {
                    IParsedSampleModeModel parsedMode;
                    // A parser failure is rethrown with the mode string and sensor type added, and
                    // the original exception is kept as the inner exception.
                    try
                    {
                        parsedMode = _parser.ParseMode(mode);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception($"Failed to parse mode {mode} for type {_sensorData.SensorType}.", ex);
                    }

                    // A mode whose parsed source is UNKNOWN is tolerated only if its ModeString is
                    // in this list. It is then skipped without being registered; any other UNKNOWN
                    // mode throws.
                    var parseWarnings = new List<string>
                    {
                        "1 HF Chan, 3 LF Chans",
                        "1 HF Chan - Gain x506",
                        "1 HF Chan - Gain x1015",
                        "1 HF Chan - Gain x2025",
                        "1 HF Chan, 3 LF Chans",
                        "1 HF Chan",
                        "1 HF Chan, 3 LF Chans",
                        "1 HF Chan, 3 LF Chans (x1813)",
                        "1 HF Chan, 3 LF Chans (x2221)",
                        "1 HF Chan, 3 LF Chans (x1413)",
                        "1 HF Chan, 3 LF Chans (x1015)",
                        "1 HF Chan, 3 LF Chans (x2025)",
                        "1 HF Chan, 3 LF Chans (x506)",
                    };
                    if(parsedMode.SourceValue == ConfigurationSource.UNKNOWN)
                    {
                        if (!parseWarnings.Contains(parsedMode.ModeString))
                        {
                            throw new Exception($"Source value not found: {parsedMode.ModeString}");
                        }
                        continue;
                    }

                    // The mode is registered first. Its option/value pairs are then merged into
                    // the source's options, and the value models it uses are recorded on it, which
                    // GetAvailableValuesForOption later reads.
                    AddParsedMode(parsedMode);

                    ICollection<IConfigurationOptionModel> sourceConfiguration = GetOptionsFromConfigurationData(parsedMode.SourceValue);
                    foreach(KeyValuePair<string, string> configuration in parsedMode.Configurations)
                    {
                        var configurationModel = AddOption(ref sourceConfiguration, configuration.Key, configuration.Value);
                        parsedMode.ConfigurationModels.Add(configurationModel);
                    }
                    // The list is written back because AddOption may have replaced it with a
                    // reordered copy.
                    _configurationData[parsedMode.SourceValue] = sourceConfiguration;
                }
            }
        }

        /// <summary>
        /// For one value of one option, blocks every value of each other option in the same source
        /// that never occurs alongside it in a parsed mode. Example: with the modes {rate=1000,
        /// gain=1} and {rate=2000, gain=6}, only gain=1 is available for rate=1000, so gain=6 is
        /// added as blocked.
        /// </summary>
        private void SetBlockedValues(IConfigurationValueModel value, ConfigurationSource source, IConfigurationOptionModel option)
        {
            foreach(IConfigurationOptionModel otherOption in _configurationData[source])
            {
                // An option is compared by reference so that it is never checked against itself.
                if(otherOption != option)
                {
                    ICollection<IConfigurationValueModel> otherOptionValues = GetAvailableValuesForOption(source, otherOption.Option, option.Option, value.Value);
                    foreach(IConfigurationValueModel otherValue in otherOption.Values)
                    {
                        if(!otherOptionValues.Contains(otherValue))
                        {
                            value.AddBlockedValue(otherValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the index of the first entry that matches the option name in a fixed display
        /// order, so "gain" maps to 6, or -1 when the name is not listed. AddOption uses this index
        /// to place new options.
        /// </summary>
        private int OptionToOrder(IConfigurationOptionModel optionModel)
        {
            var ordering = new List<string> { "signalType", "rmsWindow", "emgChannels", "sigChannels", "emgRange", "emgRate", "gain", "sigRate", "pushRate", "accRange", "accRate", "gyroRange", "gyroRate", "orRate", "gain", "rld", "rldMode", "correction", "ec", "accBits", "gyroBits", "orBits", "bandwidth" };
            string option = optionModel.Option;
            for (int i = 0; i < ordering.Count; i++)
            {
                if(option == ordering[i])
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
