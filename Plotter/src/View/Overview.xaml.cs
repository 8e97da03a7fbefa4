using System.Windows.Controls;

namespace Plotter.View
{
    /// <summary>
    /// Interaction logic for Overview.xaml
    /// </summary>
    public partial class Overview : UserControl
    {
        /// <summary>
        /// The post-mode overview strip; its DataContext is an OverviewViewModel.
        /// </summary>
        public Overview()
        {
            InitializeComponent();
        }
    }
}
