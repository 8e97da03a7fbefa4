/*
 * Code-behind that only loads the selector's XAML layout in its constructor, with no state or
 * event handlers of its own.
 */
using Plot_and_Store.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Plot_and_Store.View.UserControls
{
    /// <summary>
    /// Interaction logic for ProjectSubjectSelector.xaml
    /// </summary>
    public partial class ProjectSubjectSelector : UserControl
    {
        public ProjectSubjectSelector()
        {
            InitializeComponent();
        }
    }
}
