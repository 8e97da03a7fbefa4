/*
 * Drives an overlay that is shown while the application state is pairing or scanning, deriving its
 * visibility, heading and instruction text from the shared state model. The constructor subscribes
 * to the model's change events, and every model property change clears the pairing instructions
 * and re-announces visibility and heading. The public handler methods take sensor and
 * recovery-scan events, setting the waiting message or the pairing instructions. Instructions
 * surface through InformationText only while the state is pairing.
 */
using System;
using System.ComponentModel;
using DelsysWPFToolkit.BaseClasses;
using TaltarexControlUtility_API.Model.Interfaces;
using TaltarexControlUtility_API.Utility.Enums;
using TaltarexControlUtility_API.Utility.EventArguments;

namespace TaltarexControlUtility_API.ViewModel
{
    internal class SensorListOverlayViewModel : PropertyChangedBase
    {
        private readonly IApplicationStateModel _applicationStateModel;

        private string _pairInformationText;
        private string _waitingMessage;

        public SensorListOverlayViewModel(IApplicationStateModel applicationStateModel)
        {
            _applicationStateModel = applicationStateModel;
            _applicationStateModel.PropertyChanged += OnApplicationStateModelPropertyChanged;
        }

        public bool IsVisible => _applicationStateModel.State == ApplicationState.PAIRING ||
                                 _applicationStateModel.State == ApplicationState.SCANNING;

        public string CurrentStateText
        {
            get
            {
                switch (_applicationStateModel.State)
                {
                    case ApplicationState.PAIRING:
                        return "Adding sensor";
                    case ApplicationState.SCANNING:
                        return "Scanning";
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// True only in the pairing state with instruction text set, because InformationText is
        /// null in every other case.
        /// </summary>
        public bool IsInformationTextVisible => InformationText != null;

        public string InformationText
        {
            get
            {
                switch (_applicationStateModel.State)
                {
                    case ApplicationState.PAIRING:
                        return PairInformationText;
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Private, so it announces the public properties that read it rather than itself; the
        /// equality check skips notifications when the text is unchanged.
        /// </summary>
        private string PairInformationText
        {
            get => _pairInformationText;
            set
            {
                if (_pairInformationText != value)
                {
                    _pairInformationText = value;
                    RaisePropertyChanged(nameof(InformationText));
                    RaisePropertyChanged(nameof(IsInformationTextVisible));
                }
            }
        }

        public string WaitingMessage
        {
            get => _waitingMessage;
            set
            {
                // Raises the notification even when the value is unchanged, unlike
                // PairInformationText.
                _waitingMessage = value;
                RaisePropertyChanged(nameof(WaitingMessage));
            }
        }

        private void OnApplicationStateModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Runs for any model property, not only State, so instructions from an earlier pairing
            // attempt never carry into a later state.
            PairInformationText = null;
            RaisePropertyChanged(nameof(IsVisible));
            RaisePropertyChanged(nameof(CurrentStateText));
        }

        public void OnRecoveryScanInitiated(object sender, EventArgs e)
        {
            WaitingMessage = "Recovery Scan Started";
        }

        public void OnSensorPaired(object sender, SensorPairedEventArgs e)
        {
            // For sensor 3 this reads "Sensor Added with Sensor Number 3"; clearing the
            // instructions then hides the information text.
            WaitingMessage = $"Sensor Added with Sensor Number {e.SensorNumber}";
            PairInformationText = null;
        }

        public void OnSensorPairInitiated(object sender, SensorPairInitiatedEventArgs e)
        {
            // Becomes visible only while the state is pairing, and the next model change clears
            // it.
            PairInformationText = $"Turn on sensor number {e.SensorNumber} and tap a magnet to it to connect it to the system.";
        }
    }
}
