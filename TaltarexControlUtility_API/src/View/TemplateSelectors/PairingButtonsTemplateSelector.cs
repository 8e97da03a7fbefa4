/*
 * Selects the pairing dialog's button template: only a RePairAllViewModel with its cancel button
 * hidden gets the single OK template.
 */
using System.Windows;
using System.Windows.Controls;
using TaltarexControlUtility_API.ViewModel.Pairing;

namespace TaltarexControlUtility_API.View.TemplateSelectors
{
    /// <summary>
    /// Gets the template selection for Pairing buttons.
    /// </summary>
    internal class PairingButtonsTemplateSelector : DataTemplateSelector
    {
        public DataTemplate OkCancelButtonTemplate { get; set; }

        public DataTemplate OkButtonTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            RePairAllViewModel viewModel = item as RePairAllViewModel;

            // Null or any other item type falls back to the OK/Cancel template.
            return viewModel != null && !viewModel.IsCancelButtonVisible ? OkButtonTemplate : OkCancelButtonTemplate;
        }
    }
}
