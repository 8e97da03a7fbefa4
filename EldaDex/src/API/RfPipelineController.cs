using SolmeLix.Bridge;
using SolmeLix.Components.TaltarexRf;
using SolmeLix.Events;
using SolmeLix.Pipelines;
using EldaDex.API.Events;
using EldaDex.API.Stream.Configuration;
using EldaDex.API.Stream.Configuration.Abstract;
using EldaDex.API.Stream.Controllers;
using EldaDex.API.Stream.Controllers.Abstract;
using EldaDex.FileWriter;
using EldaDex.Plotter;
using EldaDex.TCU;
using EldaDex.Utility;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace EldaDex.API
{
    
    /// <summary>
    /// Controller class for the RF Pipeline and all related
    /// components (i.e. <see cref="TCU"/>, <see cref="Plotter"/>)
    /// </summary>
    public class RfPipelineController
    {
        /// <summary>
        /// Cancellation token source used in
        /// pairing/unpairing components from
        /// the RF Pipeline
        /// </summary>
        private CancellationTokenSource _pairingCancellationTokenSource;

        /// <summary>
        /// The current <see cref="StreamController"/>
        /// </summary>
        private StreamController _streamController;
        
        /// <summary>
        /// Collection of collection modules, 
        /// i.e. <see cref="TCU"/>, <see cref="Plotter"/>
        /// </summary>
        private readonly ModuleCollection _moduleCollection = new ModuleCollection();
        
        /// <summary>
        /// Trigger point for <see cref="IStreamController.ConfigureAsync"/>
        /// </summary>
        public bool StartTrigger { get; set; } = false;

        /// <summary>
        /// Trigger point for <see cref="IStreamController.ConfigureAsync"/>
        /// </summary>
        public bool StopTrigger { get; set; } = false;
        
        /// <summary>
        /// Trigger point for <see cref="RfPipelineController.StartStreamAsync()"/> and post-configure
        /// </summary>
        public bool TimedCollection { get; set; } = false;
        
        /// <summary>
        /// Length in seconds for collection, if <see cref="TimedCollection"/> is true
        /// </summary>
        public int CollectionTimeValue { get; set; } = 1;
        
        /// <summary>
        /// Indicates if the current collection is in preview mode.
        /// </summary>
        private bool _previewMode = false;

        /// <summary>
        /// Instantiates a new RfPipelineController.
        /// </summary>
        /// <param name="delsysPipeline"></param>
        /// <param name="delsysParameters"></param>
        /// <param name="csvWriter"></param>
        /// <param name="plotter"></param>
        internal RfPipelineController(
            Pipeline delsysPipeline, 
            DelsysParameters delsysParameters, 
            CSVWriter csvWriter, 
            PlotterBridge plotter)
        {
            // The pipeline is stored before the TCU bridge is built because the next line
            // subscribes to its manager's scan-complete event.
            DelsysPipeline = delsysPipeline;
            // One slot: every method that touches the pipeline or the current stream controller
            // waits on this, so pairing, scanning, configuring, starting and stopping never
            // overlap.
            PipelineMutex = new SemaphoreSlim(1);
            
            // The TCU bridge receives this controller, so it is created here rather than passed
            // in, and its scan-complete handler stays attached for the controller's lifetime.
            _moduleCollection.TCU = new TCUBridge(this, delsysParameters);
            DelsysPipeline.TaltarexRfManager.ComponentScanComplete += TCU.OnComponentScanComplete;

            _moduleCollection.Plotter = plotter;
            // Plotter, SHPF writer and CSV writer each subscribe to CollectionDataReady in this
            // order, so a single data frame reaches them in that order.
            CollectionDataReady += Plotter.CollectionDataReadyDelegate;

            _moduleCollection.FileWriter = new SHPFWriter(delsysParameters, this);
            CollectionDataReady += FileWriter.CollectionDataReadyDelegate;

            _moduleCollection.CsvWriter = csvWriter;
            CollectionDataReady += CsvWriter.CollectionDataReadyDelegate;
            // The CSV writer's cleanup is tied to the pipeline's own completion event rather than
            // to StopStreamAsync, so it also runs when a timed collection ends by itself.
            DelsysPipeline.CollectionComplete += CsvWriter.Cleanup;


        }
        
        /// <summary>
        /// <see cref="ModuleCollection.TCU"/>
        /// </summary>
        public TCUBridge TCU => _moduleCollection.TCU;
        
        /// <summary>
        /// <see cref="ModuleCollection.Plotter"/>
        /// </summary>
        internal PlotterBridge Plotter => _moduleCollection.Plotter;
        
        /// <summary>
        /// <see cref="ModuleCollection.FileWriter"/>
        /// </summary>
        public SHPFWriter FileWriter => _moduleCollection.FileWriter;
        
        /// <summary>
        /// <see cref="ModuleCollection.CsvWriter"/>
        /// </summary>
        internal CSVWriter CsvWriter => _moduleCollection.CsvWriter;

        /// <summary>
        /// The RF Pipeline.
        /// </summary>
        public Pipeline DelsysPipeline { get; private set; }

        /// <summary>
        /// Mutex to guard Pipeline interaction.
        /// </summary>
        public SemaphoreSlim PipelineMutex { get; private set; }

        /// <summary>
        /// Minimum delay for a stream.
        /// </summary>
        public int MinimumStreamDelay { get; }

        /// <summary>
        /// Indicates if the current collection is in preview mode.
        /// </summary>
        /// <remarks>
        /// If set to <c>true</c>, plotting will occur, but nothing will
        /// be written to the HDD (SHPF, CSV).
        /// </remarks>
        public bool PreviewMode
        {
            get => _previewMode;
            set         
            {
                // Assigning the same value again does nothing, so the current controller is not
                // touched.
                if (_previewMode == value) return;
                _previewMode = value;
                // The flag is pushed into a data-collection controller that is already configured;
                // a simulated controller has no preview flag and ignores it.
                if (_streamController is DataCollectionController controller) controller.Preview = _previewMode;
            }
        }


        /// <summary>
        /// Configures bridge for streaming.
        /// </summary>
        /// <returns>
        /// Returns <value>true</value> when the new stream controller is configured; <value>false</value> otherwise.
        /// </returns>
        public Task<bool> ConfigureBridge() =>
            ConfigureBridge(new DataCollectionConfiguration());

        /// <summary>
        /// Configures bridge for streaming using <paramref name="configuration"/> parameters.
        /// </summary>
        /// <param name="configuration"></param>
        /// <returns>
        /// Returns <value>true</value> when the new stream controller is configured; <value>false</value> otherwise.
        /// </returns>
        public async Task<bool> ConfigureBridge(StreamConfiguration configuration)
        {
            await PipelineMutex.WaitAsync();
            try
            {
                // A controller can only be replaced while it is disarmed; before the first
                // configure there is no controller, and that counts as disarmed.
                if (!(_streamController?.IsDisarmed ?? true))
                    throw new Exception("Current IStreamController is still armed: Cannot change stream controllers mid-stream.");

                // The ChannelAdded event is wrapped in a lambda so the controller raises whichever
                // handlers are subscribed at the moment a channel is added, not when the
                // controller is created.
                _streamController = await configuration.GetStreamControllerAsync(DelsysPipeline, _moduleCollection, 
                        args => ChannelAdded?.Invoke(this, args));
                // The preview flag is copied before configuration so the new controller starts
                // with the current mode.
                if (_streamController is DataCollectionController controller) controller.Preview = _previewMode;

                await _streamController.ConfigureAsync(StartTrigger, StopTrigger);
                return true;
            }
            catch (Exception e)
            {
                // Failures, including the still-armed exception above, are logged and reported as
                // false; _streamController may be left unchanged.
                DebugLog.Write(e.ToString());
            }
            finally
            { PipelineMutex.Release(); }

            return false;

        }

        /// <summary>
        /// Cancels any current pairing attempts.
        /// </summary>
        public async Task CancelPairAsync()
        {
            // The token is cancelled before waiting on the mutex, so an AddTaltarexComponent call
            // that holds the mutex can end and release it.
            _pairingCancellationTokenSource?.Cancel();
            await PipelineMutex.WaitAsync();
            // The wait and immediate release only let the caller know the pending pairing has let
            // go of the pipeline.
            PipelineMutex.Release();
        }

        /// <summary>
        /// Pairs (or attempts to pair) with an RF sensor with given <paramref name="sensorNumber"/>
        /// </summary>
        /// <param name="sensorNumber"></param>
        /// <returns></returns>
        public async Task<bool> PairAsync(int sensorNumber)
        {
            // A fresh source is created on every call, so CancelPairAsync only cancels the most
            // recent pairing attempt.
            _pairingCancellationTokenSource = new CancellationTokenSource();

            await PipelineMutex.WaitAsync();
            try
            {
                var rfManager = DelsysPipeline.TaltarexRfManager;
                // A component is added only while a slot is free; otherwise the method falls
                // through and returns false.
                if (rfManager.Components.Count() < rfManager.SupportedNumberOfSlots())
                {
                    return await rfManager.AddTaltarexComponent(_pairingCancellationTokenSource.Token, sensorNumber, true);
                }
            }
            catch (Exception e)
            {
                DebugLog.Write(e.ToString());
            }
            finally
            { PipelineMutex.Release(); }

            // Also reached when an exception was logged, so false does not tell a full slot list
            // apart from a failure.
            return false;
        }

        /// <summary>
        /// Deselects and removes all current components, then executes the
        /// RF manager's wireless scan on <see cref="DelsysPipeline"/>.
        /// </summary>
        /// <returns>
        /// Returns <value>true</value> on successful scan; <value>false</value> otherwise.
        /// </returns>
        public async Task<bool> ScanAsync()
        {
            await PipelineMutex.WaitAsync();
            try
            {
                var pipeline = DelsysPipeline;
                
                // Every component is deselected before it is removed, so the scan starts from an
                // empty component list.
                foreach (var comp in pipeline.TaltarexRfManager.Components)
                {
                    await pipeline.TaltarexRfManager.DeselectComponentAsync(comp);
                    pipeline.TaltarexRfManager.RemoveTaltarexComponent(comp);
                }

                return await pipeline.Scan();
            }
            catch (Exception e)
            {
                DebugLog.Write(e.ToString());
            }
            finally
            { PipelineMutex.Release(); }

            return false;
        }

        /// <summary>
        /// Initialize default configuration for MasterApi.
        /// </summary>
        public void InitializeDefaultPlotterConfiguration()
        {
            // A default layout of 10 is applied only when no plotter control has been added yet,
            // so an existing user layout is kept.
            if (DelsysParameters.Instance.PlotterUserControlContainer.Children.Count == 0)
                Plotter.DefaultPlotConfiguration(10);
        }

        /// <summary>
        /// Raises the <see cref="CollectionDataReady"/> event.
        /// </summary>
        private void RaiseDataReady(object sender, ComponentDataReadyEventArgs e)
        {
            CollectionDataReady?.Invoke(sender, e);
        }

        /// <summary>
        /// Initializes delayed data collection event and starts stream with given delay time before raising data ready event.
        /// </summary>
        /// <param name="delayTime">Length of delay time before raising new event.</param>
        /// <param name="progressReporter">Progress of delay time completion.</param>
        public Task<bool> StartDelayedStreamAsync(int delayTime, IProgress<int> progressReporter)
        {
            // GetFrameThroughput is read when the stream is started, so the raiser uses the frame
            // rate the pipeline has at that moment.
            var eventRaiser = new ProgressReportingDelayedDataReadyEventRaiser(
                progressReporter,
                delayTime,
                DelsysPipeline.GetFrameThroughput(),
                RaiseDataReady
            );
            return StartDelayedStreamAsync(delayTime, eventRaiser);
        }

        /// <summary>
        /// Initializes delayed data collection event and starts stream with given delay time before raising data ready event.
        /// </summary>
        /// <param name="delayTime">Length of delay time before raising new event.</param>
        public Task<bool> StartDelayedStreamAsync(int delayTime)
        {
            var eventRaiser = new DelayedDataReadyEventRaiser(
                delayTime,
                DelsysPipeline.GetFrameThroughput(),
                RaiseDataReady
            );
            return StartDelayedStreamAsync(delayTime, eventRaiser);
        }

        private Task<bool> StartDelayedStreamAsync(int delayTime, DelayedDataReadyEventRaiser eventRaiser)
        {
            // A negative delay is refused without taking the mutex or touching the controller;
            // zero is accepted and goes through the delayed raiser.
            return delayTime < 0 ? Task.FromResult(false) : StartStreamAsync(eventRaiser.OnCollectionDataReady, delayTime);
        }

        /// <summary>
        /// Subscribe with this event to receive data from the bridge.
        /// </summary>
        public event EventHandler<ComponentDataReadyEventArgs> CollectionDataReady;

        /// <summary>
        /// Executes a single data acquisition retrieving all samples from all registered
        /// sensors.  Transforms, filters, and register the data with the objects subscribed
        /// to <see cref="CollectionDataReady"/>.
        /// </summary>
        /// <returns>
        /// Returns <value>true</value> on a successful data acquisition; <value>false</value> otherwise.
        /// </returns>
        public Task<bool> StartStreamAsync()
            => StartStreamAsync(RaiseDataReady);

        /// <summary>
        /// Executes a single data acquisition retrieving all samples from all registered
        /// sensors.  Transforms, filters, and register the data with the objects subscribed
        /// to <see cref="CollectionDataReady"/>.
        /// </summary>
        /// <returns>
        /// Returns <value>true</value> on a successful data acquisition; <value>false</value> otherwise.
        /// </returns>
        /// <remarks>This function exists to prevent compile errors with C++(cli) clients.</remarks>
        private async Task<bool> StartStreamAsync(EventHandler<ComponentDataReadyEventArgs> onCollectionDataReady, int delayTime = 0)
        {
            await PipelineMutex.WaitAsync();

            try
            {
                // Preview mode always uses an untimed start, even when TimedCollection is set, so
                // a preview never stops by itself and writes no files.
                // Throws if ConfigureBridge has never succeeded, because _streamController is then
                // null; the exception is logged and false is returned.
                return TimedCollection && !PreviewMode
                    ? await _streamController.StartTimedAsync(onCollectionDataReady, CollectionTimeValue, delayTime)
                    : await _streamController.StartAsync(onCollectionDataReady);
            }
            catch (Exception e)
            {
                DebugLog.Write(e.ToString());
                return false;
            }
            finally
            {
                PipelineMutex.Release();
            }

        }

        /// <summary>
        /// Triggers an Acquisition abort where the pipeline reads in the remaining data in all configured components and then transitions
        /// to the <see cref="SolmeLix.Pipelines.Pipeline.ProcessState.Stopping"/>. Automatically unsubscribes
        /// from any event notifications for the current data ready handler.
        /// </summary>
        /// <returns><see cref="Task{T}"/> to await streaming async.</returns>
        public async Task StopStreamAsync(bool disarm = true)
        {
            await PipelineMutex.WaitAsync();
            try
            {
                // Stop always runs before disarm; with disarm false the controller stays armed and
                // can be started again without reconfiguring.
                await _streamController.StopAsync();
                if (disarm) await _streamController.DisarmAsync();
            }
            catch (Exception e)
            {
                DebugLog.Write(e.ToString());
            }
            finally
            { PipelineMutex.Release(); }
        }

        /// <summary>
        /// Triggers when a channel is added to a stream;
        /// derives from a user-control list and triggers directly after
        /// <see cref="IStreamController.SetConfigurationAsync"/> is called.
        /// </summary>
        public event EventHandler<EldaDex.API.EventArguments.ChannelAddedEventArgs> ChannelAdded;
    }
}
