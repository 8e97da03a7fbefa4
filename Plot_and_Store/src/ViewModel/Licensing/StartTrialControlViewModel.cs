/*
 * Backs the trial form. The command hands the typed address to a new licence manager. If the trial
 * starts, the login window opens the main window; if not, the manager's message is shown.
 */
using System.Windows.Input;
using DelsysWPFToolkit.BaseClasses;
using DelsysWPFToolkit.Commands;
using Plot_and_Store.Utility;

namespace Plot_and_Store.ViewModel.Licensing
{
    /// <summary>
    /// Starts a trial licence for an e-mail address; a refusal is shown in ErrorText.
    /// </summary>
    public class StartTrialControlViewModel : PropertyChangedBase
    {
        private string _email;
        private string _errorText;

        public StartTrialControlViewModel()
        {
            StartTrialCommand = new DelegateCommand(OnStartTrial);
        }

        /// <summary>
        /// Must be set before the command runs, since a started trial calls it to open the main
        /// window.
        /// </summary>
        public UserLoginWindowViewModel WindowViewModel { get; set; }

        public string Email
        {
            get => _email;
            set => SetProperty(ref _email, value);
        }

        public string ErrorText
        {
            get => _errorText;
            // A refusal's text stays until a later refusal replaces it; success opens the main
            // window without clearing it.
            private set => SetProperty(ref _errorText, value);
        }

        public ICommand StartTrialCommand { get; }

        private void OnStartTrial(object commandParameter)
        {
            if (new DelsysLicenseManager().StartTrial(Email, out string errorMessage))
                WindowViewModel.OpenMainWindow();
            else
                ErrorText = errorMessage;
        }
    }
}
