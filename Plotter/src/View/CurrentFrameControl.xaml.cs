using System.Windows.Controls;

namespace Plotter.View
{
    /// <summary>
    /// Interaction logic for CurrentFrameControl.xaml
    /// </summary>
    public partial class CurrentFrameControl : UserControl
    {
        /// <summary>
        /// A slider that the plotter reads and moves to set the current frame.
        /// </summary>
        public CurrentFrameControl()
        {
            InitializeComponent();
        }
    }
}
