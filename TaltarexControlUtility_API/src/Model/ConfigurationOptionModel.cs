using System.Collections.Generic;
using System.Linq;
using TaltarexControlUtility_API.Model.Interfaces;

namespace TaltarexControlUtility_API.Model
{
    /// <summary>
    /// One option of a source. An option with a single value offers no choice: it is hidden, can't
    /// be cleared, and the mode parsing service selects its value.
    /// </summary>
    internal class ConfigurationOptionModel : IConfigurationOptionModel
    {
        private readonly List<IConfigurationValueModel> _values = new List<IConfigurationValueModel>();

        public ConfigurationOptionModel(string option)
        {
            Option = option;
        }

        public string Option { get; }

        public bool CanClear => _values.Count > 1;

        public bool IsVisible => _values.Count > 1;

        public IConfigurationValueModel SelectedValue { get; set; }

        public ICollection<IConfigurationValueModel> Values => _values;

        public IConfigurationValueModel AddValue(string value)
        {
            IConfigurationValueModel valueModel = _values.FirstOrDefault(model => model.Value == value);
            if (valueModel == null)
            {
                valueModel = new ConfigurationValueModel(value);
                _values.Add(valueModel);
            }
            return valueModel;
        }
    }
}
