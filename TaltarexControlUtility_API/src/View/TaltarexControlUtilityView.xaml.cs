using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using TaltarexControlUtility_API.ViewModel;

namespace TaltarexControlUtility_API.View
{
    /// <summary>
    /// Interaction for the Taltarex Control Utility View.
    /// </summary>
    public partial class TaltarexControlUtilityView : UserControl
    {
        private readonly TaltarexControlUtilityViewModel _viewModel;
        private const double MAX_SINGLE_COLUMN_SENSOR_LIST_WIDTH = 1000;

        /// <summary>
        /// Initializes a new instance of the <see cref="TaltarexControlUtilityView"/>.
        /// </summary>
        public TaltarexControlUtilityView()
        {
            // The DataContext is set before InitializeComponent so that bindings created while the
            // XAML loads resolve against the shared view model.
            _viewModel = Utility.Singleton.TaltarexControlUtilityViewModel;
            DataContext = _viewModel;

            InitializeComponent();
        }

        /// <summary>
        /// Reports the hovered sensor to the view model. The item's DataContext must be a
        /// TaltarexRfSensorViewModel, or the cast throws.
        /// </summary>
        private void ListViewItem_MouseEnter(object sender, MouseEventArgs e)
        {
            TaltarexRfSensorViewModel sensor = (TaltarexRfSensorViewModel)(sender as ListViewItem).DataContext;
            _viewModel.OnSensorMouseOver(sensor);
        }

        /// <summary>
        /// Reports the clicked sensor to the view model. It uses the same DataContext cast as the
        /// hover handler. Clicks on the row's buttons or configuration-type box are not reported.
        /// </summary>
        private void ListViewItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            for (DependencyObject element = e.OriginalSource as DependencyObject; element != null && element != sender; element = VisualTreeHelper.GetParent(element))
            {
                if (element is Button || element is ComboBox || element is ComboBoxItem)
                    return;
            }
            TaltarexRfSensorViewModel sensor = (TaltarexRfSensorViewModel)(sender as ListViewItem).DataContext;
            _viewModel.OnSensorClicked(sensor);
        }

        private void HeaderCheckBox_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.OnSelectAllCheckboxClicked();
        }

        /// <summary>
        /// Re-syncs the row checkbox from the sensor's IsSelected value, so the view model's state
        /// overrides the checkbox's own toggle.
        /// </summary>
        private void CheckBox_SetToIsSelected(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            TaltarexRfSensorViewModel sensor = (TaltarexRfSensorViewModel)(sender as CheckBox).DataContext;
            checkBox.IsChecked = sensor.IsSelected;
        }

        /// <summary>
        /// Height-only resizes are ignored. Wider than 1000 px gives two sensor list columns; 1000
        /// px or narrower gives one.
        /// </summary>
        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.WidthChanged)
            {
                (DataContext as TaltarexControlUtilityViewModel).SensorListColumns = e.NewSize.Width > MAX_SINGLE_COLUMN_SENSOR_LIST_WIDTH ? 2 : 1;
            }
        }
    }

    /// <summary>
    /// Values bound from XAML for the bandwidth ruler.
    /// </summary>
    internal static class ViewConstants
    {
        /// <summary>
        /// Gets height value (in pixels) of ruler tick.
        /// </summary>
        public static int RulerTickHeight
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Gets array of strings to display in each row of bandwidth ruler.
        /// </summary>
        [SuppressMessage("Usage", "CA1819:Properties should not return arrays", Justification = "Required for this binding")]
        public static string[] Ruler
        {
            get
            {
                // There is one empty label per slot, so the ruler shows one row per slot. A count
                // of zero gives an empty array.
                string[] ruler = new string[Utility.Singleton.NumberOfSlots];
                for (int i = 0; i < ruler.Length; i++)
                {
                    ruler[i] = "";
                }

                return ruler;
            }
        }
    }
}
