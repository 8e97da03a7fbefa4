/*
 * Keeps a list of connected RF sensor models in step with the bridge and moves the shared
 * application state through pairing, scanning, idle and streaming. Pair and the scan-completed
 * handler both pass PairAsync a callback that asks the bridge for the next sensor number. The loop
 * pairs that number, checks its firmware, then adds or refreshes the model and raises events. Scan
 * results remove and add models in one batch, announced on the UI dispatcher. Each model's
 * ApplyConfigurationToAll event comes back here, so one sensor's mode can be copied to the other
 * sensors of the same type.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using TaltarexControlUtility_API.Model;
using TaltarexControlUtility_API.Model.Interfaces;
using TaltarexControlUtility_API.ViewModel;
using TaltarexControlUtility_API.Bridge;
using TaltarexControlUtility_API.Bridge.EventArguments;
using TaltarexControlUtility_API.Service.Interfaces;
using TaltarexControlUtility_API.Utility;
using TaltarexControlUtility_API.Utility.Enums;
using TaltarexControlUtility_API.Utility.EventArguments;
using TaltarexControlUtility_API.ViewModel.Pairing;
using System.Threading.Tasks;

namespace TaltarexControlUtility_API.Service
{
    internal class SolmeLixService : ISolmeLixService
    {
        // true = re-pair available sensors until cancelled
        private const bool DO_CONTINUOUS_PAIRING = true;

        /// <summary>
        /// Raised with this service as sender and empty arguments each time the bridge raises its
        /// own RecoveryScanInitiated.
        /// </summary>
        public event EventHandler RecoveryScanInitiated;

        public event EventHandler<SensorAddedEventArgs> SensorAdded;
        public event EventHandler<SensorsAddedEventArgs> SensorsAdded;
        public event EventHandler<SensorPairedEventArgs> SensorPaired;
        public event EventHandler<SensorPairInitiatedEventArgs> SensorPairInitiated;

        /// <summary>
        /// The bridge handlers are attached here, so scan-completed and streaming notifications
        /// reach this instance from construction onward.
        /// </summary>
        public SolmeLixService(ITCUBridge apiBridge, int numSlots)
        {
            _applicationState = Singleton.ApplicationState;
            _sensors = new List<ITaltarexRfSensorModel>();

            NumSlots = numSlots;

            apiBridge.RecoveryScanInitiated += (sender, e) =>
            {
                RecoveryScanInitiated?.Invoke(this, EventArgs.Empty);
            };
            apiBridge.SensorScanCompleted += OnSensorScanCompleted;
            apiBridge.StreamingStateChanged += OnStreamingStateChanged;

            this._bridge = apiBridge;
        }

        public int NumSlots { get; }

        /// <summary>
        /// Pair returns once PairAsync reaches its first await. The callback runs again on every
        /// loop pass, so the slot check below sees sensors added earlier in the same session.
        /// </summary>
        public void Pair()
        {
            PairAsync(() =>
            {
                // Example: with NumSlots 4 and four sensors held, the prompt carries the
                // re-add-only message; with three sensors it uses the default view model.
                PairingViewModel pairingViewModel =
                    _sensors.Count == NumSlots
                        ? new PairingViewModel("Maximum number of connected sensors reached. Re-adding allowed only.")
                        : new PairingViewModel();
                return this._bridge.GetNextSensorNumber(pairingViewModel);
            });
        }
        public bool PowerSensorsOff()
        {
            return _bridge.PowerSensorsOff();
        }
        /// <summary>
        /// The SCANNING state set here is set back to IDLE by OnSensorScanCompleted, in either of
        /// its branches.
        /// </summary>
        public async Task ScanAsync()
        {
            _applicationState.State = ApplicationState.SCANNING;
            await this._bridge.ScanAsync();
        }
        public async void StopPairing()
        {
            await this._bridge.CancelPairAsync();
        }

        /// <summary>
        /// Appends without checking for an existing SensorId, so callers must first make sure the
        /// sensor is new, as AddPairedSensor does.
        /// </summary>
        private TaltarexRfSensorModel AddSensor(ITCUSensorBridge sensorBridge)
        {
            TaltarexRfSensorModel sensorModel = new TaltarexRfSensorModel(sensorBridge);
            sensorModel.ConfigurationService.ApplyConfigurationToAll += OnApplyConfigurationToAll;
            _sensors.Add(sensorModel);
            return sensorModel;
        }
        /// <summary>
        /// Matches an existing model by SensorId and gives it the new bridge data instead of adding
        /// a duplicate entry. SensorPaired is raised in both cases.
        /// </summary>
        private void AddPairedSensor(ITCUSensorBridge sensorBridge)
        {
            bool sensorAdded = false;

            // if it's being added as an existing sensor, then just change the info
            //   - otherwise, call AddSensor.
            foreach (ITaltarexRfSensorModel sensor in this._sensors)
            {
                if (sensor.SensorId == sensorBridge.SensorId)
                {
                    // The handler is detached before SensorData is replaced and attached again
                    // afterwards, so it ends up on whichever configuration service the model holds
                    // after the swap.
                    if (sensor.ConfigurationService != null)
                        sensor.ConfigurationService.ApplyConfigurationToAll -= OnApplyConfigurationToAll;

                    sensor.SensorData = sensorBridge;

                    if (sensor.ConfigurationService != null)
                        sensor.ConfigurationService.ApplyConfigurationToAll += OnApplyConfigurationToAll;

                    sensorAdded = true;
                    break;
                }
            }
            // Only a sensor that is truly new gets a view model and a SensorAdded event; a
            // refreshed sensor raises SensorPaired alone.
            if (!sensorAdded)
                SensorAdded?.Invoke(this, new SensorAddedEventArgs(new TaltarexRfSensorViewModel(AddSensor(sensorBridge))));
            SensorPaired?.Invoke(this, new SensorPairedEventArgs(sensorBridge.SensorNumber));
        }
        private bool HasValidSensorFirmware(ITCUSensorBridge sensorBridge)
        {
            string[] versionParts = sensorBridge.FirmwareVersion.Split('-');
            int majorVersion;
            int minorVersion;
            // Accepts "major-minor" firmware strings. It returns false only when both parts parse,
            // the major is 40 and the minor is below 44. For example "40-43" is rejected while
            // "40-44" and "41-0" pass. A string that doesn't parse, or has no '-', counts as valid.
            return !int.TryParse(versionParts[0], out majorVersion)
                || versionParts.Length < 2
                || !int.TryParse(versionParts[1], out minorVersion)
                || majorVersion != 40
                || !(minorVersion < 44);
        }
        // should repeat until all sensors are added, or user manually cancels
        private async void PairAsync(Func<Task<int>> getSensorNumber, bool shouldScanOnFirstCancel = false)
        {
            // Sets PAIRING before the first prompt. It loops while each pairing attempt returns a
            // sensor bridge, then ends in IDLE.
            _applicationState.State = ApplicationState.PAIRING;

            bool continuePairingLoop = false;
            // shouldScan becomes true once any non-negative number has been tried, even if that
            // pairing then fails. For example, a cancel at the very first prompt triggers a scan
            // only when shouldScanOnFirstCancel is true.
            bool shouldScan = shouldScanOnFirstCancel;
            do
            {
                int sensorNumber = await getSensorNumber();

                // Raised for every number the callback returns, including a negative one that ends
                // the loop.
                SensorPairInitiated?.Invoke(this, new SensorPairInitiatedEventArgs(sensorNumber));

                continuePairingLoop = false;
                // A negative sensor number is treated as a cancel. It leaves continuePairingLoop
                // false, so the loop stops.
                if (sensorNumber >= 0)
                {
                    ITCUSensorBridge sensorBridge = await _bridge.PairAsync(sensorNumber);
                    shouldScan = true;
                    // A null result from the bridge ends the loop. A sensor with rejected firmware
                    // keeps the loop going but is reported and not added.
                    if (sensorBridge != null)
                    {
                        continuePairingLoop = true;
                        if (!HasValidSensorFirmware(sensorBridge))
                        {
                            ErrorMessageViewModel errVM = new ErrorMessageViewModel("Incompatible Sensor Firmware",
                                string.Format("Could not add sensor number {0}", sensorBridge.SensorNumber),
                                string.Format("Please update sensor number {0} to the latest firmware version or contact Evrelix Support for assistance.",
                                sensorBridge.SensorNumber));
                            await _bridge.ShowErrorMessage(errVM);
                        }
                        else
                        {
                            this.AddPairedSensor(sensorBridge);
                        }
                    }
                }
            } while (DO_CONTINUOUS_PAIRING && continuePairingLoop);
            _applicationState.State = ApplicationState.IDLE;
            // ScanAsync is started without being awaited, so state moves to SCANNING while this
            // method returns.
            if (shouldScan)
            {
                this.ScanAsync();
            }
        }
        private void OnSensorScanCompleted(object sender, SensorScanCompletedEventArgs e)
        {
            // When every sensor must be re-paired, the re-pair prompts go through the same pairing
            // loop. Passing true makes even a cancel at the first prompt start a new scan.
            if (e.MustRepairAllSensors)
            {
                // Captured by the callback and post-incremented. The first prompt sees 0 and gets
                // the view model with false; every later prompt gets the Finish text and true.
                int pairingCalls = 0;
                // The state is still SCANNING from ScanAsync at this point, so it is reset before
                // PairAsync sets PAIRING.
                _applicationState.State = ApplicationState.IDLE; // normally this is done by the pair sensors logic
                PairAsync(() =>
                {
                    RePairAllViewModel rePairAllViewModel =
                        pairingCalls++ > 0
                            ? new RePairAllViewModel("Error scanning sensors: All sensors must be re-added.\n\nClick the \"Finish\" button when all sensors have been re-added.", true)
                            : new RePairAllViewModel("Error scanning sensors: All sensors must be re-added.", false);
                    return this._bridge.GetNextSensorNumber(rePairAllViewModel);
                }, true);
            }
            else
            {
                List<TaltarexRfSensorViewModel> newSensorViewModels = new List<TaltarexRfSensorViewModel>();
                List<ITaltarexRfSensorModel> removedSensorModels = new List<ITaltarexRfSensorModel>();
                // Removed sensors are matched by SensorId, and ids not in the list are ignored. A
                // matched model has its handler detached and is cleaned up before it leaves the
                // list.
                foreach (ITCUSensorBridge sensorBridge in e.RemovedSensors)
                {
                    ITaltarexRfSensorModel removedSensor = null;
                    foreach (ITaltarexRfSensorModel sensor in this._sensors)
                    {
                        if (sensor.SensorId == sensorBridge.SensorId)
                        {
                            removedSensor = sensor;
                            break;
                        }
                    }
                    if (removedSensor != null)
                    {
                        if (removedSensor.ConfigurationService != null)
                            removedSensor.ConfigurationService.ApplyConfigurationToAll -= OnApplyConfigurationToAll;
                        removedSensor.CleanUpForRemoval();
                        _sensors.Remove(removedSensor);

                        removedSensorModels.Add(removedSensor);
                    }
                }



                // Added sensors go through AddSensor, which does not check for duplicates, so the
                // scan result decides which sensors count as new.
                foreach (ITCUSensorBridge sensorBridge in e.AddedSensors)
                {
                    newSensorViewModels.Add(new TaltarexRfSensorViewModel(this.AddSensor(sensorBridge)));
                }

                // add the sensors, don't set state to idle until everything has populated
                Application.Current.Dispatcher.Invoke(() =>
                {
                    SensorsAdded?.Invoke(this, new SensorsAddedEventArgs(newSensorViewModels, removedSensorModels));

                    _applicationState.State = ApplicationState.IDLE;
                });
            }
        }

        /// <summary>
        /// Allows only IDLE to STREAMING and STREAMING to IDLE. Any other current state throws, on
        /// the thread on which the bridge raised the event.
        /// </summary>
        private void OnStreamingStateChanged(object sender, StreamingStateChangedEventArgs e)
        {
            if (e.IsStreaming)
            {
                if (_applicationState.State == ApplicationState.IDLE)
                    _applicationState.State = ApplicationState.STREAMING;
                else
                    throw new Exception("Unexpected app state change: Must be in idle state to start streaming.");
            }
            else
            {
                if (_applicationState.State == ApplicationState.STREAMING)
                    _applicationState.State = ApplicationState.IDLE;
                else
                    throw new Exception("Unexpected app state change: Must be in streaming state to stop streaming.");
            }
        }
        /// <summary>
        /// Copies the source sensor's mode to every other model of the same SensorType, using
        /// SensorId to skip the source. Each target then saves when the selected sensors are valid,
        /// or clears its configuration otherwise.
        /// </summary>
        private void OnApplyConfigurationToAll(object sender, ApplyConfigurationToAllEventArgs e)
        {
            foreach (ITaltarexRfSensorModel model in this._sensors)
            {
                if (model.SensorType == e.SensorType && model.SensorId != e.SourceSensorId)
                {
                    IConfigurationService configurationService = model.ConfigurationService;

                    {
                        configurationService.SetSelectedMode(e.Mode, true);
                        if (Singleton.ApplicationState.SelectedSensors.IsValid)
                            configurationService.SaveConfiguration(false);
                        else
                            configurationService.ClearConfiguration();
                    }
                }
            }
        }

        private readonly ITCUBridge _bridge;

        private readonly IApplicationStateModel _applicationState;

        /// <summary>
        /// A List created in the constructor. Models are kept in the order they were added, and the
        /// scan and pairing paths change it only through AddSensor and the removal loop.
        /// </summary>
        private readonly ICollection<ITaltarexRfSensorModel> _sensors;
    }
}
