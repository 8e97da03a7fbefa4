using System.Windows;
using System.Windows.Controls;

namespace EldaDex.UserControls
{
    /// <summary>
    /// Taltarex™ Control Utility
    /// </summary>
    public partial class TaltarexControlUtility : UserControl
    {
        #region Constructor
        /// <summary>
        /// Loads the markup from TaltarexControlUtility.xaml into this control.
        /// </summary>
        public TaltarexControlUtility()
        {
            InitializeComponent();
        }
        #endregion Constructor
    }
}
