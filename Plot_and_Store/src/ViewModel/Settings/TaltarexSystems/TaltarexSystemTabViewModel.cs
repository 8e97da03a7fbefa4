using System;
using SolmeLix.Pipelines;

namespace Plot_and_Store.ViewModel.Settings.TaltarexSystems
{
    /// <summary>
    /// Contains information pertaining to the active Taltarex System
    /// </summary>
    internal class TaltarexSystemTabViewModel : ISettingsTab
    {
        /// <summary>
        /// Only the first data source is read; with none, all three properties stay null.
        /// </summary>
        public TaltarexSystemTabViewModel(Pipeline delsysPipeline)
        {
            if (delsysPipeline.DataSourceInfo.Count > 0)
            {
                var data = delsysPipeline.DataSourceInfo[0];
                if (data.TryGetValue("Firmware Version", out string firmwareVer))
                {
                    FirmwareVersion = firmwareVer;
                }

                if (data.TryGetValue("Base ID", out string baseId))
                {
                    SerialNumber = baseId;
                    // The base station is checked first, so a source reporting both IDs is shown
                    // as a base station.
                    SystemName = "Taltarex Base Station";
                }
                else if (data.TryGetValue("Dongle ID", out string dongleId))
                {
                    // A dongle reports its firmware as several parts separated by '|'; only the
                    // first part is kept. Without a "Firmware Version" key it stays null.
                    FirmwareVersion = FirmwareVersion?.Split('|')[0].Trim();
                    SerialNumber = dongleId;
                    SystemName = "Taltarex Lite Dongle";
                }
            }
        }

        public string SystemName { get; }

        public string FirmwareVersion { get; }

        public string SerialNumber { get; }

        public string TabName => "Taltarex System";
    }
}
