/*
 * Serves the project level of the data folders to the repository. Each call to list, add, rename
 * or delete goes to the file system manager held in the shared project information.
 */
using System.Collections.Generic;
using SolmeLix.Bridge;

namespace Plot_and_Store.ViewModel.FileSystem.FileSystemInterface
{
    /// <summary>
    /// The project folders, through the DelsysFileSystemManager.
    /// </summary>
    internal class ProjectFileSystemInterface : IFileSystemInterface
    {
        private readonly DelsysParameters _delsysParameters;

        public ProjectFileSystemInterface(DelsysParameters delsysParameters)
        {
            _delsysParameters = delsysParameters;
        }

        /// <summary>
        /// The property reads the parameters on every access, so a project information replaced
        /// there is used without rebuilding this object.
        /// </summary>
        private ProjectInformation ProjectInfo => _delsysParameters.ProjectInfo;

        /// <summary>
        /// When no project folders exist, the repository creates one with this name.
        /// </summary>
        public string DefaultItem => ProjectInfo.ProjectName;

        public List<string> GetItems() => ProjectInfo.DelsysFileSystemManager.GetProjects(ProjectInfo);

        public bool AddItem(string name) => ProjectInfo.DelsysFileSystemManager.AddProject(ProjectInfo, name);

        public bool RenameItem(string oldName, string newName) => ProjectInfo.DelsysFileSystemManager.RenameProject(ProjectInfo, oldName, newName);

        public bool DeleteItem(string name) => ProjectInfo.DelsysFileSystemManager.DeleteProject(ProjectInfo, name);
    }
}
