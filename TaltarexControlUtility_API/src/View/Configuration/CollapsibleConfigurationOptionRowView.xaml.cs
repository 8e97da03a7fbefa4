/*
 * Code-behind for a collapsible configuration option row that only loads its XAML layout; its
 * behaviour comes from the markup and bindings.
 */
using System.Windows.Controls;

namespace TaltarexControlUtility_API.View.Configuration
{
    /// <summary>
    /// Interaction logic for CollapsibleConfigurationOptionRowView.xaml
    /// </summary>
    internal partial class CollapsibleConfigurationOptionRowView : UserControl
    {
        public CollapsibleConfigurationOptionRowView()
        {
            InitializeComponent();
        }
    }
}
