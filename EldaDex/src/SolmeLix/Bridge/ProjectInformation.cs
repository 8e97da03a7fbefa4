/*
 * Holds the project, subject and trial naming used when recording, plus the root folder where the
 * data tree lives. The constructor reads a saved root folder from a text file in the
 * per-application data directory, falls back to an "Evrelix" folder under My Documents, and then
 * takes the first project and subject found under that root. Changing the project, subject or
 * trial name asks DelsysFileSystemManager for today's trials and moves TrialNumber past the
 * highest matching number. The root folder setter writes the new value back to the text file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EldaDex.FileWriter;
using EldaDex.FileWriter.Utility;

namespace SolmeLix.Bridge
{
    public class ProjectInformation
    {
        public int TrialNumber { get; set; } = 1;
        public string Notes { get; set; } = "";
        internal string ApplicationName { get; set; } = "New Application";
        internal string ApplicationVersion { get; set; } = "";
        internal List<string> ProgramSpecificData { get; set; } = new List<string>();
        internal int ReportNumber { get; set; } = 0;
        internal Dictionary<int, Dictionary<int, string>> TrialLocationHistory { get; set; } = new Dictionary<int, Dictionary<int, string>>();

        /// <summary>
        /// ApplicationName is set first because AppDataDirectory is built from it, and the info
        /// file path is set before the root folder is assigned because that setter writes to it.
        /// </summary>
        internal ProjectInformation(string applicationName, string version = "")
        {
            ApplicationName = applicationName;
            ApplicationVersion = version;
            if (!Directory.Exists(AppDataDirectory))
                Directory.CreateDirectory(AppDataDirectory);
            _evrelixFileSystemLocationInfoFilePath = Path.Combine(AppDataDirectory, @"WorkingDirectory.txt");

            _doAutoIncrementTrialNumber = true;
            // The backing fields are set directly so that the name setters do not register
            // placeholder names with the manager or look up trial numbers before the root folder
            // is known.
            _projectName = "Unnamed Project";
            _subjectName = "John Doe";
            _trialName = "Trial";

            string customEvrelixFileSystemLocation = null;
            if (File.Exists(_evrelixFileSystemLocationInfoFilePath))
            {
                using StreamReader reader = new StreamReader(_evrelixFileSystemLocationInfoFilePath);
                customEvrelixFileSystemLocation = reader.ReadLine();
            }

            // The field starts null, so this assignment always goes through the setter and writes
            // the chosen folder back to the info file, even when it was just read from there. An
            // empty info file makes ReadLine return null, so the default is used.
            CustomDelsysFileSystemLocation = customEvrelixFileSystemLocation ??
                                             Path.Combine(
                                                 Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                                                 "Evrelix");

            // Runs last, after the root folder and default names are set, because it passes this
            // to the manager.
            InitializeFromFileSystem();
        }

        private void InitializeFromFileSystem()
        {
            var projects = DelsysFileSystemManager.GetProjects(this);
            if (projects.Count > 0)
                ProjectName = projects[0];

            // Subjects are looked up under the project chosen above, because assigning ProjectName
            // goes through its setter.
            var subjects = DelsysFileSystemManager.GetSubjects(this, ProjectName);
            if (subjects.Count > 0)
                SubjectName = subjects[0];

            var dayName = DelsysFileSystemManager.GetDateString(DateTime.Now);
            var trials = DelsysFileSystemManager.GetTrials(this, ProjectName, SubjectName, dayName);
            if (trials.Count > 0)
            {
                var underscoreIndex = trials[0].LastIndexOf('_');
                // The trial name is the part before the last underscore, so "Walk_3" gives "Walk",
                // and a name with no underscore is used whole.
                TrialName = underscoreIndex == -1 ? trials[0] : trials[0].Substring(0, underscoreIndex);
                // Set explicitly because TrialNumber was computed before the trial name changed.
                TrialNumber = GetNextTrialNumber(dayName);
            }
        }

        internal string AppDataDirectory
            => Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "Evrelix, Inc",
                ApplicationName);

        public DelsysFileSystemManager DelsysFileSystemManager { get; } = new DelsysFileSystemManager();
        
        private readonly string _evrelixFileSystemLocationInfoFilePath;
        private string _customEvrelixFileSystemLocation;
        private string _projectName;
        private string _subjectName;
        private string _trialName;
        private bool _doAutoIncrementTrialNumber = true;

        public bool DoAutoIncrementTrialNumber
        {
            get => _doAutoIncrementTrialNumber;
            set
            {
                // Only turning auto-increment on recomputes the number; turning it off keeps the
                // current value.
                if (_doAutoIncrementTrialNumber == value) return;
                _doAutoIncrementTrialNumber = value;
                UpdateTrialNumberToNextInFileSystem();
            }
        }

        public string ProjectName
        {
            get => _projectName;
            set
            {
                // The equality check avoids repeated manager calls when the same name is assigned
                // again.
                if (_projectName == value) return;
                _projectName = value;
                DelsysFileSystemManager.AddProject(this, ProjectName);
                UpdateTrialNumberToNextInFileSystem();
            }
        }

        public string SubjectName
        {
            get => _subjectName;
            set
            {
                if (_subjectName == value) return;
                _subjectName = value;
                DelsysFileSystemManager.AddSubject(this, ProjectName, SubjectName);
                UpdateTrialNumberToNextInFileSystem();
            }
        }

        public string TrialName
        {
            get => _trialName;
            set
            {
                if (_trialName == value) return;
                _trialName = value;
                UpdateTrialNumberToNextInFileSystem();
            }
        }

        public string CustomDelsysFileSystemLocation
        {
            get => _customEvrelixFileSystemLocation;
            set
            {
                if (_customEvrelixFileSystemLocation == value) return;
                _customEvrelixFileSystemLocation = value;
                using StreamWriter writer = new StreamWriter(_evrelixFileSystemLocationInfoFilePath, false);
                writer.WriteLine(CustomDelsysFileSystemLocation);
            }
        }

        private void UpdateTrialNumberToNextInFileSystem()
        {
            if (DoAutoIncrementTrialNumber)
            {
                TrialNumber = GetNextTrialNumber(DelsysFileSystemManager.GetDateString(DateTime.Now));
            }
        }

        /// <summary>
        /// Returns one more than the highest number among today's trials named TrialName followed
        /// by an underscore and an integer. For example, with "Walk_2", "Walk_5", "Run_9" and
        /// "Walk_x" and TrialName "Walk", this returns 6. With no matching trials it returns 1.
        /// </summary>
        private int GetNextTrialNumber(string dayName)
        {
            var trials = DelsysFileSystemManager.GetTrials(this, ProjectName, SubjectName, dayName);
            var lastTrialNumber = 0;
            foreach (var trial in trials)
            {
                var underscoreIndex = trial.LastIndexOf('_');
                if (underscoreIndex != -1
                    && TrialName == trial.Substring(0, underscoreIndex)
                    && int.TryParse(trial.Substring(underscoreIndex+1, trial.Length-underscoreIndex-1), out var trialNumber))
                {
                    lastTrialNumber = Math.Max(lastTrialNumber, trialNumber);
                }
            }

            return lastTrialNumber + 1;
        }
    }
}
