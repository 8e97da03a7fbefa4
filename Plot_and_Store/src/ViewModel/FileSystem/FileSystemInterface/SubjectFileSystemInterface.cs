/*
 * Serves the subjects of whichever project is selected. The callback is asked for that project on
 * every call rather than storing it, so a change of project takes effect on the next call. Each
 * operation goes to the file system manager in the shared project information.
 */
using System;
using System.Collections.Generic;
using SolmeLix.Bridge;

namespace Plot_and_Store.ViewModel.FileSystem.FileSystemInterface
{
    /// <summary>
    /// The subject folders of the selected project, through the DelsysFileSystemManager. With no
    /// project selected there are none.
    /// </summary>
    internal class SubjectFileSystemInterface : IFileSystemInterface
    {
        private readonly DelsysParameters _delsysParameters;
        /// <summary>
        /// Invoked on each operation; a null result means no project is selected.
        /// </summary>
        private readonly Func<string> _getSelectedProject;

        public SubjectFileSystemInterface(DelsysParameters delsysParameters, Func<string> getSelectedProject)
        {
            _delsysParameters = delsysParameters;
            _getSelectedProject = getSelectedProject;
        }

        private ProjectInformation ProjectInfo => _delsysParameters.ProjectInfo;

        public string DefaultItem => ProjectInfo.SubjectName;

        public List<string> GetItems()
        {
            var project = _getSelectedProject();
            // With no project the list is empty. The repository then tries to add the default
            // subject, AddItem refuses it, and the level stays empty.
            return project == null ? new List<string>() : ProjectInfo.DelsysFileSystemManager.GetSubjects(ProjectInfo, project);
        }

        public bool AddItem(string name)
        {
            var project = _getSelectedProject();
            // Returns false before the manager is reached when no project is selected.
            return project != null && ProjectInfo.DelsysFileSystemManager.AddSubject(ProjectInfo, project, name);
        }

        /// <summary>
        /// Rename and delete pass the callback's result straight to the manager.
        /// </summary>
        public bool RenameItem(string oldName, string newName) => ProjectInfo.DelsysFileSystemManager.RenameSubject(ProjectInfo, _getSelectedProject(), oldName, newName);

        public bool DeleteItem(string name) => ProjectInfo.DelsysFileSystemManager.DeleteSubject(ProjectInfo, _getSelectedProject(), name);
    }
}
