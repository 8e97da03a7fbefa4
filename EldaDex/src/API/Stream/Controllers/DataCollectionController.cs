using SolmeLix.Bridge;
using SolmeLix.Components.TaltarexRf;
using SolmeLix.Events;
using SolmeLix.Pipelines;
using SolmeLix.Utils;
using EldaDex.API;
using EldaDex.API.EventArguments;
using EldaDex.API.Stream.Controllers.Abstract;
using EldaDex.TCU;
using EldaDex.Utility;
using System;
using System.Linq;
using System.Threading.Tasks;
using TaltarexControlUtility_API.Bridge;
using ChannelAddedEventArgs = EldaDex.API.EventArguments.ChannelAddedEventArgs;

namespace EldaDex.API.Stream.Controllers
{
    /// <summary>
    /// Adds module work around the RF stream: TCU selection, plotter setup and SHPF/CSV output, all
    /// skipped in preview mode.
    /// </summary>
    internal class DataCollectionController : RfStreamController
    {
        /// <summary>
        /// Represents the running collection's intent to preview
        /// </summary>
        public bool Preview { get; set; } = false;

        /// <summary>
        /// Collection of bridge-level modules
        /// </summary>
        protected readonly ModuleCollection _moduleCollection;

        /// <summary>
        /// Instantiates a new <see cref="DataCollectionController"/>
        /// using a delsys pipeline and a collection of bridge-level modules.
        /// </summary>
        /// <param name="rfPipeline"></param>
        /// <param name="moduleCollection"></param>
        /// <param name="addChannel"></param>
        public DataCollectionController(Pipeline rfPipeline, ModuleCollection moduleCollection, Action<ChannelAddedEventArgs> addChannel)
            : base(rfPipeline, addChannel)
        {
            _moduleCollection = moduleCollection;
        }

        /// <summary>
        /// Triggers configuration of sensors, TCU, and E/F Module
        /// in anticipation for collection.
        /// </summary>
        /// <param name="startTrigger">
        /// Set to true if using a start trigger; <see cref="TaltarexRfDelsysToVoltageChannel"/>s 
        /// must be enabled for the corresponding <see cref="TaltarexRfDelsysToVoltageChannel.TriggerType"/>.
        /// </param>
        /// <param name="stopTrigger">
        /// Set to true if using a stop trigger; <see cref="TaltarexRfDelsysToVoltageChannel"/>s
        /// must be enabled for the corresponding <see cref="TaltarexRfDelsysToVoltageChannel.TriggerType"/>.
        /// </param>
        public override async Task ConfigureAsync(bool startTrigger, bool stopTrigger)
        {
            // Components are selected on the TCU and IsStreaming is set before the base configure,
            // which builds the pipeline only from components already selected.
            await Task.Run(
                async () =>
                {
                    await _moduleCollection.TCU.SelectComponents();
                    _moduleCollection.TCU.IsStreaming = true;

                    await base.ConfigureAsync(startTrigger, stopTrigger);
                    // Channel names from user input are applied only after the base configure has
                    // created the channels.
                    _moduleCollection.TCU.SetComponentChannelNamesFromUserInput();
                }
            );

            // The plotter is built from the components that are still selected after
            // configuration.
            _moduleCollection.Plotter.ConfigurePlotter(
                _rfPipeline.TaltarexRfManager.Components
                    .Where
                    (
                        a => a.State == SelectionState.Selected
                    ).ToList()
            );

            await Task.Run
            (
                () =>
                {
                    // Pairs each selected TCU sensor with the plotter component that has the same
                    // SensorId; First throws if the plotter has no such component.
                    foreach (ITCUSensorBridge tcuSensor in _moduleCollection.TCU.Sensors.Where((ITCUSensorBridge comp) => comp.IsSelected))
                    {
                        var plotterComponent = _moduleCollection.Plotter.PlotterViewModel.components.First((global::Plotter.Model.IPlotterComponent comp) => comp.SensorId == tcuSensor.SensorId);
                        foreach (ITCUSensorChannelBridge tcuChan in tcuSensor.Channels)
                        {
                            var channel = plotterComponent.Channels.FirstOrDefault((global::Plotter.Model.IPlotterChannel chan) => chan.InternalName == (tcuChan as TCUSensorChannelBridge).InternalName);
                            if (channel is null)
                                continue;
                            // An inactive TCU channel hides its plot channel, but an active one
                            // never switches a hidden channel back on.
                            channel.DisplayChannel &= tcuChan.IsActive;
                        }
                    }
                }
            );
        }

        /// <summary>
        /// Starts the data collection using <paramref name="dataReadyEventHandler"/>
        /// as a means of subscribing to the <see cref="Pipeline.CollectionDataReady"/>
        /// event.
        /// </summary>
        /// <param name="dataReadyEventHandler"></param>
        /// <returns></returns>
        public override async Task<bool> StartAsync(EventHandler<ComponentDataReadyEventArgs> dataReadyEventHandler)
        {
            // Preview skips SHPF and CSV initialization, so nothing is written during the stream.
            if (!Preview)
            {
                await Task.Run(
                    () =>
                    {
                        // Always initialize SHPF
                        _moduleCollection.FileWriter.InitializeSHPF(_rfPipeline.TaltarexRfManager.Components);

                        // Condition to initialize CSV
                        if (_moduleCollection.CsvWriter.WriteCSVAutomatically)
                            _moduleCollection.CsvWriter.Configure(_rfPipeline.TaltarexRfManager.Components
                                .Where(
                                    comp => comp.State == SelectionState.Selected
                                ));
                    }
               );
            }

            // The default layout check is repeated here because preview and non-preview starts
            // both reach this point.
            if (DelsysParameters.Instance.PlotterUserControlContainer.Children.Count == 0)
                _moduleCollection.Plotter.DefaultPlotConfiguration(10);
            return await base.StartAsync(dataReadyEventHandler);
        }

        /// <summary>
        /// Stops the data collection, incrementing the trial number if
        /// <see cref="DelsysParameters.ProjectInfo"/> dictates.
        /// </summary>
        /// <returns></returns>
        public override async Task<bool> StopAsync()
        {
            // The trial number is incremented only after the base stop has finished, and the SHPF
            // file is then finished for that trial.
            bool result = await base.StopAsync();
            if (!Preview)
            {
                await Task.Run(
                    () =>
                    {
                        if (DelsysParameters.Instance.ProjectInfo.DoAutoIncrementTrialNumber)
                            DelsysParameters.Instance.ProjectInfo.TrialNumber++;
                        _moduleCollection.FileWriter.Finish();
                    }
                );
            }

            return result;
        }

        /// <summary>
        /// Disarms the pipeline, deselecting all delsys object-level components,
        /// and replots the last SHPF file when not previewing.
        /// </summary>
        /// <returns></returns>
        public override async Task DisarmAsync()
        {
            await Task.Run
            (
                async () =>
                {
                    // IsStreaming is cleared only after the base disarm has deselected every
                    // component.
                    await base.DisarmAsync();
                    _moduleCollection.TCU.IsStreaming = false;
                }
            );

            // After a real collection the live plot is cleared and replaced by a plot of the SHPF
            // file just written.
            if (!Preview)
            {
                DelsysParameters.Instance.PlotterUserControlContainer.Children.Clear();
                await _moduleCollection.Plotter.PlotShpfPostCollection(_moduleCollection.FileWriter.LastShpfFilePath);
            }
        }
    }
}
