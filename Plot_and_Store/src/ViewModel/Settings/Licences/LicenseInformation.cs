namespace Plot_and_Store.ViewModel.Settings.Licences
{
    /// <summary>
    /// Contains basic information about a license.
    /// </summary>
    internal class LicenseInformation
    {
        /// <summary>
        /// Plain immutable holder; both values are stored as given, including null.
        /// </summary>
        public LicenseInformation(string name, string content)
        {
            Content = content;
            Name = name;
        }

        public string Content { get; }

        public string Name { get; }
    }
}
