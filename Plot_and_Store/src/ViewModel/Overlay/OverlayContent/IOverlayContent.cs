using System;

namespace Plot_and_Store.ViewModel.Overlay.OverlayContent
{
    /// <summary>
    /// Content shown in the overlay; it asks the overlay to close it through CloseRequested.
    /// </summary>
    public interface IOverlayContent
    {
        event EventHandler CloseRequested;
    }
}
