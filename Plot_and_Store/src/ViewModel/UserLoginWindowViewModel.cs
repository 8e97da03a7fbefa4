using System.Windows;
using System.Windows.Controls;
using DelsysWPFToolkit.BaseClasses;
using Plot_and_Store.View;
using Plot_and_Store.View.UserControls;

namespace Plot_and_Store.ViewModel
{
    /// <summary>
    /// The login window shows the login control or the trial control; a granted licence opens the
    /// main window in its place.
    /// </summary>
    public class UserLoginWindowViewModel : PropertyChangedBase
    {
        private UserControl _currentControl;

        public UserLoginWindowViewModel()
        {
            ShowLoginControl();
        }

        public UserControl CurrentControl
        {
            get => _currentControl;
            private set => SetProperty(ref _currentControl, value);
        }

        public void ShowLoginControl()
        {
            CurrentControl = new UserLoginControl(this);
        }

        public void ShowStartTrialControl()
        {
            CurrentControl = new StartTrialControl(this);
        }

        /// <summary>
        /// The login window is the application's first window; the main window replaces it.
        /// </summary>
        public void OpenMainWindow()
        {
            var loginWindow = Application.Current.MainWindow;
            var mainWindow = new MainWindow();
            Application.Current.MainWindow = mainWindow;
            mainWindow.Show();
            loginWindow?.Close();
        }
    }
}
