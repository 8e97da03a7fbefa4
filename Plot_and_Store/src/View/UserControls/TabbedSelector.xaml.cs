/*
 * Code-behind for a multi-select list that pushes the list view's current selection into its
 * TabbedSelectorViewModel on every change.
 */
using Plot_and_Store.ViewModel.TabbedSelector;
using Plot_and_Store.ViewModel.TabbedSelector.Abstract;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls
{
    /// <summary>
    /// Interaction logic for TabbedSelector.xaml
    /// </summary>
    public partial class TabbedSelector : UserControl
    {
        public TabbedSelector()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The whole selected set is rebuilt as a new list each time, not patched from e; a data
        /// context or item of another type makes the cast throw.
        /// </summary>
        private void TrialSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((TabbedSelectorViewModel)DataContext).SelectedItems =
                TrialListView.SelectedItems.Cast<TabbedSelectorItemViewModel>().ToList();
        }
    }
}
