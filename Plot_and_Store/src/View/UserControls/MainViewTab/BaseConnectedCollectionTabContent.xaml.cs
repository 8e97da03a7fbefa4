/*
 * Code-behind for a WPF user control whose constructor only loads the XAML layout; the class adds
 * no other logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls.MainViewTab
{
    /// <summary>
    /// Interaction logic for BaseConnectedCollectionTabContent.xaml
    /// </summary>
    public partial class BaseConnectedCollectionTabContent : UserControl
    {
        public BaseConnectedCollectionTabContent()
        {
            InitializeComponent();
        }
    }
}
