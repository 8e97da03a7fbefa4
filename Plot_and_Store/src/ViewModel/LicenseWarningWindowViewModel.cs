namespace Plot_and_Store.ViewModel
{
    /// <summary>
    /// Text of the warning shown when the licence is about to expire.
    /// </summary>
    internal class LicenseWarningWindowViewModel
    {
        public LicenseWarningWindowViewModel(int daysRemaining, bool isTrial)
        {
            WarningText = $"Your {(isTrial ? "trial licence" : "licence")} expires in {daysRemaining} day(s).";
        }

        public string WarningText { get; }
    }
}
