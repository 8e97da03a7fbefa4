/*
 * Picks a configuration option row's template by resource key, using the collapsible variant when
 * the row reports IsCollapsible; other items or non-FrameworkElement containers get null.
 */
using System.Windows;
using System.Windows.Controls;
using TaltarexControlUtility_API.ViewModel.Configuration;

namespace TaltarexControlUtility_API.View.TemplateSelectors
{
    /// <summary>
    /// ConfigurationOptionRowTemplateSelector which gets the template for a
    /// Configuration Option row.
    /// </summary>
    internal class ConfigurationOptionRowTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (container is FrameworkElement element)
            {
                if (item is ConfigurationOptionRowViewModel option)
                {
                    bool isCollapsible = option.IsCollapsible;
                    string templateName = isCollapsible ? "collapsibleConfigurationRowTemplate" : "configurationRowTemplate";
                    // FindResource searches the element's resource chain and throws if the key is
                    // missing; a resource that is not a DataTemplate becomes null.
                    return element.FindResource(templateName) as DataTemplate;
                }
            }

            return null;
        }
    }
}
