using System.Windows.Input;
using DelsysWPFToolkit.Commands;

namespace TaltarexControlUtility_API.ViewModel
{
    /// <summary>
    /// View Model for application error messages.
    /// </summary>
    public class ErrorMessageViewModel
    {
        // Objects to support IsOpen functionality, which determines
        // visibility of the error message dialog window.
        private readonly object _isOpenLock = new object();
        /// <summary>
        /// Starts true in the constructor, so a new message is shown as soon as it is created.
        /// </summary>
        private bool _isOpen;

        private readonly DelegateCommand _closeMessageCommand;

        /// <summary>
        /// Initializes a new instance of the ErrorMessageViewModel class.
        /// </summary>
        /// <param name="title">The Title of the application's error message view.</param>
        /// <param name="errorHeader">The header for the error message view.</param>
        /// <param name="errorMessage">The main content of the error message view.</param>
        public ErrorMessageViewModel(string title, string errorHeader, string errorMessage)
        {
            Title = title;
            ErrorHeader = errorHeader;
            ErrorMessage = errorMessage;

            // The command has no can-execute check, so OK can always be pressed.
            _closeMessageCommand = new DelegateCommand(OnCloseMessage);

            _isOpen = true;
        }

        /// <summary>
        /// Gets a value indicating whether the Error Message View is showing,
        /// Thread safe as error messages may be accessed by multiple threads.
        /// </summary>
        public bool IsOpen
        {
            // Reads and writes go through _isOpenLock because error messages may be touched from
            // several threads.
            get
            {
                lock (_isOpenLock)
                {
                    return _isOpen;
                }
            }

            private set
            {
                lock (_isOpenLock)
                {
                    if (_isOpen != value)
                    {
                        _isOpen = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the Title of the Error Message View.
        /// </summary>
        public string Title { get; }

        /// <summary>
        /// Gets the header of the Error Message View.
        /// </summary>
        public string ErrorHeader { get; }

        /// <summary>
        /// Gets the content of the Error Message View.
        /// </summary>
        public string ErrorMessage { get; }

        /// <summary>
        /// Gets the ICommand for closing the Error Message View upon a user
        /// pressing the OK button on the view.
        /// </summary>
        public ICommand CloseMessageCommand => _closeMessageCommand;

        /// <summary>
        /// Closes the view when pressing the OK button on the View.
        /// </summary>
        /// <param name="obj">Not used.</param>
        private void OnCloseMessage(object obj)
        {
            // After this, IsOpen reads false.
            _isOpen = false;

        }
    }
}
