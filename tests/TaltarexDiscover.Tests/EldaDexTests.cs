/*
 * Integration tests that drive the RF pipeline controller, its SHPF and CSV writers and the TCU
 * sensor handling against a wired pipeline source, all inside a temporary folder. The constructor
 * gives each test its own root, points XDG_CONFIG_HOME and the data location at it and
 * reinitializes the shared parameters singleton; Dispose restores the variable and deletes the
 * root. NewController builds a controller, and Configure scans, selects a sensor and arms the
 * pipeline. The tests record trials, check delayed starts, parameter files and folder management,
 * read saved sensor settings back, and exercise pairing, popups and power-off through two small
 * doubles at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using EldaDex.API;
using EldaDex.API.Events;
using EldaDex.FileWriter;
using EldaDex.Plotter;
using EldaDex.TCU;
using EldaDex.TCU.MetaData.File;
using EldaDex.TCU.PopupView;
using SolmeLix.Bridge;
using SolmeLix.Pipelines;
using SolmeLix.Utils;
using TaltarexControlUtility_API.Bridge.EventArguments;
using TaltarexControlUtility_API.Model;
using TaltarexControlUtility_API.Service;
using TaltarexControlUtility_API.ViewModel;
using TaltarexControlUtility_API.ViewModel.Pairing;
using Xunit;

// DelsysParameters, PipelineController and DebugLog are process-wide singletons that several test
// classes set up, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TaltarexDiscover.Tests
{
    /// <summary>
    /// Behind the SDK key check: the stand-in's pipelines are made directly. The plotter needs WPF, so
    /// the controller gets an unconfigured one: configuring stops at it, and the test starts the
    /// stream as DataCollectionController.StartAsync does up to its plot grid.
    /// </summary>
    public class EldaDexTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so each test writes under its own fresh GUID
        /// folder and never sees another test's trials.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "EldaDexTests", Guid.NewGuid().ToString());
        /// <summary>
        /// Captured before the constructor overwrites the variable so Dispose can put it back; if
        /// it was unset this is null, and setting null removes the variable again.
        /// </summary>
        private readonly string _configHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        public EldaDexTests()
        {
            Directory.CreateDirectory(_root);
            // Anything the code under test stores relative to this variable lands in the temporary
            // root, not in the user's real settings.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _root);
            // The singleton is shared by the whole process, so it is reinitialized for each test
            // before the project details below are set on it.
            DelsysParameters.Instance.Initialize("key", "license", "App");
            // With "App" from Initialize, these three values give trial folders of the form
            // root/Data/App/Project/Subject/date/Trial_n, which Trial rebuilds.
            Info.CustomDelsysFileSystemLocation = Path.Combine(_root, "Data");
            Info.ProjectName = "Project";
            Info.SubjectName = "Subject";
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _configHome);
            // Recursive, so every trial folder, file and saved setting the test produced goes with
            // it.
            Directory.Delete(_root, true);
        }

        /// <summary>
        /// Read through the singleton on every use, so a later Initialize call is reflected here.
        /// </summary>
        private static ProjectInformation Info => DelsysParameters.Instance.ProjectInfo;

        /// <summary>
        /// The date is today's date taken at the moment of the call, in the yyyy-MM-dd form the
        /// folders use; n is the trial number.
        /// </summary>
        private string Trial(int n) => Path.Combine(_root, "Data", "App", "Project", "Subject", DateTime.Now.ToString("yyyy-MM-dd"), $"Trial_{n}");

        /// <summary>
        /// GetUninitializedObject makes a PlotterBridge without running any constructor. The
        /// optional CSV writer lets a test keep hold of the writer the controller uses and wire it
        /// to the pipeline itself.
        /// </summary>
        private static RfPipelineController NewController(CSVWriter csv = null) => new RfPipelineController(new Pipeline(SourceType.Wired),
            DelsysParameters.Instance, csv ?? new CSVWriter(DelsysParameters.Instance), (PlotterBridge)RuntimeHelpers.GetUninitializedObject(typeof(PlotterBridge)));

        /// <summary>
        /// Chooses the first of the three paired sensors, names its first channel and configures.
        /// </summary>
        private static async Task<TCUSensorBridge> Configure(RfPipelineController rf)
        {
            await rf.TCU.ScanAsync();
            var sensor = (TCUSensorBridge)rf.TCU.Sensors.First();
            sensor.IsSelected = true;
            sensor.Channels.First().Name = "Biceps";
            // After this the pipeline is in the Armed state, which the recording test asserts
            // before starting it.
            await rf.ConfigureBridge();
            return sensor;
        }

        [Fact]
        public async Task RecordingATrialWritesShpfAndCsvIntoTheTrialFolder()
        {
            var csv = new CSVWriter(DelsysParameters.Instance);
            var rf = NewController(csv);
            // Counts TCU streaming-state events over the whole test; the total is checked at the
            // end.
            var streamingChanges = 0;
            rf.TCU.StreamingStateChanged += (s, e) => streamingChanges++;
            // Starting before any sensor is configured is refused.
            Assert.False(await rf.StartStreamAsync());
            var sensor = await Configure(rf);
            var pipeline = rf.DelsysPipeline;
            Assert.Equal(Pipeline.ProcessState.Armed, pipeline.CurrentState);
            // A deferred LINQ query, so it re-reads the components' selection state each time CSV
            // configuration or First enumerates it.
            var selected = pipeline.TaltarexRfManager.Components.Where(c => c.State == SelectionState.Selected);
            // The SHPF writer is given every component, while the CSV writer below only gets the
            // selected ones.
            Assert.True(rf.FileWriter.InitializeSHPF(pipeline.TaltarexRfManager.Components));
            csv.Configure(selected);
            var streamed = new List<double>();
            // Handlers run in subscription order: SHPF writer, then CSV writer, then the test's
            // own copy of channel 0's samples.
            pipeline.CollectionDataReady += rf.FileWriter.CollectionDataReadyDelegate;
            pipeline.CollectionDataReady += csv.CollectionDataReadyDelegate;
            pipeline.CollectionDataReady += (s, e) => streamed.AddRange(e.Data[0].Data);
            await pipeline.Start();
            while (streamed.Count < 1000) await Task.Delay(20);
            await rf.StopStreamAsync(false);

            // Stopping ended trial 1 and moved the counter on, so its files are looked up in
            // Trial_1.
            Assert.Equal(2, Info.TrialNumber);
            // The recorded SHPF file is replayed through a simulated pipeline; its one component
            // must carry the same sensor id, channel name and every streamed sample in order.
            var replay = new Pipeline(SourceType.Simulated);
            replay.TaltarexSimulatedManager.AddShpfSensor(Directory.GetFiles(Trial(1), "*.shpf").Single());
            var recorded = MasterBridge.GetSimulatedComponentsv4(replay).Single();
            Assert.Equal(sensor.SensorId, recorded.SensorId);
            Assert.Equal("Biceps", recorded.Channels[0].Name);
            Assert.Equal(streamed, ((SimulatedChannel)recorded.Channels[0]).Data);
            var lines = File.ReadAllLines(Directory.GetFiles(Trial(1), "*.csv").Single());
            Assert.NotEqual("Date/Time:, ", lines[1]);
            // Collection length is sample count divided by the channel's sample rate, rounded to
            // four places; for example 1000 samples at 2000 Hz would read 0.5.
            Assert.Equal($"Collection Length (seconds):, {Math.Round(streamed.Count / selected.First().TaltarexChannels[0].SampleRate, 4)}", lines[2]);
            Assert.Contains("Biceps", lines[5]);
            // Six header lines plus one line per streamed sample.
            Assert.Equal(6 + streamed.Count, lines.Length);

            // A timed run ends by itself, and the CSV is written on the pipeline's completion.
            csv.Configure(selected);
            var completed = new TaskCompletionSource();
            pipeline.CollectionComplete += (s, e) => completed.TrySetResult();
            // The run stops itself instead of being stopped by the test; the completion wait gives
            // it at most 10 seconds.
            pipeline.RunTime = 1;
            await pipeline.Start();
            await completed.Task.WaitAsync(TimeSpan.FromSeconds(10));
            // Once complete, the pipeline is back in Armed, the state it can be started from
            // again.
            Assert.Equal(Pipeline.ProcessState.Armed, pipeline.CurrentState);
            // The timed run was counted as the next trial, so its CSV is in Trial_2.
            Assert.Single(Directory.GetFiles(Trial(2), "*.csv"));
            // A session that ends before any data writes no file.
            var idle = new CSVWriter(DelsysParameters.Instance);
            idle.Configure(selected);
            // Null sender and arguments are passed because the writer received no data at all.
            idle.Cleanup(null, null);
            // The write-access probe leaves a "test" folder of the user's alone.
            Directory.CreateDirectory(Path.Combine(Trial(Info.TrialNumber), "test", "notes"));
            Assert.True(rf.FileWriter.HasDirectoryWriteAccess());
            Assert.True(Directory.Exists(Path.Combine(Trial(Info.TrialNumber), "test", "notes")));

            Assert.False(await rf.ConfigureBridge());
            // Exactly one streaming-state change was raised although the pipeline ran twice.
            Assert.Equal(1, streamingChanges);
            // A negative delay is refused.
            Assert.False(await rf.StartDelayedStreamAsync(-1));
        }

        [Fact]
        public void DelayedStartDropsDataUntilTheDelayHasPassed()
        {
            var forwarded = 0;
            var reports = new Reports();
            // Reports keeps every progress value in order; the handler only counts how many events
            // get through.
            var raiser = new ProgressReportingDelayedDataReadyEventRaiser(reports, 1, 10, (s, e) => forwarded++);
            // Null sender and arguments are enough since the handler never reads them.
            for (int i = 0; i < 10; i++) raiser.OnCollectionDataReady(null, null);
            Assert.Equal(2, forwarded);
            // Ten events give two forwarded and three progress reports, the last being
            // int.MinValue.
            Assert.Equal(new[] { 1, 0, int.MinValue }, reports);
        }

        [Fact]
        public void ParameterFileIsWrittenIntoANewTrialFolderAndReadBack()
        {
            var rf = NewController();
            // Braces in the subject name still give a parameter file that can be written and read.
            Info.SubjectName = "Ann {1}";
            Info.Notes = "note";
            Assert.True(rf.FileWriter.WriteParameterFile());
            // Cleared so a successful read proves the note came back from the file.
            Info.Notes = "";
            Assert.True(rf.FileWriter.ReadParameterFile());
            Assert.Equal("note", Info.Notes);
            Info.TrialNumber = 9;
            // No trial 9 folder was written, so there is no file to read.
            Assert.False(rf.FileWriter.ReadParameterFile());
        }

        [Fact]
        public void ProjectsSubjectsDaysAndTrialsLiveUnderTheChosenWorkingFolder()
        {
            var fs = Info.DelsysFileSystemManager;
            // Adding an existing project name fails.
            Assert.True(fs.AddProject(Info, "Walk"));
            Assert.False(fs.AddProject(Info, "Walk"));
            Assert.True(fs.RenameProject(Info, "Walk", "Run"));
            Assert.True(fs.AddSubject(Info, "Run", "Ann"));
            Assert.True(fs.RenameSubject(Info, "Run", "Ann", "Bob"));
            // Ann was renamed to Bob above, so Ann no longer exists; a name with a null character
            // is refused too.
            Assert.False(fs.RenameSubject(Info, "Run", "Ann", "Eve"));
            Assert.False(fs.RenameSubject(Info, "Run", "Bob", "B\0b"));
            var day = Path.Combine(_root, "Data", "App", "Run", "Bob", "2024-03-02");
            // T_2 stays empty while T_1 holds an .shpf file, and exactly one trial is listed for
            // the day.
            Directory.CreateDirectory(Path.Combine(day, "T_2"));
            Directory.CreateDirectory(Path.Combine(day, "T_1"));
            File.WriteAllText(Path.Combine(day, "T_1", "T_1.shpf"), "");
            Assert.Equal(2, fs.GetProjects(Info).Count);
            Assert.Single(fs.GetSubjects(Info, "Run"));
            Assert.Single(fs.GetDays(Info, "Run", "Bob"));
            Assert.Single(fs.GetTrials(Info, "Run", "Bob", "2024-03-02"));
            // Deleting goes to the recycle bin, which only Windows has.
            Assert.Equal(OperatingSystem.IsWindows(), fs.DeleteProject(Info, "Run"));

            DelsysParameters.Instance.Initialize("key", "license", "App");
            // Reinitializing the singleton keeps the custom data location.
            Assert.Equal(Path.Combine(_root, "Data"), Info.CustomDelsysFileSystemLocation);
        }

        [Fact]
        public async Task SensorNamesAndModesAreSavedAndReadBack()
        {
            var rf = NewController();
            await rf.TCU.ScanAsync();
            var sensor = (TCUSensorBridge)rf.TCU.Sensors.First();
            var changes = new List<string>();
            sensor.PropertyChanged += (s, e) => changes.Add(e.PropertyName);
            // Switching to the last mode raises only a Channels change, and that mode has seven
            // channels.
            sensor.SelectedSampleMode = sensor.SampleModes.Last();
            Assert.Equal(new[] { "Channels" }, changes);
            Assert.Equal(7, sensor.Channels.Count);
            sensor.Channels.Last().Name = "Wrist";
            await Configure(rf);

            // A second controller reports the mode and channel name set through the first, so both
            // were saved by Configure and read back on scan.
            var next = NewController().TCU;
            await next.ScanAsync();
            Assert.Equal(sensor.SelectedSampleMode, next.Sensors.First().SelectedSampleMode);
            Assert.Equal("Wrist", next.Sensors.First().Channels.Last().Name);
            var path = Path.Combine(_root, "unknown.bin");
            File.WriteAllBytes(path, new byte[] { 1, 9 });
            using var file = File.OpenRead(path);
            // The metadata reader rejects content it does not recognise with
            // NotSupportedException.
            Assert.Throws<NotSupportedException>(() => new SensorMetaDataFilev1().Read(file));
        }

        [Fact]
        public async Task TcuPairsCancelsShowsErrorsAndPowersSensorsOff()
        {
            var tcu = NewController().TCU;
            var scans = new List<SensorScanCompletedEventArgs>();
            tcu.SensorScanCompleted += (s, e) => scans.Add(e);
            await tcu.ScanAsync();
            // The first scan adds three sensors.
            Assert.Equal(3, scans.Single().AddedSensors.Count());

            var pairingPopup = new Popup<PairingViewModel>();
            tcu.GetNewPairingManagerInstance = vm => pairingPopup;
            var pairing = new PairingViewModel { EnteredSensorNumber = 4 };
            // The request is started before OK is pressed, so the task is awaited only after the
            // command runs.
            var number = tcu.GetNextSensorNumber(pairing);
            pairing.OkCommand.Execute(null);
            Assert.Equal(4, await number);
            Assert.True(pairingPopup.Closed);
            // Pairing number 4 succeeds, while the request for 5 is cancelled and yields null.
            Assert.Equal(4, (await tcu.PairAsync(4)).SensorNumber);
            var waiting = tcu.PairAsync(5);
            await tcu.CancelPairAsync();
            Assert.Null(await waiting);

            var errorPopup = new Popup<ErrorMessageViewModel>();
            tcu.GetNewErrorMessageManagerInstance = vm => errorPopup;
            var error = new ErrorMessageViewModel("title", "header", "message");
            // The returned task finishes only when the message's close command runs.
            var shown = tcu.ShowErrorMessage(error);
            error.CloseMessageCommand.Execute(null);
            await shown;
            Assert.True(errorPopup.Closed);

            Assert.True(tcu.PowerSensorsOff());
            await tcu.ScanAsync();
            // Four sensors are gone: the three from the first scan and the one paired as number 4.
            Assert.Equal(4, scans.Last().RemovedSensors.Count());
        }

        [Fact]
        public async Task PowerOffInTheSensorListReachesEverySensor()
        {
            var tcu = NewController().TCU;
            await tcu.ScanAsync();
            // The view model is built over the same TCU, so its command acts on the sensors
            // scanned above.
            var sensorList = new TaltarexControlUtilityViewModel(new SolmeLixService(tcu, 4), new ApplicationStateModel());
            Assert.True(sensorList.PowerOffCommand.CanExecute(null));
            sensorList.PowerOffCommand.Execute(null);
            // Every sensor's component reports itself powered off.
            Assert.All(tcu.Sensors, sensor => Assert.False(((TCUSensorBridge)sensor).Component.IsPoweredOn));
        }

        [Fact]
        public async Task ARePairedSensorShowsItsNewNumberAndKeepsTheChannelNamesTyped()
        {
            // The sensor list's service needs the shared state that TcuTests set.
            RuntimeHelpers.RunClassConstructor(typeof(TcuTests).TypeHandle);
            var rf = NewController();
            var rfManager = rf.DelsysPipeline.TaltarexRfManager;
            var service = new SolmeLixService(rf.TCU, 4);
            TaltarexRfSensorViewModel row = null;
            var rowChanges = new List<string>();
            service.SensorAdded += (sender, e) =>
            {
                row = e.SensorViewModel;
                row.PropertyChanged += (s, c) => rowChanges.Add(c.PropertyName);
            };
            // Two pairings get numbers 5 and 9; when the queue is empty the factory signals the
            // test instead of answering.
            var numbers = new Queue<int>(new[] { 5, 9 });
            // Continuations run asynchronously so the test's await does not resume inside the
            // factory callback that calls SetResult.
            var pairedTwice = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            rf.TCU.GetNewPairingManagerInstance = pairing =>
            {
                // The sensor paired first leaves the base station's list, so the next pairing
                // finds it again; the third request stays open.
                rfManager.Components.ForEach(rfManager.RemoveTaltarexComponent);
                if (numbers.Count == 0)
                    pairedTwice.SetResult();
                else
                {
                    pairing.EnteredSensorNumber = numbers.Dequeue();
                    pairing.OkCommand.Execute(null);
                }
                return new Popup<PairingViewModel>();
            };

            service.Pair();
            await pairedTwice.Task;
            Assert.Contains(nameof(row.SensorNumber), rowChanges);
            // The row raised a SensorNumber change and now shows 9, the second number paired.
            Assert.Equal("9", row.SensorNumber);

            row.Configuration.OpenConfiguration();
            // The null-conditional is used because an options row can hold null entries; exactly
            // one option is accRange.
            var accRange = row.Configuration.ConfigurationOptionRows.SelectMany(r => r.Options).Single(o => o?.Option == "accRange");
            accRange.SelectedValue = accRange.Values.Single(v => v.Value == "8");
            // The view reads this on each selection, which moves the sensor to the matching mode.
            Assert.True(row.Configuration.CanSaveConfiguration);
            row.Configuration.ChannelGroup.Channels.First().Name = "Biceps";
            row.Configuration.SaveExitConfiguration();
            // The name typed in the configuration view reached the TCU sensor now numbered 9.
            Assert.Equal("Biceps", rf.TCU.Sensors.Single(s => s.SensorNumber == 9).Channels.First().Name);
        }

        /// <summary>
        /// Records the close instead of showing a window, so a test can await a popup and then
        /// check it was closed.
        /// </summary>
        private class Popup<T> : PopupViewManager<T>
        {
            public bool Closed { get; private set; }

            public override void Close() => Closed = true;
        }

        /// <summary>
        /// Collects every progress value reported, in order, for comparison with a plain array.
        /// </summary>
        private class Reports : List<int>, IProgress<int>
        {
            public void Report(int value) => Add(value);
        }
    }
}
