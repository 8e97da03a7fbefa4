using System.Collections.Generic;

namespace TaltarexControlUtility_API.ViewModel.Configuration
{
    /// <summary>
    /// One row of options in the configuration view; empty places hold null.
    /// </summary>
    internal class ConfigurationOptionRowViewModel
    {
        public ConfigurationOptionRowViewModel(IList<ConfigurationOptionViewModel> options, bool isCollapsible)
        {
            Options = options;
            IsCollapsible = isCollapsible;
        }

        public IList<ConfigurationOptionViewModel> Options { get; }

        public bool IsCollapsible { get; }
    }
}
