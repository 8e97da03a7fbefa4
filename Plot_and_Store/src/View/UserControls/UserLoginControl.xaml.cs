/*
 * Hosts the login view, links its XAML-created view model to the login window's view model, and
 * copies the password into the view model on each change.
 */
using System.Windows;
using System.Windows.Controls;
using Plot_and_Store.ViewModel;
using Plot_and_Store.ViewModel.Licensing;

namespace Plot_and_Store.View.UserControls
{
    /// <summary>
    /// Interaction logic for UserLoginControl.xaml
    /// </summary>
    public partial class UserLoginControl : UserControl
    {
        public UserLoginControl(UserLoginWindowViewModel ulwvm)
        {
            InitializeComponent();
            var viewModel = DataContext as UserLoginControlViewModel;
            if (viewModel != null)
                viewModel.WindowViewModel = ulwvm;
        }

        private void passwordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // PasswordBox.Password cannot be data-bound, so it is pushed here; dynamic resolves
            // Password at run time and throws if the DataContext has no such property.
            if(DataContext != null)
                ((dynamic)DataContext).Password = ((PasswordBox)sender).Password;
        }
    }
}
