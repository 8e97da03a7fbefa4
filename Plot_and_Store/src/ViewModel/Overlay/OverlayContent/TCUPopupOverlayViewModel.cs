/*
 * Adapts a popup manager so it can be shown as overlay content: the wrapped view model is kept for
 * the view, and closing the popup is turned into a CloseRequested event that the overlay listens
 * to.
 */
using System;
using EldaDex.TCU.PopupView;

namespace Plot_and_Store.ViewModel.Overlay.OverlayContent
{
    internal class TCUPopupOverlayViewModel<T> : PopupViewManager<T>, IOverlayContent
    {
        public event EventHandler CloseRequested;

        public TCUPopupOverlayViewModel(T viewModel)
        {
            ViewModel = viewModel;
        }

        public T ViewModel { get; }

        public override void Close()
        {
            // OverlayViewModel handles this event by unsubscribing and clearing its content, which
            // hides the overlay.
            CloseRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
