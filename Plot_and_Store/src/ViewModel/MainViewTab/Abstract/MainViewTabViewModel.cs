using DelsysWPFToolkit.BaseClasses;

namespace Plot_and_Store.ViewModel.MainViewTab.Abstract
{
    /// <summary>
    /// A tab of the main window, shown under its name.
    /// </summary>
    internal abstract class MainViewTabViewModel : PropertyChangedBase
    {
        protected MainViewTabViewModel(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>
        /// Reloads what the tab shows, e.g. after a recording.
        /// </summary>
        public virtual void RefreshContent()
        {
        }

        /// <summary>
        /// Called each time the tab is selected.
        /// </summary>
        public virtual void OnTabOpened()
        {
        }
    }
}
