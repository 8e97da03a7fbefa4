using System;

namespace TaltarexControlUtility_API.ViewModel.Configuration.Interfaces
{
    /// <summary>
    /// A configuration screen as the program that shows it sees it.
    /// </summary>
    public interface IConfigurationViewModel
    {
        /// <summary>
        /// Raised once the user has left the configuration; the host then closes the view.
        /// </summary>
        event EventHandler ConfigurationViewClosed;
    }
}
