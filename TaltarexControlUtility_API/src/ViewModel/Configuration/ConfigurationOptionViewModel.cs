using System;
using System.Collections.Generic;
using System.Linq;
using DelsysWPFToolkit.BaseClasses;
using TaltarexControlUtility_API.Model.Interfaces;
using TaltarexControlUtility_API.Service.Interfaces;

namespace TaltarexControlUtility_API.ViewModel.Configuration
{
    /// <summary>
    /// One option in the configuration view; selections go through the source's option service,
    /// which decides what is blocked.
    /// </summary>
    internal class ConfigurationOptionViewModel : PropertyChangedBase
    {
        private readonly IConfigurationOptionModel _model;
        private readonly IConfigurationOptionService _optionService;

        public ConfigurationOptionViewModel(IConfigurationOptionModel model, List<ConfigurationValueViewModel> values, IConfigurationOptionService optionService)
        {
            _model = model;
            Values = values;
            _optionService = optionService;
            // Any selection may block or autocomplete this option too.
            _optionService.SelectedValueChanged += (sender, e) => RaisePropertyChanged(nameof(SelectedValue));
        }

        public string Option => _model.Option;

        public List<ConfigurationValueViewModel> Values { get; }

        /// <summary>
        /// Setting null (a cleared list selection) is ignored.
        /// </summary>
        public ConfigurationValueViewModel SelectedValue
        {
            get => Values.FirstOrDefault(value => value.Model == _model.SelectedValue);
            set
            {
                if (value != null)
                {
                    _optionService.SelectValue(value.Model);
                }
            }
        }

        /// <summary>
        /// Selecting the selected value again clears it where the option allows that.
        /// </summary>
        public void ClearSelectedValue()
        {
            if (_model.SelectedValue != null)
            {
                _optionService.SelectValue(_model.SelectedValue);
            }
        }
    }
}
