/*
 * Starts the app by checking the license and opening either the main window or the login window,
 * and logs any exception left uncaught on the UI dispatcher.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Plot_and_Store.Utility;
using Plot_and_Store.View;

namespace Plot_and_Store
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Task.Delay(3000);
            // Create the startup window
            var dlm = new DelsysLicenseManager();
            // A valid license goes straight to the main window; otherwise the login window is
            // shown.
            if (dlm.CheckLicense())
            {
                MainWindow wnd = new MainWindow();
                wnd.Show();
            }
            else
            {
                UserLoginWindow ulw = new UserLoginWindow();
                ulw.Show();
            }

            
        }

        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Handled is left unset, so WPF's default handling still follows the log.
            Logger.Log(e.Exception.ToString());
        }
    }
}
