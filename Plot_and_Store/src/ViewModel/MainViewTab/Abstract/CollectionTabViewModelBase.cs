namespace Plot_and_Store.ViewModel.MainViewTab.Abstract
{
    /// <summary>
    /// The collection tab: the placeholder without a Taltarex System, or the full tab with one.
    /// </summary>
    internal abstract class CollectionTabViewModelBase : MainViewTabViewModel
    {
        protected CollectionTabViewModelBase() : base("Collection")
        {
        }
    }
}
