/*
 * Code-behind for one RF sensor's control, which reports mouse hover and left-button presses on
 * its border to the application-level TaltarexControlUtilityViewModel. That shared view model
 * arrives through a dependency property, while DataContext holds this sensor's own
 * TaltarexRfSensorViewModel, so each event passes the sensor to the shared view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TaltarexControlUtility_API.View
{
    /// <summary>
    /// Interaction logic for TaltarexRfSensorView.xaml
    /// </summary>
    public partial class TaltarexRfSensorView : UserControl
    {
        public TaltarexRfSensorView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registering a dependency property lets markup bind the shared view model here while
        /// DataContext stays on the per-sensor view model.
        /// </summary>
        internal static readonly DependencyProperty TaltarexControlUtilityViewModelProperty =
            DependencyProperty.Register(
                "TaltarexControlUtilityViewModel",
                typeof(ViewModel.TaltarexControlUtilityViewModel),
                typeof(TaltarexRfSensorView));

        internal ViewModel.TaltarexControlUtilityViewModel TaltarexControlUtilityViewModel
        {
            get
            {
                return GetValue(TaltarexControlUtilityViewModelProperty)
                    as ViewModel.TaltarexControlUtilityViewModel;
            }
            set
            {
                SetValue(TaltarexControlUtilityViewModelProperty, value);
            }
        }

        /// <summary>
        /// The handler calls through the property directly, so the property must already be set
        /// before the pointer first enters the border.
        /// </summary>
        private void Border_MouseEnter(object sender, MouseEventArgs e)
        {
            TaltarexControlUtilityViewModel.OnSensorMouseOver(DataContext as ViewModel.TaltarexRfSensorViewModel);
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TaltarexControlUtilityViewModel.OnSensorClicked(DataContext as ViewModel.TaltarexRfSensorViewModel);

        }
    }
}
