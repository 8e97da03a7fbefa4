using System.Collections.Generic;
using TaltarexControlUtility_API.Utility.Enums;

namespace TaltarexControlUtility_API.Model.Interfaces
{
    /// <summary>
    /// One sample-mode string of a sensor, split into its source and its option values.
    /// </summary>
    internal interface IParsedSampleModeModel
    {
        string ModeString { get; }

        ConfigurationSource SourceValue { get; }

        /// <summary>
        /// Option name to value text, as the parser read them.
        /// </summary>
        IDictionary<string, string> Configurations { get; }

        /// <summary>
        /// Option name to the shared value object of that option; filled by the mode parsing service.
        /// </summary>
        IDictionary<string, IConfigurationValueModel> ConfigurationModels { get; }
    }
}
