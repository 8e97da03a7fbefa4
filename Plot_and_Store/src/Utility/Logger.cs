using System;
using System.IO;

namespace Plot_and_Store.Utility
{
    /// <summary>
    /// Appends the application's and the bridge's log messages to a log file under the user's
    /// application data folder.
    /// </summary>
    internal static class Logger
    {
        private static readonly object _logLock = new object();
        private static readonly string LOG_FILE_PATH = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Taltarex Discover", "Log.txt");

        /// <summary>
        /// Formats the message only when arguments are given, so text holding braces (such as an
        /// exception) is written as it is.
        /// </summary>
        public static void Log(string format, params object[] args)
        {
            string message = args != null && args.Length > 0 ? string.Format(format, args) : format;
            lock (_logLock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(LOG_FILE_PATH));
                File.AppendAllText(LOG_FILE_PATH, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {message}{Environment.NewLine}");
            }
        }
    }
}
