/*
 * Creates and wires the SDK's data pipelines behind one lazily built singleton. InitializeBridge
 * loads a wired device source through LoadDataSource, wraps the newest pipeline from
 * PipelineController in an RfPipelineController, relays that controller's events, and then
 * registers the TCU with the slot count the RF manager reports. Key and License are read from
 * DelsysParameters.Instance each time a source is loaded, so that singleton must be filled first.
 * Most pipeline members here forward to RfPipelineController and need a successful
 * InitializeBridge before use. The SHPF methods load a simulated source, read a file into it,
 * collect channel values and remove that temporary pipeline again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using System.Windows;

using EldaDex.TCU;
using EldaDex.API;
using EldaDex.FileWriter;
using EldaDex.Plotter;
using EldaDex.Plotter.Utility;
using EldaDex.Utility;
using EldaDex.API.EventArguments;

using Plotter.Model;
using SolmeLix.Pipelines;
using SolmeLix.EvrelixDevices;
using SolmeLix.Components.Simulated;
using SolmeLix.Components;
using SolmeLix.Channels.Simulated;
using SolmeLix.Bridge;
using TaltarexControlUtility_API.Utility;
using TaltarexControlUtility_API.Bridge;
using SolmeLix.Exceptions;
using SolmeLix.Events;

namespace SolmeLix.Bridge
{
	#region MasterBridgeSingleton Class
	/// <summary>
	/// Holds the shared PlotterBridge and CSVWriter for the life of the process. The instance is
	/// created on first access of Instance, and the private constructor prevents any other
	/// instance.
	/// </summary>
	public sealed class MasterBridge
	{
        #region Vars

        // Singleton implementation
        private static readonly Lazy<MasterBridge> _instance = new Lazy<MasterBridge>(() => new MasterBridge());

        /// <summary>
        /// Raised again from the RfPipelineController event of the same name, so subscribers here
        /// only receive events after InitializeBridge has succeeded.
        /// </summary>
        [Obsolete("This event is deprecated, use MasterBridge.RfPipelineController instead to access this event.")]
        public event EventHandler<ChannelAddedEventArgs> ChannelAdded;
        [Obsolete("This event is deprecated, use MasterBridge.RfPipelineController instead to access this event.")]
        public event EventHandler<ComponentDataReadyEventArgs> CollectionDataReady;

        /// <summary>
        /// Created once in the constructor and handed to every RfPipelineController this bridge
        /// builds.
        /// </summary>
        public PlotterBridge Plotter;
        public CSVWriter CsvWriter;

        /// <summary>
        /// Set to true only after a wired pipeline has been added and its controller built; nothing
        /// here sets it back to false.
        /// </summary>
        public bool APIInitalized = false;
        #endregion Vars

        #region Properties
        public static int CurrentSHPFVersion { get; set; }

        /// <summary>
        /// Reads and writes DebugLog.LoggingStream directly, so assigning here changes the stream
        /// DebugLog uses everywhere.
        /// </summary>
        public static Action<string, object[]> DebugStream { get => DebugLog.LoggingStream; set => DebugLog.LoggingStream = value; }

        /// <summary>
        /// Null until InitializeBridge succeeds. Every forwarding member below dereferences it and
        /// throws NullReferenceException if read earlier.
        /// </summary>
        public RfPipelineController RfPipelineController { get; private set; }

        /// <summary>
        /// Deprecated. Use <see cref="RfPipelineController"/> <see cref="RfPipelineController.DelsysPipeline"/> instead.
        /// </summary>
        [Obsolete("This property is deprecated, use MasterBridge.RfPipelineController instead to access this property.")]
        public Pipeline EvrelixPipeline
        {
            get => RfPipelineController.DelsysPipeline;
        }

        /// <summary>
        /// Deprecated. Use <see cref="RfPipelineController"/> <see cref="RfPipelineController.PipelineMutex"/> instead.
        /// </summary>
        [Obsolete("This property is deprecated, use MasterBridge.RfPipelineController instead to access this property.")]
        public SemaphoreSlim PipelineMutex
        {
            get => RfPipelineController.PipelineMutex;
        }

        /// <summary>
        /// Deprecated. Use <see cref="RfPipelineController"/> <see cref="RfPipelineController.PreviewMode"/> instead.
        /// </summary>
        [Obsolete("This property is deprecated, use MasterBridge.RfPipelineController instead to access this property.")]
        public bool PreviewMode
        {
            // Reads and writes go straight to the controller, so a value set here and one set on
            // RfPipelineController are the same flag.
            get => RfPipelineController.PreviewMode;
            set => RfPipelineController.PreviewMode = value;
        }

        /// <summary>
        /// Deprecated. Use <see cref="RfPipelineController"/> <see cref="RfPipelineController.StartTrigger"/> instead.
        /// </summary>
        [Obsolete("This property is deprecated, use MasterBridge.RfPipelineController instead to access this property.")]
        public bool StartTrigger
        {
            get => RfPipelineController.StartTrigger;
            set => RfPipelineController.StartTrigger = value;
        }

        /// <summary>
        /// Deprecated. Use <see cref="RfPipelineController"/> <see cref="RfPipelineController.StopTrigger"/> instead.
        /// </summary>
        [Obsolete("This property is deprecated, use MasterBridge.RfPipelineController instead to access this property.")]
        public bool StopTrigger
        {
            get => RfPipelineController.StopTrigger;
            set => RfPipelineController.StopTrigger = value;
        }

        /// <summary>
        /// Deprecated. Use <see cref="RfPipelineController"/> <see cref="RfPipelineController.TimedCollection"/> instead.
        /// </summary>
        [Obsolete("This property is deprecated, use MasterBridge.RfPipelineController instead to access this property.")]
        public bool TimedCollection
        {
            get => RfPipelineController.TimedCollection;
            set => RfPipelineController.TimedCollection = value;
        }

        /// <summary>
        /// Deprecated. Use <see cref="RfPipelineController"/> <see cref="RfPipelineController.CollectionTimeValue"/> instead.
        /// </summary>
        [Obsolete("This property is deprecated, use MasterBridge.RfPipelineController instead to access this property.")]
        public int CollectionTimeValue
        {
            get => RfPipelineController.CollectionTimeValue;
            set => RfPipelineController.CollectionTimeValue = value;
        }

        /// <summary>
        /// Deprecated. Use <see cref="RfPipelineController"/> <see cref="RfPipelineController.TCU"/> instead.
        /// </summary>
        [Obsolete("This property is deprecated, use MasterBridge.RfPipelineController instead to access this property.")]
        public TCUBridge TCU
        {
            get => RfPipelineController.TCU;
        }

        /// <summary>
        /// Deprecated. Use <see cref="RfPipelineController"/> <see cref="RfPipelineController.FileWriter"/> instead.
        /// </summary>
        [Obsolete("This property is deprecated, use MasterBridge.RfPipelineController instead to access this property.")]
        public SHPFWriter FileWriter
        {
            get => RfPipelineController.FileWriter;
        }

        /// <summary>
        /// Read when the TCU registration callback runs inside InitializeBridge, so it must be set
        /// before that call to take effect.
        /// </summary>
        public bool PerformInitialTCUScan { get; set; } = true;

        /// <summary>
        /// Get instance of MasterBridge singleton
        /// </summary>
        public static MasterBridge Instance => _instance.Value;
        #endregion Properties

        #region Constructor
        private MasterBridge()
        {
            // Both objects exist before any pipeline does. Creating the CSVWriter also creates the
            // DelsysParameters singleton if nothing has touched it yet.
            Plotter = new PlotterBridge(PlotterDataSource.SolmeLix);
            CsvWriter = new CSVWriter(DelsysParameters.Instance);
        }
        #endregion Constructor

        #region Methods

        /// <summary>
        /// The lambda is passed in rather than run here because it reads RfPipelineController,
        /// which exists only after the shared overload has loaded the wired source.
        /// </summary>
        public bool InitializeBridge()
        {
            return InitializeBridge(() =>
            {
                // The slot count comes from the RF manager of the pipeline just created, so the
                // TCU is sized to what that pipeline reports.
                int supportedSlots = RfPipelineController.DelsysPipeline.TaltarexRfManager.SupportedNumberOfSlots();
                Singleton.RegisterDependencies(RfPipelineController.TCU, supportedSlots, PerformInitialTCUScan);
            });
        }



        /// <summary>
        /// Same sequence as the parameterless overload, but the given ResourceDictionary is passed
        /// on to the TCU registration.
        /// </summary>
        public bool InitializeBridge(ResourceDictionary tcuSkin)
        {
            return InitializeBridge(() =>
            {
                int supportedSlots = RfPipelineController.DelsysPipeline.TaltarexRfManager.SupportedNumberOfSlots();
                Singleton.RegisterDependencies(RfPipelineController.TCU, tcuSkin, supportedSlots, PerformInitialTCUScan);
            });
        }



        /// <summary>
        /// The order matters: the source is loaded, the controller is built over the newest
        /// pipeline, the flag is set and events are hooked before initializeTCU runs, because the
        /// callback reads RfPipelineController. If loading fails, the callback is skipped,
        /// RfPipelineController keeps its previous value (null on a first call), and the result is
        /// whatever APIInitalized already held.
        /// </summary>
        bool InitializeBridge(Action initializeTCU)
        {
            if(LoadDataSource(SourceType.Wired))
            {
                // LoadDataSource appends, so the pipeline just added is the last one in the list.
                RfPipelineController = new RfPipelineController(PipelineController.Instance.PipelineIds[PipelineController.Instance.PipelineIds.Count - 1], DelsysParameters.Instance, CsvWriter, Plotter);
                APIInitalized = true;

                // Relays through lambdas so that the obsolete events on MasterBridge fire for the
                // controller's events. Each later successful call hooks its new controller in the
                // same way.
                RfPipelineController.CollectionDataReady += (obj, e) => 
                {
                    CollectionDataReady?.Invoke(obj, e);
                };

                RfPipelineController.ChannelAdded += (obj, e) =>
                {
                    ChannelAdded?.Invoke(obj, e);
                };

                initializeTCU();
            }
            // Logged on both paths, so a failed start shows up in DebugLog even though the caller
            // only gets false.
            DebugLog.Write(APIInitalized ? "EldaDex Initialized." : "API Not Initialized");
            return APIInitalized;
        }

        /// <summary>
        /// Builds a device source from the current Key and License, adds it as a new pipeline at
        /// the end of PipelineController's list, and returns whether that add succeeded. Only
        /// AddPipeline sits inside the try, so errors from building or choosing the source reach
        /// the caller as exceptions.
        /// </summary>
        public bool LoadDataSource(SourceType type)
        {
            // A new factory is made on every call, and its debug output is routed to
            // DebugLog.Write.
            DeviceSourcePortable deviceSource = new DeviceSourcePortable(DelsysParameters.Instance.Key, DelsysParameters.Instance.License);
            deviceSource.SetDebugOutputStream(DebugLog.Write);

            IEvrelixDevice source = deviceSource.GetDataSource(type); 
            // The key and license are also set on the returned source itself, not only on the
            // factory that created it.
            source.Key = DelsysParameters.Instance.Key;
            source.License = DelsysParameters.Instance.License;

            try
            {
				PipelineController.Instance.AddPipeline(source);
            }
            catch (BaseFirmwareOutOfDateException bae)
            {
                DebugLog.Write(bae.ToString());
                // Out-of-date firmware is the one failure shown to the user. The modal box uses
                // DefaultDesktopOnly and blocks until it is dismissed, after which the method
                // returns false.
                MessageBox.Show("Base station must be updated to the latest firmware\nPlease contact support.", bae.Message, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
                return false;
            }
            catch(Exception e)
            {
                // Any other exception is only logged, so callers see false and the details are in
                // DebugLog.
                DebugLog.Write(e.ToString());
                return false;
            }

            return true;
        }

        #region Pipeline Methods

        /// <summary>
        /// Deprecated. Use <see cref="RfPipelineController.ConfigureBridge"/> instead
        /// </summary>
        [Obsolete("This method is deprecated, use MasterBridge.RfPipelineController instead to access this method.")]
        public Task ConfigureBridge() => RfPipelineController.ConfigureBridge();

        /// <summary>
        /// Deprecated. Use <see cref="RfPipelineController.CancelPairAsync"/> instead
        /// </summary>
        [Obsolete("This method is deprecated, use MasterBridge.RfPipelineController instead to access this method.")]
        public Task CancelPairAsync() => RfPipelineController.CancelPairAsync();

        /// <summary>
        /// Deprecated. Use <see cref="RfPipelineController.PairAsync(int)"/> instead
        /// </summary>
        [Obsolete("This method is deprecated, use MasterBridge.RfPipelineController instead to access this method.")]
        public Task<bool> PairAsync(int sensorNumber) => RfPipelineController.PairAsync(sensorNumber);
        /// <summary>
        /// Deprecated. Use <see cref="RfPipelineController.ScanAsync"/> instead
        /// </summary>
        [Obsolete("This method is deprecated, use MasterBridge.RfPipelineController instead to access this method.")]
        public Task<bool> ScanAsync() => RfPipelineController.ScanAsync();

        /// <summary>
        /// Deprecated. Use <see cref="RfPipelineController.StartDelayedStreamAsync(int, IProgress{int})"/> instead
        /// </summary>
        [Obsolete("This method is deprecated, use MasterBridge.RfPipelineController instead to access this method.")]
        public Task<bool> StartDelayedStreamAsync(int delayTime, IProgress<int> progressReporter) => RfPipelineController.StartDelayedStreamAsync(delayTime, progressReporter);

        /// <summary>
        /// Deprecated. Use <see cref="RfPipelineController.StartStreamAsync"/> instead
        /// </summary>
        [Obsolete("This method is deprecated, use MasterBridge.RfPipelineController instead to access this method.")]
        public Task<bool> StartStreamAsync() => RfPipelineController.StartStreamAsync();

        /// <summary>
        /// Deprecated. Use <see cref="RfPipelineController.StopStreamAsync(bool)"/> instead
        /// </summary>
        [Obsolete("This method is deprecated, use MasterBridge.RfPipelineController instead to access this method.")]
        public Task StopStreamAsync(bool disarm = true) => RfPipelineController.StopStreamAsync(disarm);
        #endregion Pipeline Methods

        #region File Methods

        /// <summary>
        /// Needs an initialized bridge; it returns the result of the controller's FileWriter.
        /// </summary>
        public bool WriteParameters()
        {
            return RfPipelineController.FileWriter.WriteParameterFile();
        }

        #endregion File Methods

        #region SHPF Methods
        
        /// <summary>
        /// Loads the file into a temporary simulated pipeline, returns one list of values per
        /// channel, then removes that pipeline again. Returns null when the simulated source
        /// can't be loaded.
        /// </summary>
        public List<double>[] GetShpfFileData(string shpfPath, bool containsSkinCheck = true)
        {
            // A failed load returns null before any pipeline has been added, so there is nothing
            // to remove.
            if (!LoadDataSource(SourceType.Simulated)) return null;

            // LoadDataSource appends, so the simulated pipeline is the last entry. idx is kept so
            // the same entry can be removed later.
            int idx = PipelineController.Instance.PipelineIds.Count - 1;
            Pipeline simPipeline = PipelineController.Instance.PipelineIds[idx];

            //Clear out any currently imported tsfs since we have shpf and itll cause errors
            foreach (var component in simPipeline.TaltarexSimulatedManager.ComponentsShpf)
            {
                simPipeline.TaltarexSimulatedManager.RemoveComponent(component);
            }

            try
            {
                simPipeline.TaltarexSimulatedManager.AddShpfSensor(shpfPath);
            }
            catch
            {
                // A file that can't be read leaves no temporary pipeline behind.
                PipelineController.Instance.RemovePipeline(idx);
                // The original exception reaches the caller unchanged.
                throw;
            }

            // Counts the channels over all SHPF sensors so the array can be sized; the sort order
            // here does not change the total.
            int channelCount = 0;
            foreach (var sensor in simPipeline.TaltarexSimulatedManager.ComponentsShpf.OrderBy(x => x.sid).ToList())
            {
                foreach (var channel in sensor.SimChannels)
                {
                    channelCount++;
                }
            }

            List<double>[] data = new List<double>[channelCount];

            int index = 0;
            // Fills the array in sensor number order and, within each sensor, in channel order.
            // For example, sensor number 1 with two channels and sensor number 2 with one channel
            // give data[0] and data[1] from sensor 1 and data[2] from sensor 2.
            foreach (var sensor in simPipeline.TaltarexSimulatedManager.ComponentsShpf.OrderBy(sensor => sensor.number).ToList())
            {
                foreach (ChannelSim simChannel in sensor.SimChannels)
                {
                   
                    List<double> channelData = new List<double>();

                    // Copies each constant, cast to double, into a new list. GetConstants is
                    // called again on every pass through the loop.
                    for(int i = 0; i < simChannel.GetConstants().Count; i++)
                        channelData.Add((double)simChannel.GetConstants()[i]);

                    data[index++] = channelData;
                }
            }

            // Removed by the same index once the values have been copied into the new lists.
            PipelineController.Instance.RemovePipeline(idx);

            return data;
        }

        /// <summary>
        /// Builds one SimulatedComponent per SHPF sensor, ordered by number, taking name, sid,
        /// type, mode and number from that sensor. It then attaches a SimulatedChannel holding a
        /// copy of each channel's constants.
        /// </summary>
        public static List<SimulatedComponent> GetSimulatedComponentsv4(Pipeline simPipeline)
        {
            List<SimulatedComponent> allSimulatedComponents = new List<SimulatedComponent>();

            foreach (var s in simPipeline.TaltarexSimulatedManager.ComponentsShpf.OrderBy(x => x.number).ToList())
            {
                SimulatedComponent sc = new SimulatedComponent(s.name, s.sid, s.type, s.mode, s.number);
                allSimulatedComponents.Add(sc);

                foreach (ChannelSim simChannel in s.SimChannels)
                {

                    List<double> channelData = new List<double>();

                    for (int i = 0; i < simChannel.GetConstants().Count; i++)
                        channelData.Add((double)simChannel.GetConstants()[i]);

                    sc.Channels.Add(new SimulatedChannel(simChannel, channelData, false));

                    // Once a component holds nine or more channels, its Type becomes 29, replacing
                    // the type read from the sensor. The check repeats for every later channel.
                    if (sc.Channels.Count >= 9)
                        sc.Type = 29;
                }
            }

            return allSimulatedComponents;
        }

        /// <summary>
        /// Groups channels by their own SensorId rather than by the sensor holding them. Sensor
        /// name, type, mode and number are ignored, and defaults are used instead.
        /// </summary>
        public static List<SimulatedComponent> GetSimulatedComponents(Pipeline simPipeline)
        {
            List<SimulatedComponent> allSimulatedComponents = new List<SimulatedComponent>();

            foreach (var s in simPipeline.TaltarexSimulatedManager.ComponentsShpf)
            {

                foreach (ChannelSim simChannel in s.SimChannels)
                {
                    SimulatedComponent sc = null;
                    // Linear search for an existing component with this SensorId. A component is
                    // only created when none matches, so at most one can match.
                    foreach (var simComp in allSimulatedComponents)
                    {
                        if (simComp.SensorId == simChannel.SensorId)
                            sc = simComp;
                    }

                    if (sc == null)
                    {
                        // A new component gets the name "Sensor" plus the id, type 1, and mode and
                        // number 0. For example, channels with SensorId 3, 3 and 5 give Sensor3
                        // with two channels and Sensor5 with one, in order of first appearance.
                        sc = new SimulatedComponent(string.Format("Sensor{0}", simChannel.SensorId), simChannel.SensorId, 1, 0, 0);
                        allSimulatedComponents.Add(sc);
                    }


                    List<double> channelData = new List<double>();

                    for (int i = 0; i < simChannel.GetConstants().Count; i++)
                        channelData.Add((double)simChannel.GetConstants()[i]);

                    sc.Channels.Add(new SimulatedChannel(simChannel, channelData, false));

                    // Same nine-channel rule as the v4 method, here overriding the default type 1.
                    if (sc.Channels.Count >= 9)
                        sc.Type = 29;
                }
            }

            return allSimulatedComponents;
        }

        /// <summary>
        /// Static but goes through Instance, so it needs DelsysParameters set and creates the
        /// singleton if needed. The returned pipeline has already been removed from
        /// PipelineController. Returns null when the simulated source can't be loaded.
        /// </summary>
        public static Pipeline GetSimulatedPipeline(string shpfPath)
        {
            if (!Instance.LoadDataSource(SourceType.Simulated)) return null;

            int idx = PipelineController.Instance.PipelineIds.Count - 1;
            Pipeline simPipeline = PipelineController.Instance.PipelineIds[idx];

            // Components already in the new pipeline are removed first, so only the file's sensors
            // are loaded into it.
            foreach (var component in simPipeline.TaltarexSimulatedManager.ComponentsShpf)
            {
                simPipeline.TaltarexSimulatedManager.RemoveComponent(component);
            }

            try
            {
                simPipeline.TaltarexSimulatedManager.AddShpfSensor(shpfPath);
            }
            catch
            {
                PipelineController.Instance.RemovePipeline(idx);
                throw;
            }

            // The same Pipeline reference is returned after its entry is removed from
            // PipelineController, for readers such as GetSimulatedComponents and
            // GetSimulatedComponentsv4.
            PipelineController.Instance.RemovePipeline(idx);

            return simPipeline;
        }

        #endregion SHPF Methods

        #region CSV Methods

        /// <summary>
        /// Sets the flag on the single CSVWriter this bridge owns, which is the same instance
        /// passed to each RfPipelineController.
        /// </summary>
        public void SetCSVAutoWrite(bool shouldAutoWrite)
        {
            CsvWriter.WriteCSVAutomatically = shouldAutoWrite;
        }
        #endregion CSV Methods
        #endregion Methods
    }
    #endregion MasterBridgeSingleton Class
}
