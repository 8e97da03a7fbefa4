/*
 * Turns project, subject, day and trial names into nested folder paths and manages those folders.
 * A chain of private builders extends the path one level per Path.Combine, starting from
 * CustomDelsysFileSystemLocation and ApplicationName. The public add, delete, rename and list
 * calls pick a level and pass its path to a small helper that checks existence first and turns
 * exceptions into false or an empty list. No state is kept between calls, so every path is rebuilt
 * from the ProjectInformation passed in. DelsysFileWriter uses GetTrialPath, GetDateString and
 * GetFilePath to find where a trial's file goes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SolmeLix.Bridge;
using Microsoft.VisualBasic.FileIO;

namespace EldaDex.FileWriter.Utility {
    /// <summary>
    /// Builds the folder tree application/project/subject/day/trial under
    /// CustomDelsysFileSystemLocation. Operations report failure as false rather than throwing.
    /// </summary>
    public class DelsysFileSystemManager {
        /// <summary>
        /// The constructor is internal, so instances can only be created inside this assembly, and
        /// since there are no fields any instance behaves the same.
        /// </summary>
        internal DelsysFileSystemManager() {}

        public bool AddProject(ProjectInformation projectInfo, string projectName) {
            return CreateDirectory(GetProjectDirectoryPath(projectInfo, projectName));
        }

        public bool DeleteProject(ProjectInformation projectInfo, string projectName) {
            return DeleteDirectory(GetProjectDirectoryPath(projectInfo, projectName));
        }

        /// <summary>
        /// If the application folder does not exist yet, this returns an empty list instead of
        /// throwing.
        /// </summary>
        public List<string> GetProjects(ProjectInformation projectInfo) {
            return GetChildDirectories(GetApplicationDirectoryPath(projectInfo));
        }

        /// <summary>
        /// Both names are combined with the same application folder, so this only renames a project
        /// in place. A name that is already taken makes the move fail and gives false.
        /// </summary>
        public bool RenameProject(ProjectInformation projectInfo, string oldName, string newName) {
            return RenameDirectory(GetApplicationDirectoryPath(projectInfo), oldName, newName);
        }

        public bool AddSubject(ProjectInformation projectInfo, string projectName, string subjectName) {
            return CreateDirectory(GetSubjectDirectoryPath(projectInfo, projectName, subjectName));
        }

        public bool DeleteSubject(ProjectInformation projectInfo, string projectName, string subjectName) {
            return DeleteDirectory(GetSubjectDirectoryPath(projectInfo, projectName, subjectName));
        }

        public List<string> GetSubjects(ProjectInformation projectInfo, string projectName) {
            return GetChildDirectories(GetProjectDirectoryPath(projectInfo, projectName));
        }

        public bool RenameSubject(ProjectInformation projectInfo, string projectName, string oldName, string newName) {
            return RenameDirectory(GetProjectDirectoryPath(projectInfo, projectName), oldName, newName);
        }

        public List<string> GetDays(ProjectInformation projectInfo, string projectName, string subjectName) {
            return GetChildDirectories(GetSubjectDirectoryPath(projectInfo, projectName, subjectName));
        }

        /// <summary>
        /// Unlike GetDays, this filters the child folders by their contents, so a trial that has no
        /// recording file yet is hidden here.
        /// </summary>
        public List<string> GetTrials(ProjectInformation projectInfo, string projectName, string subjectName, string dayName) {
            string directoryPath = GetDayDirectoryPath(projectInfo, projectName, subjectName, dayName);
            if (Directory.Exists(directoryPath)) {
                // Only trial folders holding exactly one .shpf file are listed. Folders with none
                // or with several are left out.
                return Directory.EnumerateDirectories(directoryPath).Where(path => Directory.EnumerateFiles(path, "*.shpf").Count() == 1)
                    .Select(path => GetName(path)).ToList();
            }
            return new List<string>();
        }

        internal string GetDateString(DateTime dateTime) {
            // Day folders are named by date, for example 2-Mar-2024 becomes "2024-03-02".
            return dateTime.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Returns the text after the last dot, or "" when there is no dot. For example, "a.b.shpf"
        /// gives "shpf".
        /// </summary>
        internal static string GetExtension(string filePath) {
            for (int i = filePath.Length - 1; i >= 0; i--) {
                if (filePath[i] == '.')
                    return filePath.Substring(i + 1);
            }
            return "";
        }

        internal string[] GetFiles(ProjectInformation projectInfo, string project, string subject, string day, string trial, string fileExtension) {
            // Directory.GetFiles throws DirectoryNotFoundException when the trial folder is
            // missing, unlike the list methods, which return an empty list.
            return Directory.GetFiles(GetTrialDirectoryPath(projectInfo, project, subject, day, trial), $"*{fileExtension}");
        }

        internal string GetFilePath(string directory, string fileExtension) {
            // The file is named after its folder, so the trial folder "Walk_2" gives
            // "Walk_2\Walk_2.shpf".
            return Path.Combine(directory, GetName(directory) + fileExtension);
        }

        /// <summary>
        /// This is the only non-private way to reach the trial path builder. DelsysFileWriter calls
        /// it with today's date string as the day.
        /// </summary>
        internal string GetTrialPath(ProjectInformation projectInfo, string project, string subject, string day, string trial) {
            return GetTrialDirectoryPath(projectInfo, project, subject, day, trial);
        }

        private static List<string> GetChildDirectories(string directoryPath) {
            if (Directory.Exists(directoryPath))
                return Directory.EnumerateDirectories(directoryPath).Select(path => GetName(path)).ToList();
            return new List<string>();
        }

        /// <summary>
        /// This only splits on a backslash. A path with no backslash gives "", and a path ending in
        /// a backslash also gives "".
        /// </summary>
        private static string GetName(string itemPath) {
            // The scan runs backwards, so only the part after the last backslash is kept. For
            // example, "D:\Data\EMG\P" gives "P".
            for (int i = itemPath.Length - 1; i >= 0; i--) {
                if (itemPath[i] == '\\')
                    return itemPath.Substring(i + 1);
            }
            return "";
        }

        private static string GetApplicationDirectoryPath(ProjectInformation projectInfo) {
            // For example, location "D:\Data" and application "EMG" give "D:\Data\EMG", and every
            // other level builds on this path.
            return Path.Combine(projectInfo.CustomDelsysFileSystemLocation, projectInfo.ApplicationName);
        }

        private static string GetProjectDirectoryPath(ProjectInformation projectInfo, string projectName) {
            return Path.Combine(GetApplicationDirectoryPath(projectInfo), projectName);
        }

        private static string GetSubjectDirectoryPath(ProjectInformation projectInfo, string projectName, string subjectName) {
            return Path.Combine(GetProjectDirectoryPath(projectInfo, projectName), subjectName);
        }

        private static string GetDayDirectoryPath(ProjectInformation projectInfo, string projectName, string subjectName, string dayName) {
            return Path.Combine(GetSubjectDirectoryPath(projectInfo, projectName, subjectName), dayName);
        }

        private static string GetTrialDirectoryPath(ProjectInformation projectInfo, string projectName, string subjectName, string dayName, string trialName) {
            // For example, project "P", subject "S", day "D" and trial "Walk_2" give
            // "D:\Data\EMG\P\S\D\Walk_2" under the root above.
            return Path.Combine(GetDayDirectoryPath(projectInfo, projectName, subjectName, dayName), trialName);
        }

        private static bool CreateDirectory(string directoryPath) {
            // An existing folder counts as failure, so callers can tell a new name from a
            // duplicate.
            if (Directory.Exists(directoryPath)) return false;
            // Directory.CreateDirectory also creates any missing parents, so adding a subject
            // whose project folder does not exist still succeeds and creates both.
            try {
                Directory.CreateDirectory(directoryPath);
            } catch {
                return false;
            }
            return true;
        }

        private static bool DeleteDirectory(string directoryPath) {
            // A missing folder gives false before any deletion is tried, so deleting twice reports
            // failure the second time.
            if (!Directory.Exists(directoryPath)) return false;
            try {
                // Deletion goes to the recycle bin and may show an error dialog. Any exception is
                // reported as false.
                FileSystem.DeleteDirectory(directoryPath, UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin);
            } catch {
                return false;
            }
            return true;
        }

        private static bool RenameDirectory(string parentDirectory, string oldName, string newName) {
            string directoryPath = Path.Combine(parentDirectory, oldName);
            if (!Directory.Exists(directoryPath)) return false;
            try {
                // Directory.Move throws when the destination already exists, and the catch turns
                // that into false, so an existing folder is never overwritten.
                Directory.Move(directoryPath, Path.Combine(parentDirectory, newName));
            } catch {
                return false;
            }
            return true;
        }
    }
}
