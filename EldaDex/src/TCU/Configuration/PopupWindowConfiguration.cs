/*
 * Shows a configuration view model in its own non-modal WPF window, and closes that window again
 * when the view model raises ConfigurationViewClosed.
 */
using System;
using System.Linq;
using System.Windows;
using TaltarexControlUtility_API.Bridge;
using TaltarexControlUtility_API.ViewModel.Configuration;
using TaltarexControlUtility_API.ViewModel.Configuration.Interfaces;
using EldaDex.TCU.View;

namespace EldaDex.TCU.Configuration
{
    class PopupWindowConfiguration : ConfigurationManager
    {
        private ConfigurationWindow? _configWindow;

        internal override void OpenConfiguration(IConfigurationViewModel configurationViewModel)
        {
            // Subscribing before the window is shown lets the view model's close event reach the
            // handler below, which finds the window again by its DataContext.
            configurationViewModel.ConfigurationViewClosed += OnConfigurationViewModelConfigurationViewClosed;
            _configWindow = new ConfigurationWindow()
            { 
                DataContext = configurationViewModel 
            };
            _configWindow.Show();
        }

        /// <summary>
        /// Closes the window of the view model that reported the close.
        /// </summary>
        private void OnConfigurationViewModelConfigurationViewClosed(object? sender, EventArgs e)
        {
            // The DataContext is matched to the sender by reference, so only the first open
            // ConfigurationWindow bound to that view model is closed; if none matches, nothing
            // happens.
            Application.Current.Windows.OfType<ConfigurationWindow>().FirstOrDefault(window => window.DataContext == sender)?.Close();
        }
    }
}
