/*
 * Turns sensor samples into a delimited text file in two ways. During a live collection, the base
 * writer hands batches to ServeDataToWriter, which appends them per channel, and Cleanup writes
 * the file when the collection-complete event arrives. For a stored .shpf trial, WriteCSVFromSHPF
 * loads the pipeline and its data, drops hidden channels with CleanData and writes at once. Both
 * paths first fill _fileHeaders through Configure. Sensor order there must match the order of the
 * data columns, because WriteDataToFile pairs headers and columns by position. The headers are
 * cleared before a conversion and after a live write, since keys can't repeat.
 */
using SolmeLix.Bridge;
using SolmeLix.Components.TaltarexRf;
using SolmeLix.Events;
using SolmeLix.Pipelines;
using EldaDex.FileWriter.Abstract;
using EldaDex.FileWriter.Utility;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace EldaDex.FileWriter
{
    /// <summary>
    /// GetNextFilePath, Initialize, IsInitialized and CleanUp come from DelsysFileWriter, which is
    /// also given the ".csv" extension.
    /// </summary>
    public class CSVWriter : DelsysFileWriter
    {
        public bool WriteCSVAutomatically {get;set;} = true;
        /// <summary>
        /// One list per output column, in header order; lists may differ in length, and the writer
        /// leaves empty cells where a short one runs out.
        /// </summary>
        private List<double>[] _data;
        /// <summary>
        /// Each key becomes a sensor's header cell; its entry holds that sensor's mode text and
        /// column names.
        /// </summary>
        private Dictionary<string, SensorMeta> _fileHeaders = new Dictionary<string, SensorMeta>();
        /// <summary>
        /// True until the first live batch arrives and sets up _data and the file path; Cleanup
        /// sets it back to true.
        /// </summary>
        private bool _shouldInitDataStore;
        /// <summary>
        /// _fileinfo is the date/time text for the header: the .shpf creation time when converting,
        /// or the clock time of the first batch when live.
        /// </summary>
        private string _filePath, _fileinfo;
        /// <summary>
        /// Seconds written in the header: the sample count of the first column divided by a sample
        /// rate.
        /// </summary>
        private double collection_time_s;
        /// <summary>
        /// Rate of the first channel of the first live sensor added; Cleanup divides by it.
        /// </summary>
        private double _liveSampleRate;

        public CSVWriter(DelsysParameters delsysParameters) : base(".csv", delsysParameters)
        {
            _shouldInitDataStore = true;
        }


       

        /// <summary>
        /// Must run before Configure is given the same sensors again, because Dictionary.Add throws
        /// on a key that already exists.
        /// </summary>
        public void ClearMetaData()
        {
            _fileHeaders.Clear();
        }

        /// <summary>
        /// Adds one header entry per sensor in the given order, then calls the base Initialize;
        /// Cleanup checks IsInitialized before it writes.
        /// </summary>
        public void Configure(IEnumerable<SensorTaltarexRf> components)
        {
            foreach (var component in components)
            {
                AddChannelMetadata(component);
            }

            Initialize();
        }
        /// <summary>
        /// Same as the live overload, for components read back from a .shpf file.
        /// </summary>
        public void Configure(IEnumerable<SimulatedComponent> components)
        {
            foreach (var component in components)
            {
                AddChannelMetadata(component);
            }

            Initialize();
        }
        private void AddChannelMetadata(SensorTaltarexRf sensor)
        {
            // Every channel of the sensor is named, with no display filter.
            List<string> names = new List<string>();
            foreach(var chan in sensor.TaltarexChannels)
            { names.Add(chan.Name);
            }
            // As in CleanData, the first sensor's first channel gives the rate for the collection
            // length.
            if (_fileHeaders.Count == 0) _liveSampleRate = sensor.TaltarexChannels[0].SampleRate;
            // Key example: a sensor named Left with Sid 12 becomes "Left (12)"; a second sensor
            // with the same name and Sid makes this Add throw.
            _fileHeaders.Add(sensor.FriendlyName + " (" + sensor.Properties.Sid.ToString() + ")", new SensorMeta(names, sensor.Configuration.SampleMode.ToString()));
        }

        private void AddChannelMetadata(SimulatedComponent sc)
        {
            List<string> names = new List<string>();
            var channels = sc.Channels;
            foreach (var chan in channels)
            {
                // Only channels marked for display are named, matching the columns CleanData
                // keeps; each name carries its rounded rate, e.g. 1925.93 becomes "(1926Hz)".
                if (chan.DisplayChannel)
                    names.Add(chan.Name + " (" + Math.Round(chan.SampleRate) + "Hz)");
            }
            _fileHeaders.Add(sc.Name + " (" + sc.SensorId.ToString() + ")", new SensorMeta(names, sc.Mode));
        }

        /// <summary>
        /// Converts only when exactly one matching .shpf exists; returns false when none or several
        /// match, when the file can't be loaded, or when no data is read.
        /// </summary>
        public bool WriteCSVFromSHPF(string projectName, string subjectName, string day, string trialName, string csvPath = "")
        {
            // Clears headers left by an earlier conversion so Configure can add the same sensors
            // again.
            ClearMetaData();
            DelsysFileSystemManager sysManager = DelsysParameters.Instance.ProjectInfo.DelsysFileSystemManager;
            ProjectInformation projectInfo = DelsysParameters.Instance.ProjectInfo;

            string[] filepaths = sysManager.GetFiles(projectInfo, projectName, subjectName, day, trialName, ".shpf");
            if(filepaths.Length == 1 && System.IO.File.Exists(filepaths[0]))
            {
                Pipeline pipeline = MasterBridge.GetSimulatedPipeline(filepaths[0]);
                if (pipeline == null) return false;
                // The header date is the source file's creation time.
                _fileinfo = System.IO.File.GetCreationTime(filepaths[0]).ToString();

                // Files reporting a version above 3 are read with the v4 component reader, others
                // with the older one; the version is kept on MasterBridge as shared state.
                MasterBridge.CurrentSHPFVersion = pipeline.TaltarexSimulatedManager.GetShpfVersion();
                List<SimulatedComponent> sensorComponents = (MasterBridge.CurrentSHPFVersion > 3) ? MasterBridge.GetSimulatedComponentsv4(pipeline) : MasterBridge.GetSimulatedComponents(pipeline);
                Configure(sensorComponents);
                // The returned lists may include hidden channels, which CleanData removes.
                var data = MasterBridge.Instance.GetShpfFileData(filepaths[0], false);

                if (data != null)
                {
                    // Without an explicit path, the CSV goes beside the source with the extension
                    // swapped, e.g. trial1.shpf becomes trial1.csv.
                    _filePath = (csvPath == "")? filepaths[0].Replace(".shpf", ".csv"): csvPath;
                    _data = CleanData(data, sensorComponents);
                    WriteDataToFile();
                    // Releases the base writer's state after this one-shot write; the branch with
                    // no data does the same.
                    CleanUp();

                    return true;
                }
                CleanUp();
            }

            return false;
        }
        /// <summary>
        /// Only resolves the trial folder through the project's file system manager; nothing is
        /// read or written.
        /// </summary>
        public string GetTrialDirectoryPath(string projectName, string subjectName, string dayName, string trialName)
        {
            DelsysFileSystemManager sysManager = DelsysParameters.Instance.ProjectInfo.DelsysFileSystemManager;
            return sysManager.GetTrialPath(DelsysParameters.Instance.ProjectInfo, projectName, subjectName, dayName, trialName);
        }







        /// <summary>
        /// Keeps only the displayable channels, assuming data holds one list per channel in the
        /// order of the components and their Channels. It also sets collection_time_s from the
        /// first list and the first component's first channel: 4000 samples at 2000 Hz gives 2 s.
        /// </summary>
        private List<double>[] CleanData(List<double>[] data, List<SimulatedComponent> simulatedComponents)
        {
            collection_time_s = data[0].Count / simulatedComponents[0].Channels[0].SampleRate;

            int numberOfDisplayableChannels = 0;
            foreach (var simulatedComponent in simulatedComponents)
            {
                foreach (var channel in simulatedComponent.Channels)
                {
                    if (channel.DisplayChannel)
                    {
                        numberOfDisplayableChannels++;
                    }
                }
            }

            // When the counts already match, the data is taken as filtered and returned unchanged.
            if (data.Length == numberOfDisplayableChannels)
            {
                return data;
            }
            else
            {
                
                List<double>[] cleanedData = new List<double>[numberOfDisplayableChannels];

                int loadedDataIndex = 0;
                int cleanedDataIndex = 0;
                foreach (var simulatedComponent in simulatedComponents)
                {
                    foreach (var channel in simulatedComponent.Channels)
                    {
                        // The read index advances for every channel, shown or not, so a hidden
                        // column is skipped without shifting later ones: with channels shown,
                        // hidden, shown, data[0] and data[2] become cleaned[0] and cleaned[1].
                        List<double> dataToAdd = data[loadedDataIndex++];
                        if (channel.DisplayChannel)
                        {
                            cleanedData[cleanedDataIndex++] = dataToAdd;

                        }
                    }

                    
                }
                return cleanedData;
            }
        }

        #region Event Handlers

        /// <summary>
        /// The base writer calls this once per batch, with one inner list per channel. Later
        /// batches are appended by position, so each must list the channels in the same order as
        /// the first.
        /// </summary>
        protected override bool ServeDataToWriter(List<List<double>> data)
        {
            if (_shouldInitDataStore)
            {
                // The path and date are taken at the first batch, not at write time.
                _filePath = GetNextFilePath();
                _fileinfo = DateTime.Now.ToString();
                _data = new List<double>[data.Count];
                for (int i = 0; i < data.Count; i++)
                {
                    _data[i] = new List<double>();
                }
                _shouldInitDataStore = false;
            }
            for (int i = 0; i < data.Count; i++)
            {
                _data[i].AddRange(data[i]);
            }
            
            return true;
        }

        private void WriteDataToFile()
        {
            // A comma decimal separator would clash with comma-separated columns, so such cultures
            // get "; " instead; values are still formatted with the current culture through
            // ToString.
            var numberDecimalSeparator = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            var separator = ", ";
            if(numberDecimalSeparator == ",")
            {
                separator = "; ";
            }
            // StreamWriter creates or overwrites the file at _filePath, even when nothing ends up
            // written.
            using (StreamWriter sw = new StreamWriter(_filePath))
            {
                bool wroteHeader = false;
                int rows = 0;
                string appInfo = DelsysParameters.Instance.ProjectInfo.ApplicationName 
                    + " (" + DelsysParameters.Instance.ProjectInfo.ApplicationVersion + ")";
                if(_data != null)
                {
                    // The row count is the length of the longest column.
                    foreach (var channelData in _data)
                    {
                        if (channelData.Count > rows)
                            rows = channelData.Count;
                    }


                    for (int row = 0; row < rows; row++)
                    {
                        // The header goes out once, just before the first data row, so a store
                        // with no rows leaves an empty file.
                        if (!wroteHeader)
                        {
                            var line1 = "";
                            var line2 = "";
                            var line3 = "";
                            // A sensor's name and mode fill only the cell above its first channel,
                            // and blanks fill the rest of its group; two channels give "A (1), , "
                            // then "sensor mode: M, , " then "c1, c2, ", each line ending in a
                            // separator.
                            foreach (var sensorName in _fileHeaders.Keys)
                            {
                                bool wroteSensorName = false;
                                foreach (var name in _fileHeaders[sensorName].channelNames)
                                {
                                    if (!wroteSensorName)
                                    {
                                        line1 += sensorName + separator;
                                        line2 += "sensor mode: " + _fileHeaders[sensorName].mode + separator; 
                                        wroteSensorName = true;
                                    }
                                    else
                                    {
                                        line2 += separator;
                                        line1 += separator;
                                    }
                                    line3 += name + separator;
                                }
                            }
                            

                            // The six header lines are skipped when no channel names exist; the
                            // data rows still follow.
                            if (line1 != "" && line3 != "")
                            {
                                sw.WriteLine("Application:" + separator + appInfo);
                                sw.WriteLine("Date/Time:" + separator + _fileinfo);
                                // Rounded to four decimals, e.g. 2.000488 becomes 2.0005.
                                sw.WriteLine("Collection Length (seconds):" + separator + Math.Round(collection_time_s, 4));
                                sw.WriteLine(line1);
                                sw.WriteLine(line2);
                                sw.WriteLine(line3);

                            }

                            wroteHeader = true;
                        }

                        var rowString = "";
                        var columns = 0;
                        foreach (var channelData in _data)
                        {
                            if (row < channelData.Count)
                            {
                                rowString += channelData[row].ToString();
                            }

                            // No separator after the last column, unlike the header lines.
                            if (columns != _data.Length - 1)
                            {
                                rowString += separator;
                            }

                            columns++;
                        }
                        sw.WriteLine(rowString);
                    }
                }                
                
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Writes only when Configure ran and data arrived since; afterwards the next
        /// ServeDataToWriter starts a fresh store and file path.
        /// </summary>
        internal void Cleanup(object sender, CollectionCompleteEvent e)
        {
            if (IsInitialized)
            { 
                // A session without data has no file path of its own, so nothing is written.
                if (!_shouldInitDataStore)
                {
                    // Live length: the first column's sample count over the first sensor's rate,
                    // e.g. 6000 / 2000 = 3 s.
                    if (_data != null) collection_time_s = _data[0].Count / _liveSampleRate;
                    WriteDataToFile();
                }
                ClearMetaData();
                _shouldInitDataStore = true;
                CleanUp();
            }
        }
        #endregion
    }
    /// <summary>
    /// Header data for one sensor: its mode text and column names. The list passed in is kept by
    /// reference, not copied.
    /// </summary>
    class SensorMeta
    {
        public string mode;
        public List<string> channelNames;
                   
        public SensorMeta(List<string> chanNames, string sensorMode)
        {
            mode = sensorMode;
            channelNames = chanNames;
        }
    }
}
