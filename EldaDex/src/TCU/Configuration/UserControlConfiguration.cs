/*
 * Opens no window itself: it wraps the view model in event arguments and raises
 * OpenConfigurationView so that a subscriber hosts the view; with no subscriber the call has no
 * effect.
 */
using EldaDex.TCU.EventArguments;
using TaltarexControlUtility_API.Bridge;
using TaltarexControlUtility_API.ViewModel.Configuration.Interfaces;

namespace EldaDex.TCU.Configuration
{
    class UserControlConfiguration : ConfigurationManager
    {
        internal override void OpenConfiguration(IConfigurationViewModel configurationViewModel)
        {
            RaiseOpenConfigurationView(new OpenConfigurationViewEventArgs(configurationViewModel));
        }
    }
}
