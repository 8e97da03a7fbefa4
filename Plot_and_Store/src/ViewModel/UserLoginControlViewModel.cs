/*
 * Backs the login form. The login command passes the e-mail and password to a new licence manager,
 * then either opens the main window through the login window or shows the refusal. A second
 * command asks that window to swap in the trial control.
 */
using System.Windows.Input;
using DelsysWPFToolkit.BaseClasses;
using DelsysWPFToolkit.Commands;
using Plot_and_Store.Utility;

namespace Plot_and_Store.ViewModel
{
    /// <summary>
    /// Logs in with e-mail and password; a refusal is shown in ErrorText.
    /// </summary>
    public class UserLoginControlViewModel : PropertyChangedBase
    {
        private string _email;
        private string _errorText;

        public UserLoginControlViewModel()
        {
            LoginCommand = new DelegateCommand(OnLogin);
            // The lambda reads WindowViewModel when it runs, not when it is built, so the property
            // may be set after construction.
            ShowStartTrialCommand = new DelegateCommand(_ => WindowViewModel.ShowStartTrialControl());
        }

        /// <summary>
        /// Both commands use it, so it must be set before either runs.
        /// </summary>
        public UserLoginWindowViewModel WindowViewModel { get; set; }

        public string Email
        {
            get => _email;
            set => SetProperty(ref _email, value);
        }

        /// <summary>
        /// Set from the PasswordBox, which can't be bound.
        /// </summary>
        public string Password { private get; set; }

        public string ErrorText
        {
            get => _errorText;
            private set => SetProperty(ref _errorText, value);
        }

        public ICommand LoginCommand { get; }

        public ICommand ShowStartTrialCommand { get; }

        private void OnLogin(object commandParameter)
        {
            // Each attempt makes a new licence manager; the out message is used only on failure.
            if (new DelsysLicenseManager().Login(Email, Password, out string errorMessage))
                WindowViewModel.OpenMainWindow();
            else
                ErrorText = errorMessage;
        }
    }
}
