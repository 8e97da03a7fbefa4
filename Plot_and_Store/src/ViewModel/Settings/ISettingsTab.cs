namespace Plot_and_Store.ViewModel.Settings
{
    /// <summary>
    /// A tab of the settings overlay.
    /// </summary>
    internal interface ISettingsTab
    {
        string TabName { get; }
    }
}
