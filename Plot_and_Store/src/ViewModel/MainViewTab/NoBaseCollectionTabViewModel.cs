/*
 * Offers a command that searches for a connected system while a loading overlay covers the window.
 * The search is the function passed in by the owner, run on a thread-pool thread so the UI keeps
 * updating; its boolean result only chooses the final message shown before the overlay is hidden.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using DelsysWPFToolkit.Commands;
using Plot_and_Store.ViewModel.Overlay;
using Plot_and_Store.ViewModel.Overlay.OverlayContent;

namespace Plot_and_Store.ViewModel.MainViewTab
{
    /// <summary>
    /// Tab that is shown when no API pipeline is available (i.e. IM Taltarex sensors only)
    /// </summary>
    internal class NoBaseCollectionTabViewModel : Abstract.CollectionTabViewModelBase
    {
        private readonly Func<bool> _initializeAPIPipeline;
        private readonly OverlayViewModel _overlayViewModel;

        public NoBaseCollectionTabViewModel(OverlayViewModel overlayViewModel, Func<bool> initializeAPIPipeline)
        {
            _initializeAPIPipeline = initializeAPIPipeline;
            _overlayViewModel = overlayViewModel;
            FindConnectedTaltarexSystemCommand = new DelegateCommand(OnFindConnectedTaltarexSystemCommand);
        }

        public ICommand FindConnectedTaltarexSystemCommand { get; }

        public async void OnFindConnectedTaltarexSystemCommand(object obj)
        {
            LoadingOverlayViewModel loadingOverlay = new LoadingOverlayViewModel()
            {
                LoadingMessage = "Searching for Taltarex Systems",
                ShowBackground = true
            };
            _overlayViewModel.Show(loadingOverlay);
            // A true result only swaps the message; what happens after a successful initialization
            // is up to the supplied function.
            if (await Task.Run(_initializeAPIPipeline))
            {
                loadingOverlay.LoadingMessage = "Loading Taltarex System";
            }
            // The one-second wait runs on both outcomes so the last message stays readable before
            // the overlay is removed.
            await Task.Delay(1000);
            _overlayViewModel.Hide();
        }
    }
}
