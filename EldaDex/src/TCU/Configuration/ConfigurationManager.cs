/*
 * Base for ways of showing a configuration view model: subclasses implement OpenConfiguration and
 * may pass the view model on through OpenConfigurationView by calling RaiseOpenConfigurationView,
 * which does nothing when no handler is attached.
 */
using EldaDex.TCU.EventArguments;
using System;
using TaltarexControlUtility_API.Bridge;
using TaltarexControlUtility_API.ViewModel.Configuration.Interfaces;

namespace EldaDex.TCU.Configuration
{
    public abstract class ConfigurationManager
    {
        public event EventHandler<OpenConfigurationViewEventArgs>? OpenConfigurationView;

        internal abstract void OpenConfiguration(IConfigurationViewModel configurationViewModel);

        protected void RaiseOpenConfigurationView(OpenConfigurationViewEventArgs eventArgs)
        {
            OpenConfigurationView?.Invoke(
                this,
                eventArgs);
        }
    }
}
