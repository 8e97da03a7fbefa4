using System.Collections.Generic;

namespace Plot_and_Store.ViewModel.FileSystem.FileSystemInterface
{
    /// <summary>
    /// One level of the data folders (projects, or the subjects of a project).
    /// </summary>
    internal interface IFileSystemInterface
    {
        /// <summary>
        /// The name the current project information holds for this level.
        /// </summary>
        string DefaultItem { get; }

        List<string> GetItems();

        bool AddItem(string name);

        bool RenameItem(string oldName, string newName);

        bool DeleteItem(string name);
    }
}
