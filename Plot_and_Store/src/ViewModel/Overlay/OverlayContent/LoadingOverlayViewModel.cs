/*
 * View model for a loading overlay: it holds a message, picks a gray or fully transparent
 * background brush from one flag, and asks its host to close it by raising CloseRequested.
 */
using System;
using System.Windows.Media;

namespace Plot_and_Store.ViewModel.Overlay.OverlayContent
{
    internal class LoadingOverlayViewModel : DelsysWPFToolkit.BaseClasses.PropertyChangedBase, IOverlayContent
    {
        public event EventHandler CloseRequested;

        private string _loadingMessage;

        /// <summary>
        /// Static, so every overlay instance shares these two brushes.
        /// </summary>
        private static readonly Brush BACKGROUND_COLOR = new SolidColorBrush(Color.FromRgb(0x55, 0x55, 0x55));
        private static readonly Brush TRANSPARENT = new SolidColorBrush(Color.FromArgb(0x00, 0x00, 0x00, 0x00));

        public Brush BackgroundColor
        {
            get
            {
                return ShowBackground ? BACKGROUND_COLOR : TRANSPARENT;
            }
        }

        private bool _showBackground;
        public bool ShowBackground
        {
            get => _showBackground;
            set => SetBackground(value);
        }

        public string LoadingMessage
        {
            get => _loadingMessage;
            set => SetProperty(ref _loadingMessage, value);
        }

        /// <summary>
        /// Changes notify only when the flag actually flips, and they announce BackgroundColor,
        /// since that brush is derived from this flag.
        /// </summary>
        private void SetBackground(bool value)
        {
            if (_showBackground != value)
            {
                _showBackground = value;
                RaisePropertyChanged(nameof(BackgroundColor));
            }
        }

        /// <summary>
        /// Leaves LoadingMessage unchanged and does nothing when no handler is subscribed.
        /// </summary>
        public void HideLoadingMessage()
        {
            CloseRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
