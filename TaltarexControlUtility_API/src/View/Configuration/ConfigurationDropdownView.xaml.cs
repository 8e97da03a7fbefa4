/*
 * Code-behind for a configuration dropdown control that loads its layout from XAML, where the
 * markup defines what it shows and how it responds.
 */
using System.Windows;
using System.Windows.Controls;

namespace TaltarexControlUtility_API.View.Configuration
{
    /// <summary>
    /// Interaction logic for ConfigurationDropdownView.xaml
    /// </summary>
    internal partial class ConfigurationDropdownView : UserControl
    {
        public ConfigurationDropdownView()
        {
            // InitializeComponent builds the element tree declared in the XAML and wires up the
            // event handlers that the markup names.
            InitializeComponent();
        }

        private void HandleWindowClose(object sender, RoutedEventArgs e)
        {
        }
    }
}
