/*
 * Carries the configuration view model to OpenConfigurationView handlers; the model is fixed at
 * construction and exposed read-only.
 */
using TaltarexControlUtility_API.ViewModel.Configuration.Interfaces;

namespace EldaDex.TCU.EventArguments
{
    public class OpenConfigurationViewEventArgs
    {
        public OpenConfigurationViewEventArgs(IConfigurationViewModel configurationViewModel)
        {
            ConfigurationViewModel = configurationViewModel;
        }

        public IConfigurationViewModel ConfigurationViewModel { get; }
    }
}
