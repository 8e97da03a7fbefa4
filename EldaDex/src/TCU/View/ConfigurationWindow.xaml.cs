using System.Windows;

namespace EldaDex.TCU.View
{
    /// <summary>
    /// Window that shows the configuration view model set as its DataContext.
    /// </summary>
    public partial class ConfigurationWindow : Window
    {
        public ConfigurationWindow()
        {
            InitializeComponent();
        }
    }
}
