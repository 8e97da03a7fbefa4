namespace TaltarexControlUtility_API.ViewModel.Configuration
{
    /// <summary>
    /// The drop-down form of the configuration view; ConfigurationViewTemplateSelector tells it
    /// apart from ConfigurationViewModel by type.
    /// </summary>
    internal class ConfigurationDropdownViewModel
    {
    }
}
