/*
 * Keeps the project and subject combo boxes and the data root folder in step with the shared
 * project info. Each combo box reads from a file-system repository. The subject interface reads
 * the project box's current selection through a lambda, so reloading subjects lists the selected
 * project's subjects. A subject selection with both boxes set is copied into the project info and
 * raises SelectionChanged. Changing the root folder goes through a folder dialog and a write test,
 * stores the path, and reloads both lists.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using SolmeLix.Bridge;
using DelsysWPFToolkit.BaseClasses;
using DelsysWPFToolkit.Commands;
using Plot_and_Store.ViewModel.FileSystem;
using Plot_and_Store.ViewModel.FileSystem.FileSystemInterface;
using Plot_and_Store.ViewModel.FileSystem.Validation;
using Plot_and_Store.ViewModel.Overlay;

namespace Plot_and_Store.ViewModel
{
    class ProjectSubjectSelectorViewModel : PropertyChangedBase
    {
        private readonly DelsysParameters _delsysParameters;
        private readonly DelegateCommand _changeRootDirectoryPathCommand;

        public event EventHandler SelectionChanged;

        public ProjectSubjectSelectorViewModel(DelsysParameters delsysParameters, OverlayViewModel overlay)
        {
            _delsysParameters = delsysParameters;
            _changeRootDirectoryPathCommand = new DelegateCommand(OnChangeRootDirectory);

            // One validator instance is shared by both repositories.
            var selectValidator = new FileSystemItemValidator();

            var projectFileInterface = new ProjectFileSystemInterface(delsysParameters);
            var projectFileSystemRepo = new FileSystemItemRepository(projectFileInterface, selectValidator, "Project");
            ProjectComboBox = new FileSystemComboBoxViewModel(projectFileSystemRepo, overlay);
            ProjectComboBox.PropertyChanged += OnProjectComboBoxPropertyChanged;

            // The lambda is evaluated on each subject load, not now, so it always sees the project
            // box's current selection.
            var subjectFileInterface = new SubjectFileSystemInterface(delsysParameters, () => ProjectComboBox.SelectedItem);
            var subjectFileSystemRepo = new FileSystemItemRepository(subjectFileInterface, selectValidator, "Subject");
            SubjectComboBox = new FileSystemComboBoxViewModel(subjectFileSystemRepo, overlay);
            SubjectComboBox.PropertyChanged += OnSubjectComboBoxPropertyChanged;

            // Seeds the project info with the initial selections, which may be null if no project
            // or subject exists.
            _delsysParameters.ProjectInfo.ProjectName = ProjectComboBox.SelectedItem;
            _delsysParameters.ProjectInfo.SubjectName = SubjectComboBox.SelectedItem;

        }


        public string RootDirectoryPath
        {
            get => _delsysParameters.ProjectInfo.CustomDelsysFileSystemLocation;
            private set
            {
                // Reloading only on a real change avoids rescanning the folder when the same path
                // is picked again.
                if (_delsysParameters.ProjectInfo.CustomDelsysFileSystemLocation != value)
                {
                    _delsysParameters.ProjectInfo.CustomDelsysFileSystemLocation = value;
                    RaisePropertyChanged();
                    ReloadItems();
                }
            }
        }

        public FileSystemComboBoxViewModel ProjectComboBox { get; }
        public FileSystemComboBoxViewModel SubjectComboBox { get; }
        public ICommand ChangeRootDirectoryPathCommand => _changeRootDirectoryPathCommand;

        /// <summary>
        /// Reloads project names, then subject names, for the current root folder; called after a
        /// root change and after a stream completes.
        /// </summary>
        public void ReloadItems()
        {
            // The project handler is detached so a selection change during the project reload does
            // not trigger a subject reload; subjects are reloaded once explicitly afterwards.
            ProjectComboBox.PropertyChanged -= OnProjectComboBoxPropertyChanged;
                ProjectComboBox.Reload();
            ProjectComboBox.PropertyChanged += OnProjectComboBoxPropertyChanged;

            SubjectComboBox.Reload();
        }

        private void OnChangeRootDirectory(object commandParameter)
        {
            // The dialog opens at the current root folder.
            var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog { SelectedPath = RootDirectoryPath };
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // On failure the old root folder is kept and a warning is shown.
                if (CheckDirectoryAccess(folderBrowserDialog.SelectedPath))
                {
                    RootDirectoryPath = folderBrowserDialog.SelectedPath;
                }
                else
                {
                    MessageBox.Show($"File writing to the selected directory unauthorized \"{folderBrowserDialog.SelectedPath}\"", "Please update to an authorized directory before starting collection", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }
        /// <summary>
        /// Creates and removes a subfolder with a new unique name, so no folder of the user's is
        /// touched. Only UnauthorizedAccessException is caught; other IO errors pass to the caller.
        /// </summary>
        private bool CheckDirectoryAccess(string path)         // checks whether the selected folder allows for content to be written to it
        {
            string testPath = System.IO.Path.Combine(path, Guid.NewGuid().ToString());
            try
            {
                System.IO.Directory.CreateDirectory(testPath);
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            // A plain, non-recursive delete works here because the test folder was just created
            // and is empty.
            System.IO.Directory.Delete(testPath);
            return true;
        }

        private void OnProjectComboBoxPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A null selection, as during a reload, does not reload subjects.
            if (e.PropertyName == nameof(ProjectComboBox.SelectedItem) && ProjectComboBox.SelectedItem != null)
            {
                SubjectComboBox.Reload();
            }
        }

        private void OnSubjectComboBoxPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Both selections must be non-null, so a cleared box never overwrites the stored
            // project or subject name with null.
            if (e.PropertyName == nameof(SubjectComboBox.SelectedItem) && ProjectComboBox.SelectedItem != null && SubjectComboBox.SelectedItem != null)
            {
                _delsysParameters.ProjectInfo.ProjectName = ProjectComboBox.SelectedItem;
                _delsysParameters.ProjectInfo.SubjectName = SubjectComboBox.SelectedItem;
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

    }
}
