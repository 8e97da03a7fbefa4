using System;
using TaltarexControlUtility_API.Model.Interfaces;

namespace TaltarexControlUtility_API.Service.Interfaces
{
    /// <summary>
    /// Selections, blocked values and autocomplete for the options of one source.
    /// </summary>
    internal interface IConfigurationOptionService
    {
        event EventHandler SelectedValueChanged;

        bool DoAutocompleteConfigurations { get; set; }

        void ClearSelected();

        void SelectValue(IConfigurationValueModel value);
    }
}
