// Stand-in for the device SDK: creates data sources.
using System;
using SolmeLix.Pipelines;

namespace SolmeLix.EvrelixDevices
{
    /// <summary>
    /// A data source as handed to PipelineController.AddPipeline.
    /// </summary>
    public interface IEvrelixDevice
    {
        string Key { set; }

        string License { set; }
    }

    /// <summary>
    /// Creates data sources; the key and licence are checked only when a source is loaded.
    /// </summary>
    public class DeviceSourcePortable
    {
        private Action<string, object[]> _debugOutput;

        public DeviceSourcePortable(string key, string license)
        {
        }

        public void SetDebugOutputStream(Action<string, object[]> debugOutput)
        {
            _debugOutput = debugOutput;
        }

        public IEvrelixDevice GetDataSource(SourceType type)
        {
            _debugOutput?.Invoke("Data source {0} created.", new object[] { type });
            return new DeviceSource();
        }

        private class DeviceSource : IEvrelixDevice
        {
            public string Key { get; set; }

            public string License { get; set; }
        }
    }
}
