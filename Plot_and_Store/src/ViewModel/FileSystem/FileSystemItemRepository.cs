using System.Collections.Generic;
using Plot_and_Store.ViewModel.FileSystem.FileSystemInterface;
using Plot_and_Store.ViewModel.FileSystem.Validation;

namespace Plot_and_Store.ViewModel.FileSystem
{
    /// <summary>
    /// Lists, adds, renames and deletes the items of one folder level, checking new names first.
    /// Failures are reported as false with a message for the user.
    /// </summary>
    internal class FileSystemItemRepository
    {
        private readonly IFileSystemInterface _fileSystemInterface;
        private readonly FileSystemItemValidator _validator;

        public FileSystemItemRepository(IFileSystemInterface fileSystemInterface, FileSystemItemValidator validator, string itemKind)
        {
            _fileSystemInterface = fileSystemInterface;
            _validator = validator;
            ItemKind = itemKind;
        }

        /// <summary>
        /// "Project" or "Subject".
        /// </summary>
        public string ItemKind { get; }

        /// <summary>
        /// An empty level gets the folder of the current project information's name, so there is
        /// always an item to select.
        /// </summary>
        public List<string> GetItems()
        {
            var items = _fileSystemInterface.GetItems();
            if (items.Count == 0 && _fileSystemInterface.DefaultItem != null && _fileSystemInterface.AddItem(_fileSystemInterface.DefaultItem))
            {
                items = _fileSystemInterface.GetItems();
            }
            return items;
        }

        public bool Add(string name, out string errorMessage)
        {
            if (!Validate(name, out errorMessage)) return false;
            return Report(_fileSystemInterface.AddItem(name), $"{ItemKind} \"{name}\" could not be created", out errorMessage);
        }

        public bool Rename(string oldName, string newName, out string errorMessage)
        {
            if (!Validate(newName, out errorMessage)) return false;
            return Report(_fileSystemInterface.RenameItem(oldName, newName), $"{ItemKind} \"{oldName}\" could not be renamed to \"{newName}\"", out errorMessage);
        }

        public bool Delete(string name, out string errorMessage)
        {
            return Report(_fileSystemInterface.DeleteItem(name), $"{ItemKind} \"{name}\" could not be deleted", out errorMessage);
        }

        private bool Validate(string name, out string errorMessage)
        {
            bool isValid = _validator.Validate(name, out errorMessage);
            if (!isValid) errorMessage = $"{ItemKind}: {errorMessage}";
            return isValid;
        }

        private static bool Report(bool success, string failureMessage, out string errorMessage)
        {
            errorMessage = success ? null : failureMessage;
            return success;
        }
    }
}
