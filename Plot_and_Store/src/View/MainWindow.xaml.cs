/*
 * Builds the main window and lets its view model register the application's hotkeys on it.
 */
using Plot_and_Store.ViewModel;
using System.Windows;
using System.Windows.Controls;
using Plot_and_Store.Utility;

namespace Plot_and_Store.View
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            // Read after InitializeComponent because any DataContext is set by the XAML; if it is
            // missing or another type, no hotkeys are registered.
            var vm = this.DataContext as MainWindowViewModel;
            vm?.SetAppHotkeys(this);

        }
    }
}
