// Stand-in for the device SDK: a data pipeline, live (simulated base station) or replaying an SHPF file.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using SolmeLix.Channels.Simulated;
using SolmeLix.Channels.Taltarex;
using SolmeLix.Components.Simulated;
using SolmeLix.Components.TaltarexRf;
using SolmeLix.Events;
using SolmeLix.Transforms;

namespace SolmeLix.Pipelines
{
    /// <summary>
    /// Streams frames of 13.5 ms from a worker thread: each CollectionDataReady event carries
    /// GetFrameThroughput() frames, one TransformData per channel of the armed sensors in order. A
    /// live pipeline streams a sine per channel; a replay pipeline streams its file block by block.
    /// </summary>
    public class Pipeline
    {
        /// <summary>
        /// Length of one frame in seconds.
        /// </summary>
        internal const double FrameLength = 0.0135;
        private const int LiveFrameThroughput = 10;

        private readonly SourceType _sourceType;
        private readonly object _stateLock = new object();
        private List<SensorTaltarexRf> _armedSensors = new List<SensorTaltarexRf>();
        private List<SensorSimShpf> _armedShpfSensors = new List<SensorSimShpf>();
        private CancellationTokenSource _stopSource;
        private Task _streamTask;
        private int _runTime;

        public enum ProcessState
        {
            Idle,
            Armed,
            Streaming,
            Stopping
        }

        /// <summary>
        /// Wired: the simulated base station with its sensors. Simulated: an empty replay pipeline,
        /// filled by TaltarexSimulatedManager.AddShpfSensor.
        /// </summary>
        public Pipeline(SourceType sourceType) : this(sourceType, null)
        {
        }

        /// <summary>
        /// A replay pipeline whose Scan() reads the file's sensors.
        /// </summary>
        public Pipeline(string shpfPath) : this(SourceType.Simulated, shpfPath)
        {
        }

        private Pipeline(SourceType sourceType, string shpfPath)
        {
            _sourceType = sourceType;
            TaltarexRfManager = new TaltarexRfManager(sourceType == SourceType.Wired);
            TaltarexSimulatedManager = new TaltarexSimulatedManager(shpfPath);
            if (sourceType == SourceType.Wired)
            {
                DataSourceInfo.Add(new Dictionary<string, string> { { "Firmware Version", "2.4.1" }, { "Base ID", "10245" } });
            }
        }

        public event EventHandler<ComponentDataReadyEventArgs> CollectionDataReady;

        public event EventHandler<CollectionCompleteEvent> CollectionComplete;

        public TaltarexRfManager TaltarexRfManager { get; }

        public TaltarexSimulatedManager TaltarexSimulatedManager { get; }

        public TransformManager TransformManager { get; } = new TransformManager();

        /// <summary>
        /// One entry per base station: "Firmware Version" and "Base ID". Empty for a replay pipeline.
        /// </summary>
        public List<Dictionary<string, string>> DataSourceInfo { get; } = new List<Dictionary<string, string>>();

        public ProcessState CurrentState { get; private set; } = ProcessState.Idle;

        /// <summary>
        /// Seconds the next Start() streams before stopping by itself; used by that run only.
        /// </summary>
        public int RunTime
        {
            set => _runTime = value;
        }

        public int GetFrameThroughput()
        {
            return _sourceType == SourceType.Wired ? LiveFrameThroughput : TaltarexSimulatedManager.FrameThroughput;
        }

        /// <summary>
        /// Live: finds the paired sensors in range, then raises ComponentScanComplete. Replay: reads
        /// the pipeline's file into ComponentsShpf.
        /// </summary>
        public Task<bool> Scan()
        {
            return Task.Run(() =>
            {
                if (_sourceType == SourceType.Wired)
                {
                    TaltarexRfManager.Scan();
                }
                else
                {
                    TaltarexSimulatedManager.Scan();
                }
                return true;
            });
        }

