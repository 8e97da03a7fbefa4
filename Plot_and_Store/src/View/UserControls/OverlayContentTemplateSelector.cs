/*
 * Chooses the overlay's view by the runtime type of its content. Each of four view model types
 * maps to a template property that is set in XAML. Any other content falls through to the base
 * selector.
 */
using System.Windows;
using System.Windows.Controls;
using Plot_and_Store.ViewModel.Overlay.OverlayContent;
using Plot_and_Store.ViewModel.Settings;
using TaltarexControlUtility_API.ViewModel;
using TaltarexControlUtility_API.ViewModel.Pairing;

namespace Plot_and_Store.View.UserControls
{
    /// <summary>
    /// Picks the view of the overlay's content; the TCU popups are closed generic types, which
    /// XAML can't name as a DataType.
    /// </summary>
    internal class OverlayContentTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Shown for LoadingOverlayViewModel content, which also carries the short messages the
        /// file system combo boxes flash.
        /// </summary>
        public DataTemplate LoadingTemplate { get; set; }

        public DataTemplate SettingsTemplate { get; set; }

        public DataTemplate ErrorMessageTemplate { get; set; }

        public DataTemplate PairingTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            switch (item)
            {
                case LoadingOverlayViewModel _:
                    return LoadingTemplate;
                case SettingsViewModel _:
                    return SettingsTemplate;
                // The two popup cases share one generic type and differ only in its type argument,
                // so each closed type needs its own case.
                case TCUPopupOverlayViewModel<ErrorMessageViewModel> _:
                    return ErrorMessageTemplate;
                case TCUPopupOverlayViewModel<PairingViewModel> _:
                    return PairingTemplate;
                default:
                    // Unknown content gets the base selector's choice rather than one of the four
                    // templates.
                    return base.SelectTemplate(item, container);
            }
        }
    }
}
