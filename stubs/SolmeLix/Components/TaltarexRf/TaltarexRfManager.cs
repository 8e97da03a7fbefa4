// Stand-in for the device SDK: the base station's sensor manager, with a fixed set of simulated sensors.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SolmeLix.Utils;

namespace SolmeLix.Components.TaltarexRf
{
    /// <summary>
    /// Scans, pairs, selects and removes the sensors of the simulated base station. In range are
    /// three paired sensors (two type 14, one type 29) and one unpaired type 14 sensor.
    /// </summary>
    public class TaltarexRfManager
    {
        private const int NumberOfSlots = 16;
        private const int PairingDelayMs = 300;

        private readonly List<SensorTaltarexRf> _sensorsInRange = new List<SensorTaltarexRf>();
        private List<SensorTaltarexRf> _components = new List<SensorTaltarexRf>();

        internal TaltarexRfManager(bool hasBaseStation)
        {
            if (hasBaseStation)
            {
                _sensorsInRange.Add(new SensorTaltarexRf("Taltarex 1", new ComponentProperties(10451, 14, "41-2", 92.5f, 118, 40213), 1, 2));
                _sensorsInRange.Add(new SensorTaltarexRf("Taltarex 2", new ComponentProperties(10452, 14, "41-2", 78f, 96, 35011), 2, 5));
                _sensorsInRange.Add(new SensorTaltarexRfGen2("Maize 1", new ComponentProperties(29031, 29, "43-5", 64.5f, 41, 12877), 3, 0));
                _sensorsInRange.Add(new SensorTaltarexRf("Taltarex 3", new ComponentProperties(10453, 14, "41-2", 100f, 12, 3420), 0, 0));
            }
        }

        /// <summary>
        /// Raised by Pipeline.Scan() once Components holds the sensors found.
        /// </summary>
        public event EventHandler ComponentScanComplete;

        /// <summary>
        /// A copy: removing components while looping over it is safe.
        /// </summary>
        public List<SensorTaltarexRf> Components => new List<SensorTaltarexRf>(_components);

        public int SupportedNumberOfSlots()
        {
            return NumberOfSlots;
        }

        /// <summary>
        /// Pairs the first sensor in range that is not a component, powering it on, and gives it
        /// sensorNumber. With no such sensor it waits for one until cancelled. Returns false on
        /// cancellation.
        /// </summary>
        public async Task<bool> AddTaltarexComponent(CancellationToken cancellationToken, int sensorNumber, bool addToComponents)
        {
            SensorTaltarexRf sensor = _sensorsInRange.FirstOrDefault(s => !_components.Contains(s));
            try
            {
                await Task.Delay(sensor == null ? Timeout.Infinite : PairingDelayMs, cancellationToken);
            }
            catch (TaskCanceledException)
            {
                return false;
            }
            sensor.PairNumber = sensorNumber;
            sensor.IsPoweredOn = true;
            if (addToComponents)
            {
                _components.Add(sensor);
            }
            return true;
        }

        public Task<bool> SelectComponentAsync(SensorTaltarexRf component)
        {
            component.State = SelectionState.Selected;
            return Task.FromResult(true);
        }

        public Task<bool> DeselectComponentAsync(SensorTaltarexRf component)
        {
            component.State = SelectionState.Unselected;
            return Task.FromResult(true);
        }

        /// <summary>
        /// Drops the sensor from Components; it stays paired.
        /// </summary>
        public void RemoveTaltarexComponent(SensorTaltarexRf component)
        {
            _components.Remove(component);
        }

        /// <summary>
        /// The simulated base station has no analog outputs to configure.
        /// </summary>
        public void SetDacChannelConfigurationControl()
        {
        }

        /// <summary>
        /// Components become the paired, powered-on sensors in range, by pair number.
        /// </summary>
        internal void Scan()
        {
            _components = _sensorsInRange.Where(s => s.PairNumber > 0 && s.IsPoweredOn).OrderBy(s => s.PairNumber).ToList();
            ComponentScanComplete?.Invoke(this, EventArgs.Empty);
        }
    }
}
