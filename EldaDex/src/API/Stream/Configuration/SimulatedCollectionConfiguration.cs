using Aero;
using SolmeLix.Components.Simulated;
using SolmeLix.Pipelines;
using EldaDex.API.EventArguments;
using EldaDex.API.Stream.Configuration.Abstract;
using EldaDex.API.Stream.Controllers;
using EldaDex.API.Stream.Controllers.Abstract;
using SolmeLix.Bridge;
using System;
using System.Threading.Tasks;
using EldaDex.Utility;

namespace EldaDex.API.Stream.Configuration
{
    /// <summary>
    /// Wrapper class to interact with object-level <see cref="SimulatedCollectionController"/>.
    /// </summary>
    public class SimulatedCollectionConfiguration : StreamConfiguration
    {
        /// <summary>
        /// Shpf file used for configuration
        /// </summary>
        private readonly string _shpfFile;

        /// <summary>
        /// SHPF File path from which to load configuration.
        /// </summary>
        public SimulatedCollectionConfiguration(string shpfFile)
        {
            _shpfFile = shpfFile;
        }

        /// <summary>
        /// Returns a new <see cref="SimulatedCollectionController"/>.
        /// </summary>
        /// <param name="addChannel">UNUSED</param>
        /// <returns></returns>
        internal override async Task<StreamController> GetStreamControllerAsync(Pipeline pipeline, ModuleCollection modules, Action<ChannelAddedEventArgs> addChannel)
        {
            var aero = new AeroPy();
            // The license check must pass before the SHPF file is loaded, because loading it adds
            // the simulated pipeline that the next line picks up.
            aero.ValidateBase(DelsysParameters.Instance.Key, DelsysParameters.Instance.License, "sim");
            aero.LoadSensorFromShpf(_shpfFile);

            // Technically allows for multiple SHPFs in the future
            var simPipeline = PipelineController.Instance.PipelineIds[PipelineController.Instance.PipelineIds.Count - 1];
            // The scan fills the simulated manager's SHPF components, which ConfigureAsync later
            // reads.
            await simPipeline.Scan();

            return new SimulatedCollectionController(simPipeline, modules, _shpfFile);
        }
    }
}
