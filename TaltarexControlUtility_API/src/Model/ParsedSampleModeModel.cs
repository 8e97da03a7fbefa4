/*
 * Holds one sample-mode string split into its signal source and option texts; both constructors
 * end in the second, which stores what it is given and starts an empty per-option value map.
 */
using System.Collections.Generic;
using TaltarexControlUtility_API.Model.Interfaces;
using TaltarexControlUtility_API.Utility.Converters;
using TaltarexControlUtility_API.Utility.Enums;

namespace TaltarexControlUtility_API.Model
{
    /// <summary>
    /// One parsed sample-mode string.
    /// </summary>
    internal class ParsedSampleModeModel : IParsedSampleModeModel
    {
        /// <summary>
        /// The source is looked up from the signal types in the order the parser found them.
        /// </summary>
        public ParsedSampleModeModel(string modeString, IDictionary<string, string> configurations, string[] types)
            : this(modeString, configurations, ConfigurationSourceConverter.ToSourceValue(types))
        { }

        /// <summary>
        /// The configurations dictionary is kept as passed, not copied, so later changes by its
        /// owner show through Configurations.
        /// </summary>
        public ParsedSampleModeModel(string modeString, IDictionary<string, string> configurations, ConfigurationSource sourceValue)
        {
            ModeString = modeString;
            Configurations = configurations;
            SourceValue = sourceValue;
            // Starts empty, so a lookup here finds nothing until value objects are added for this
            // mode.
            ConfigurationModels = new Dictionary<string, IConfigurationValueModel>();
        }

        public string ModeString { get; }

        public ConfigurationSource SourceValue { get; }

        public IDictionary<string, string> Configurations { get; }

        public IDictionary<string, IConfigurationValueModel> ConfigurationModels { get; }
    }
}
