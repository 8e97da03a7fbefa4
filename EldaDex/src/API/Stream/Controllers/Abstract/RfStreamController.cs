using Aero.PipeLine;
using Aero.Transforms;
using SolmeLix.Channels.Taltarex;
using SolmeLix.Components.TaltarexRf;
using SolmeLix.Events;
using SolmeLix.Pipelines;
using SolmeLix.Transforms;
using SolmeLix.Utils;
using EldaDex.API;
using EldaDex.API.EventArguments;
using EldaDex.API.Stream.Controllers.Abstract;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ChannelAddedEventArgs = EldaDex.API.EventArguments.ChannelAddedEventArgs;

namespace EldaDex.API.Stream.Controllers.Abstract
{
    /// <summary>
    /// Shared RF stream logic: builds the pipeline from selected components, reports channels and
    /// manages the data-ready subscription.
    /// </summary>
    internal abstract class RfStreamController : StreamController
    {
        private readonly Action<ChannelAddedEventArgs> _addChannel;
        /// <summary>
        /// Subscribable <see cref="EventHandler{TEventArgs}"/> for data ready
        /// event.
        /// </summary>
        private EventHandler<ComponentDataReadyEventArgs> _dataReadyEventHandler;
        protected readonly Pipeline _rfPipeline;

        /// <summary>
        /// Instantiates a new <see cref="RfStreamController"/>
        /// </summary>
        /// <param name="rfPipeline"></param>
        /// <param name="addChannel"></param>
        public RfStreamController(Pipeline rfPipeline, Action<ChannelAddedEventArgs> addChannel)
        {
            _rfPipeline = rfPipeline;
            _addChannel = addChannel;
        }

        /// <summary>
        /// Triggers configuration of sensors and TCU.
        /// </summary>
        public override Task ConfigureAsync(bool startTrigger, bool stopTrigger)
        {
            return Task.Run(() =>
            {
                // Marked armed before the pipeline is built, so if configuration throws the
                // controller still counts as armed and cannot be replaced.
                IsDisarmed = false;
                var transformsToComponents = new Dictionary<Transform, List<SensorTaltarexRf>>();
                foreach (var component in _rfPipeline.TaltarexRfManager.Components.Where(a => a.State == SelectionState.Selected))
                {
                    // Each selected component gets its own raw-data transform, keyed by a new
                    // transform instance.
                    transformsToComponents.Add(
                        new TransformRawData(0, 0),
                        new List<SensorTaltarexRf> { component }
                    );
                }

                // Execute the configureAPI on the pipeline
                var filterBitmask = new[] { false, false, false, false };
                var dataLine = new DataLine(
                        _rfPipeline,
                        new TransformConnect(_rfPipeline, _rfPipeline.TransformManager, filterBitmask),
                        filterBitmask);

                dataLine.ConfigurePipeline(transformsToComponents, startTrigger, stopTrigger, 2);
                _rfPipeline.TaltarexRfManager.SetDacChannelConfigurationControl();

                // Stream IDs count across all channels of all selected sensors: two sensors with 4
                // and 2 channels give IDs 0–3 and 4–5.
                var i = 0; // Stream ID via order of sensor selection
                foreach (var component in _rfPipeline.TaltarexRfManager.Components.Where(a => a.State == SelectionState.Selected))
                {
                    foreach (ChannelTaltarex channel in component.TaltarexChannels)
                    {
                        _addChannel.Invoke(new ChannelAddedEventArgs(component.Properties.Sid, i++, channel.SamplesPerFrame));
                    }
                }
            });
        }

        /// <summary>
        /// Begins a timed collection
        /// </summary>
        /// <param name="dataReadyEventHandler"></param>
        /// <param name="collectionLength"></param>
        /// <param name="delayLength"></param>
        /// <returns></returns>
        public override Task<bool> StartTimedAsync(EventHandler<ComponentDataReadyEventArgs> dataReadyEventHandler, int collectionLength, int delayLength)
        {
            // Run time covers the delay plus the collection: a 10 s collection with a 3 s delay
            // gives 13.
            _rfPipeline.RunTime = collectionLength + delayLength;
            return StartAsync(dataReadyEventHandler);
        }

        /// <summary>
        /// Begins collection using provided controller.
        /// </summary>
        /// <param name="dataReadyEventHandler"></param>
        /// <returns></returns>
        public override Task<bool> StartAsync(EventHandler<ComponentDataReadyEventArgs> dataReadyEventHandler)
        {
            return Task.Run(() =>
            {
                _dataReadyEventHandler = dataReadyEventHandler;
                // The handler is stored so StopAsync can remove this exact delegate.
                _rfPipeline.CollectionDataReady += _dataReadyEventHandler;
                return _rfPipeline.Start();
            });
        }

        /// <summary>
        /// Transitions the pipeline to <see cref="Pipeline.ProcessState.Stopping"/> then passes on
        /// to the delsys object pipeline to stop. Additionally, sets the 
        /// <see cref="_dataReadyEventHandler"/> to <value>null</value> for
        /// the next Start.
        /// </summary>
        /// <returns></returns>
        public override Task<bool> StopAsync()
        {
            return Task.Run(async () =>
            {
                bool result;

                // Stop is called on the pipeline only while it is streaming; otherwise a short 50
                // ms pause stands in for the stop and success is reported.
                if (_rfPipeline.CurrentState == Pipeline.ProcessState.Streaming)
                {
                    result = await _rfPipeline.Stop();
                }
                else
                {
                    await Task.Delay(50);
                    result = true;
                }

                // Unsubscribing after the stop lets the last frames through; clearing the field
                // keeps the next start from adding a handler twice.
                _rfPipeline.CollectionDataReady -= _dataReadyEventHandler;
                _dataReadyEventHandler = null;
                return result;
            });
        }

        /// <summary>
        /// Disarms the delsys object-level pipeline and deselects all selected
        /// components. Upon disarm, <see cref="IsDisarmed"/> is set to <value>true</value>.
        /// </summary>
        /// <returns></returns>
        public override Task DisarmAsync()
        {
            return Task.Run
                (
                    async () =>
                    {
                        // Components are deselected only after the pipeline is disarmed, and all
                        // deselections run at the same time.
                        await _rfPipeline.DisarmPipeline();
                        var deselectionTasks = new List<Task<bool>>();
                        foreach (var component in _rfPipeline.TaltarexRfManager.Components.Where(comp => comp.State == SelectionState.Selected))
                        {
                            deselectionTasks.Add(_rfPipeline.TaltarexRfManager.DeselectComponentAsync(component));
                        }
                        await Task.WhenAll(deselectionTasks);

                        // Set only when disarm and every deselection have finished; any exception
                        // leaves the controller armed.
                        IsDisarmed = true;
                    }
                );
        }
    }
}
