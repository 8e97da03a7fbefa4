using System.Windows;
using System.Windows.Controls;
using TaltarexControlUtility_API.ViewModel.Configuration;

namespace TaltarexControlUtility_API.View.TemplateSelectors
{
    /// <summary>
    /// Class which provides functionality to select a Configuration Option Template.
    /// Chooses between a Template containing information for a Configuration Option,
    /// or a Blank template without information.
    /// </summary>
    internal class ConfigurationOptionTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ConfigurationOptionTemplate { get; set; }

        public DataTemplate BlankTemplate { get; set; }

        /// <summary>
        /// A null item gets BlankTemplate. Any other item, of whatever type, gets
        /// ConfigurationOptionTemplate.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            return item == null ? BlankTemplate : ConfigurationOptionTemplate;
        }
    }
}
