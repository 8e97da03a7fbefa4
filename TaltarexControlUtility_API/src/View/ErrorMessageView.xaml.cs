using System.Windows.Controls;

namespace TaltarexControlUtility_API.View
{
    /// <summary>
    /// Interaction logic for errormessageview.xaml
    /// </summary>
    public partial class ErrorMessageView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the markup; everything this view shows comes from XAML
        /// bindings.
        /// </summary>
        public ErrorMessageView()
        {
            InitializeComponent();
        }
    }
}
