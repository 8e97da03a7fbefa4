using System.Windows.Controls;

namespace TaltarexControlUtility_API.View
{
    /// <summary>
    /// Interaction logic for pairingview.xaml
    /// </summary>
    public partial class PairingView : UserControl
    {

        // initialize a new instance of PairingView
        public PairingView()
        {
            // Loads the markup; all pairing behaviour is bound in XAML, none lives here.
            InitializeComponent();
        }
    }
}
