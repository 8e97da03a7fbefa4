/*
 * Chooses between two templates set in XAML by the item's runtime type: a configuration view model
 * gets ConfigurationTemplate, a dropdown view model gets DropDownConfigurationTemplate, and any
 * other item, including null, gets null so no template is applied.
 */
using System.Windows;
using System.Windows.Controls;
using TaltarexControlUtility_API.ViewModel.Configuration;

namespace TaltarexControlUtility_API.View.TemplateSelectors
{
    /// <summary>
    /// Gets the template selection for different categories of Configuration option list.
    /// </summary>
    internal class ConfigurationViewTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ConfigurationTemplate { get; set; }

        public DataTemplate DropDownConfigurationTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate selectedTemplate;
            // The type checks run in order, so an item matching both types would take
            // ConfigurationTemplate.
            if (item is ConfigurationViewModel)
            {
                selectedTemplate = ConfigurationTemplate;
            }
            else if (item is ConfigurationDropdownViewModel)
            {
                selectedTemplate = DropDownConfigurationTemplate;
            }
            else
            {
                selectedTemplate = null;
            }

            return selectedTemplate;
        }
    }
}
