/*
 * Code-behind for a configuration option control that loads its XAML and passes the clear button's
 * click to the option view model held as DataContext.
 */
using System.Windows.Controls;

namespace TaltarexControlUtility_API.View.Configuration
{
    /// <summary>
    /// Interaction logic for configurationoptionview.xaml
    /// </summary>
    internal partial class ConfigurationOptionView : UserControl
    {
        public ConfigurationOptionView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The DataContext is expected to be a ConfigurationOptionViewModel, and that view model
        /// decides what clearing the selection does.
        /// </summary>
        private void Clear_Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            (DataContext as ViewModel.Configuration.ConfigurationOptionViewModel).ClearSelectedValue();
        }
    }
}
