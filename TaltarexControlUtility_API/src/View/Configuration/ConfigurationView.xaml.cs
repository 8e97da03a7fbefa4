/*
 * Code-behind for the configuration screen that turns button clicks and unloading into calls on
 * the ConfigurationViewModel held as DataContext. Save, clear and exit each map to one view model
 * method. Unloading the control closes the configuration the same no-save way that Exit does.
 */
using System.Windows.Controls;
using System.Windows;

namespace TaltarexControlUtility_API.View.Configuration
{
    /// <summary>
    /// Interaction logic for configurationview.xaml
    /// </summary>
    internal partial class ConfigurationView : UserControl
    {
        public ConfigurationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Of the handlers here, only this one asks the view model to keep the edits;
        /// SaveExitConfiguration carries out the saving and closing itself.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {

            (DataContext as ViewModel.Configuration.ConfigurationViewModel).SaveExitConfiguration();
        }

        private void ClearButton_Click(object sender, RoutedEventArgs e)
        {

            (DataContext as ViewModel.Configuration.ConfigurationViewModel).ClearConfiguration();

        }

        /// <summary>
        /// Exit leaves without saving, so the saved mode is restored.
        /// </summary>
        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {

            (DataContext as ViewModel.Configuration.ConfigurationViewModel).CloseConfiguration(bSave:false);
        }

        /// <summary>
        /// Unloading makes the same no-save close call as Exit, so a control removed from the
        /// visual tree without any button press still closes the configuration.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {

            (DataContext as ViewModel.Configuration.ConfigurationViewModel).CloseConfiguration(bSave: false);
        }
    }
}
