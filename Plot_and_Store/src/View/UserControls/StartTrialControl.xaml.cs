/*
 * Hosts the start-trial view and links the view model created in its XAML to the login window's
 * view model passed in, so both share that window state.
 */
using System.Windows;
using System.Windows.Controls;
using Plot_and_Store.ViewModel;
using Plot_and_Store.ViewModel.Licensing;

namespace Plot_and_Store.View.UserControls
{
    /// <summary>
    /// Interaction logic for StartTrialControl.xaml
    /// </summary>
    public partial class StartTrialControl : UserControl
    {
        public StartTrialControl(UserLoginWindowViewModel ulwvm)
        {
            InitializeComponent();
            var viewModel = DataContext as StartTrialControlViewModel;
            // Any other DataContext leaves the link unset without error.
            if (viewModel != null)
                viewModel.WindowViewModel = ulwvm;
        }
    }
}
