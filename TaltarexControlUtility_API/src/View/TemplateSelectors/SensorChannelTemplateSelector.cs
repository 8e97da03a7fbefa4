using System.Windows;
using System.Windows.Controls;
using TaltarexControlUtility_API.ViewModel.Configuration;

namespace TaltarexControlUtility_API.View.TemplateSelectors
{
    /// <summary>
    /// Class representing a SensorChannelTemplateSelector.
    /// Depending on whether or not a channel is editable, the appropriate template will be returned.
    /// </summary>
    internal class SensorChannelTemplateSelector : DataTemplateSelector
    {
        public DataTemplate EditableTemplate { get; set; }

        public DataTemplate ReadOnlyTemplate { get; set; }

        /// <summary>
        /// Items other than SensorChannelViewModel get null.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is SensorChannelViewModel viewModel)
            {
                return viewModel.IsEditable ? EditableTemplate : ReadOnlyTemplate;
            }

            return null;
        }
    }
}
