using TaltarexControlUtility_API.Model.Interfaces;

namespace TaltarexControlUtility_API.ViewModel.Configuration
{
    /// <summary>
    /// One value of an option in the configuration view.
    /// </summary>
    internal class ConfigurationValueViewModel
    {
        public ConfigurationValueViewModel(IConfigurationValueModel model)
        {
            Model = model;
        }

        public string Value => Model.Value;

        internal IConfigurationValueModel Model { get; }
    }
}
