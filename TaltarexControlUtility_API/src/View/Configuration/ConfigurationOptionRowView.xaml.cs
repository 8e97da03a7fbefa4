/*
 * Code-behind for a single configuration option row; it only loads the XAML layout and leaves
 * display and interaction to bindings.
 */
using System.Windows.Controls;

namespace TaltarexControlUtility_API.View.Configuration
{
    /// <summary>
    /// Interaction logic for configurationoptionrowview.xaml
    /// </summary>
    internal partial class ConfigurationOptionRowView : UserControl
    {
        public ConfigurationOptionRowView()
        {
            InitializeComponent();
        }
    }
}
