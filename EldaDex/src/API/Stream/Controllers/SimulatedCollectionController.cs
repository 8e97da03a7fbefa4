using Aero.PipeLine;
using Aero.Transforms;
using SolmeLix.Bridge;
using SolmeLix.Components.Simulated;
using SolmeLix.Events;
using SolmeLix.Pipelines;
using SolmeLix.Transforms;
using EldaDex.API.EventArguments;
using EldaDex.API.Stream.Controllers.Abstract;
using EldaDex.TCU;
using EldaDex.Utility;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EldaDex.API.Stream.Controllers
{
    /// <summary>
    /// Replays an SHPF file through the last simulated pipeline; timed collection is not supported
    /// and trigger flags are ignored.
    /// </summary>
    internal class SimulatedCollectionController : StreamController
    {
        /// <summary>
        /// Collection of bridge-level modules
        /// </summary>
        protected readonly ModuleCollection _moduleCollection;

        /// <summary>
        /// Simulated Pipeline object.
        /// </summary>
        protected readonly Pipeline _simPipeline;

        /// <summary>
        /// Shpf file used for configuration
        /// </summary>
        private readonly string _shpfFile;

        /// <summary>
        /// Subscribable <see cref="EventHandler{TEventArgs}"/> for data ready
        /// event.
        /// </summary>
        private EventHandler<ComponentDataReadyEventArgs> _dataReadyEventHandler;

        /// <summary>
        /// Instantiates a new <see cref="SimulatedCollectionController"/>
        /// using a delsys object <see cref="Pipeline"/> and <see cref="ModuleCollection"/>
        /// </summary>
        /// <param name="simPipeline"></param>
        /// <param name="moduleCollection"></param>
        /// <param name="shpfFile"></param>
        public SimulatedCollectionController(Pipeline simPipeline, ModuleCollection moduleCollection, string shpfFile)
        {
            // Starts disarmed so ConfigureBridge will accept a replacement before this controller
            // is configured.
            IsDisarmed = true;
            _moduleCollection = moduleCollection;
            _shpfFile = shpfFile;
            _simPipeline = simPipeline;
        }

        /// <summary>
        /// Triggers configuration of sensors and provisioning bridge-levels <see cref="TCUBridge"/>.
        /// </summary>
        /// <param name="startTrigger">
        /// UNUSED FOR SIMULATED STREAM
        /// </param>
        /// <param name="stopTrigger">
        /// UNUSED FOR SIMULATED STREAM
        /// </param>
        /// <remarks>
        /// Configuration is being completed in a synchronous manner due to a lack of a truly async command from Delsys ("ExecuteCollection", as of release).
        /// </remarks>
        public override async Task ConfigureAsync(bool startTrigger, bool stopTrigger)
        {
            await Task.Run(
                () =>
                {
                    Dictionary<Transform, List<SensorSimShpf>> transformsToComponents = new Dictionary<Transform, List<SensorSimShpf>>();
                    foreach (var component in _simPipeline.TaltarexSimulatedManager.ComponentsShpf)
                    {
                        transformsToComponents.Add(
                            new TransformRawData(0, 0),
                            new List<SensorSimShpf> { component }
                        );
                    }

                    var filterBitmask = new[] { false, false, false, false };
                    // The pipeline at the last index is configured, the same index that
                    // SimulatedCollectionConfiguration scanned.
                    var simLine = new SimLine(
                            _simPipeline.TransformManager,
                            _simPipeline,
                            PipelineController.Instance.PipelineIds.Count - 1
                        );
                    simLine.ConfigurePipeline();
                }
            );

            // IsDisarmed is cleared only after plotter setup, so a failure before this point
            // leaves the controller replaceable.
            _moduleCollection.Plotter.ConfigurePlotter(_moduleCollection.Plotter.GetSimulatedComponents(_simPipeline));
            IsDisarmed = false;
        }

        /// <summary>
        /// Begins collection using provided controller.
        /// </summary>
        /// <param name="dataReadyEventHandler"></param>
        /// <returns></returns>
        public override Task<bool> StartAsync(EventHandler<ComponentDataReadyEventArgs> dataReadyEventHandler)
        {
            // The default layout is always applied here, with no check for an existing layout as
            // the RF path has.
            _moduleCollection.Plotter.DefaultPlotConfiguration(10);
            _dataReadyEventHandler = dataReadyEventHandler;
            // The handler is kept so StopAsync can unsubscribe the exact same delegate.
            _simPipeline.CollectionDataReady += dataReadyEventHandler;  
            return _simPipeline.Start();
        }

        /// <summary>
        /// TimedCollection is not supported on the simulated pipleline.
        /// </summary>
        /// <exception cref="NotSupportedException">Always.</exception>
        public override Task<bool> StartTimedAsync(EventHandler<ComponentDataReadyEventArgs> dataReadyEventHandler, int collectionLength, int delayLength)
        {
            throw new NotSupportedException("Timed collection is not supported on the simulated pipeline.");
        }

        /// <summary>
        /// Transitions the pipeline to <see cref="Pipeline.ProcessState.Stopping"/> then passes on
        /// to the delsys object pipeline to stop. Additionally, sets the 
        /// <see cref="_dataReadyEventHandler"/> to <value>null</value> for
        /// the next Start.
        /// </summary>
        /// <returns></returns>
        public override async Task<bool> StopAsync()
        {
            await _simPipeline.Stop();
            // The handler is removed after Stop returns, so frames raised while stopping still
            // reach it.
            _simPipeline.CollectionDataReady -= _dataReadyEventHandler;
            _dataReadyEventHandler = null;
            return true;
        }

        /// <summary>
        /// Disarms and removes the simulated pipeline, cleans up the plotter,
        /// and forces an SHPF replot, overwriting what was plotted during the actual collection.
        /// Upon disarm, <see cref="IsDisarmed"/> is set to <value>true</value>.
        /// </summary>
        /// <returns></returns>
        public override async Task DisarmAsync()
        {
            await Task.Run
            (
                async () =>
                {
                    // Since Delsys doesn't maintain it's TransformInfo on disarm nor re-initialize them on start, we need to delete the pipeline on disarm to fully reset.
                    await _simPipeline.DisarmPipeline();
                }
            );

            // The last pipeline is removed, which assumes it is still the one this controller
            // configured.
            PipelineController.Instance.RemovePipeline(PipelineController.Instance.PipelineIds.Count - 1);

            _moduleCollection.Plotter.CleanUp();
            // The simulated plot is replaced by a direct plot of the source SHPF file.
            await _moduleCollection.Plotter.PlotShpfPostCollection(_shpfFile);
            IsDisarmed = true;
        }
    }
}
