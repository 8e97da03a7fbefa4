using System.Windows;
using System.Windows.Controls;

namespace Plot_and_Store.View
{
    /// <summary>
    /// Interaction logic for UserLoginWindow.xaml
    /// </summary>
    public partial class UserLoginWindow : Window
    {
        public UserLoginWindow()
        {
            // InitializeComponent loads the XAML and must run before any element of this window is
            // used.
            InitializeComponent();
        }
    }
}
