using System.Linq;

namespace Plot_and_Store.ViewModel.FileSystem.Validation
{
    /// <summary>
    /// Checks that a project or subject name can be a folder name.
    /// </summary>
    internal class FileSystemItemValidator
    {
        private static readonly char[] INVALID_CHARACTERS = { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };

        /// <summary>
        /// Returns false with the reason in <paramref name="errorMessage"/> for an empty name or
        /// one holding a character that a folder name can't hold.
        /// </summary>
        public bool Validate(string name, out string errorMessage)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                errorMessage = "The name cannot be empty";
                return false;
            }
            if (name.Any(character => INVALID_CHARACTERS.Contains(character)))
            {
                errorMessage = $"The name cannot contain any of {string.Join(" ", INVALID_CHARACTERS)}";
                return false;
            }
            errorMessage = null;
            return true;
        }
    }
}
