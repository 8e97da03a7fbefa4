using System.Collections.Generic;
using TaltarexControlUtility_API.Model.Interfaces;

namespace TaltarexControlUtility_API.Model
{
    /// <summary>
    /// One value of an option; a value is blocked while a selected value lists it.
    /// </summary>
    internal class ConfigurationValueModel : IConfigurationValueModel
    {
        private readonly HashSet<IConfigurationValueModel> _blockedValues = new HashSet<IConfigurationValueModel>();

        public ConfigurationValueModel(string value)
        {
            Value = value;
        }

        public string Value { get; }

        public bool IsBlocked { get; set; }

        public IEnumerable<IConfigurationValueModel> BlockedValues => _blockedValues;

        public void AddBlockedValue(IConfigurationValueModel value)
        {
            _blockedValues.Add(value);
        }
    }
}
