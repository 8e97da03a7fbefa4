/*
 * Holds at most one piece of overlay content at a time, with IsVisible true exactly when content
 * is set. Show swaps in new content and listens to its CloseRequested event; Hide, or a close
 * request from the content, removes it and drops the subscription, so that content's later close
 * requests no longer affect the overlay.
 */
using System;
using Plot_and_Store.ViewModel.Overlay.OverlayContent;
using DelsysWPFToolkit.BaseClasses;

namespace Plot_and_Store.ViewModel.Overlay
{
    public class OverlayViewModel : PropertyChangedBase
    {
        private IOverlayContent _content;

        public IOverlayContent Content
        {
            get => _content;
            private set
            {
                // IsVisible is derived from Content, so it is re-announced only when the content
                // actually changes.
                if (SetProperty(ref _content, value))
                {
                    RaisePropertyChanged(nameof(IsVisible));
                }
            }
        }

        public bool IsVisible => Content != null;

        public void Show(IOverlayContent content)
        {
            // Content that is replaced without Hide can no longer close the overlay.
            if (Content != null)
                Content.CloseRequested -= OnOverlayContentCloseRequested;
            // The previous content's handler was removed above, so only the newest content can
            // close the overlay.
            content.CloseRequested += OnOverlayContentCloseRequested;
            Content = content;
        }

        public void Hide()
        {
            if (Content != null)
            {
                Content.CloseRequested -= OnOverlayContentCloseRequested;
                Content = null;
            }
        }

        private void OnOverlayContentCloseRequested(object sender, EventArgs e)
        {
            (sender as IOverlayContent).CloseRequested -= OnOverlayContentCloseRequested;
            // Content is cleared whichever content raised the event.
            Content = null;
        }
    }
}