        /// <summary>
        /// Starts streaming an armed pipeline; false if it is not armed.
        /// </summary>
        public Task<bool> Start()
        {
            if (CurrentState != ProcessState.Armed)
            {
                return Task.FromResult(false);
            }
            int eventLimit = _runTime > 0 ? (int)Math.Ceiling(_runTime / (GetFrameThroughput() * FrameLength)) : int.MaxValue;
            _runTime = 0;
            _stopSource = new CancellationTokenSource();
            CurrentState = ProcessState.Streaming;
            CancellationToken stopToken = _stopSource.Token;
            _streamTask = Task.Factory.StartNew(() => Stream(eventLimit, stopToken), TaskCreationOptions.LongRunning);
            return Task.FromResult(true);
        }

        /// <summary>
        /// Ends the stream and waits until CollectionComplete has been raised; false if not streaming.
        /// </summary>
        public async Task<bool> Stop()
        {
            lock (_stateLock)
            {
                if (CurrentState != ProcessState.Streaming)
                {
                    return false;
                }
                CurrentState = ProcessState.Stopping;
            }
            _stopSource.Cancel();
            await _streamTask;
            return true;
        }

        public Task DisarmPipeline()
        {
            _armedSensors = new List<SensorTaltarexRf>();
            _armedShpfSensors = new List<SensorSimShpf>();
            CurrentState = ProcessState.Idle;
            return Task.CompletedTask;
        }

        internal void Arm(List<SensorTaltarexRf> sensors)
        {
            _armedSensors = sensors;
            CurrentState = ProcessState.Armed;
        }

        internal void ArmReplay()
        {
            _armedShpfSensors = TaltarexSimulatedManager.ComponentsShpf;
            CurrentState = ProcessState.Armed;
        }

        /// <summary>
        /// Raises one event per GetFrameThroughput() x 13.5 ms until stopped, the run time is up or the
        /// file has no more blocks; then raises CollectionComplete.
        /// </summary>
        private void Stream(int eventLimit, CancellationToken stopToken)
        {
            double periodMs = GetFrameThroughput() * FrameLength * 1000;
            Stopwatch clock = Stopwatch.StartNew();
            try
            {
                for (int index = 0; index < eventLimit; index++)
                {
                    int waitMs = (int)Math.Max(0, (index + 1) * periodMs - clock.ElapsedMilliseconds);
                    if (stopToken.WaitHandle.WaitOne(waitMs))
                    {
                        break;
                    }
                    TransformData[] frame = _sourceType == SourceType.Wired ? GetLiveFrame(index) : GetReplayFrame(index);
                    if (frame == null)
                    {
                        break;
                    }
                    CollectionDataReady?.Invoke(this, new ComponentDataReadyEventArgs(frame));
                }
            }
            finally
            {
                lock (_stateLock)
                {
                    CurrentState = ProcessState.Armed;
                }
                CollectionComplete?.Invoke(this, new CollectionCompleteEvent());
            }
        }

        /// <summary>
        /// A sine per channel: amplitude a tenth of the channel's range, 1 Hz for the first channel,
        /// 1 Hz more for each next one.
        /// </summary>
        private TransformData[] GetLiveFrame(int index)
        {
            var frame = new List<TransformData>();
            foreach (SensorTaltarexRf sensor in _armedSensors)
            {
                foreach (ChannelTaltarex channel in sensor.TaltarexChannels)
                {
                    int count = channel.SamplesPerFrame * GetFrameThroughput();
                    double frequency = frame.Count + 1;
                    var values = new List<double>(count);
                    for (int i = 0; i < count; i++)
                    {
                        double time = ((double)index * count + i) / channel.SampleRate;
                        values.Add(channel.MaxValue / 10 * Math.Sin(2 * Math.PI * frequency * time));
                    }
                    frame.Add(new TransformData(values, new List<bool>(new bool[count])));
                }
            }
            return frame.ToArray();
        }

        /// <summary>
        /// Block index of the file; null once a channel has no full block left.
        /// </summary>
        private TransformData[] GetReplayFrame(int index)
        {
            var frame = new List<TransformData>();
            foreach (SensorSimShpf sensor in _armedShpfSensors)
            {
                foreach (ChannelSim channel in sensor.SimChannels)
                {
                    int start = index * channel.Width;
                    if (start + channel.Width > channel.GetConstants().Count)
                    {
                        return null;
                    }
                    frame.Add(new TransformData(channel.GetConstants().GetRange(start, channel.Width), new List<bool>(new bool[channel.Width])));
                }
            }
            return frame.ToArray();
        }
    }
}
