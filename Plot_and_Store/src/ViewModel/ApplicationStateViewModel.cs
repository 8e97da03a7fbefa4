using DelsysWPFToolkit.BaseClasses;
using EldaDex.TCU;
using Plot_and_Store.Utility;

namespace Plot_and_Store.ViewModel
{
    /// <summary>
    /// Holds the application state, which the main window, the tabs and the plot controls follow.
    /// </summary>
    internal class ApplicationStateViewModel : PropertyChangedBase
    {
        private ApplicationState _state = ApplicationState.Idle;
        private TCUBridge _tcu;
        private bool _isSensorListIdle = true;

        public ApplicationState State
        {
            get => _state;
            set => SetProperty(ref _state, value);
        }

        /// <summary>
        /// False while the TCU's sensor list scans, pairs, configures or streams.
        /// </summary>
        public bool IsSensorListIdle
        {
            get => _isSensorListIdle;
            set => SetProperty(ref _isSensorListIdle, value);
        }

        /// <summary>
        /// The plots may be closed unless a recording is running or armed.
        /// </summary>
        public bool CanExitPlotView => State == ApplicationState.Preview || State == ApplicationState.PostStream || State == ApplicationState.Shpf;

        /// <summary>
        /// A stored file may be loaded when nothing streams, neither in the application nor on the
        /// TCU.
        /// </summary>
        public bool CanLoadShpfFile => (State == ApplicationState.Idle || State == ApplicationState.PostStream || State == ApplicationState.Shpf) && !(_tcu?.IsStreaming ?? false);

        /// <summary>
        /// Joins the TCU bridge once the API pipeline is running.
        /// </summary>
        public void AddBridge(TCUBridge tcu)
        {
            _tcu = tcu;
        }
    }
}
