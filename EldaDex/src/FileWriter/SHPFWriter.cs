/*
 * Writes a trial's RF sensor stream to an .shpf file and keeps the trial's text parameter files.
 * InitializeSHPF picks the next file path and builds component and channel descriptions from the
 * allocated sensors. On success it marks the base writer initialized, so incoming batches flow
 * through ServeDataToWriter, and Finish releases the writer and clears that state.
 * WriteParameterFile records each report file under its trial and report numbers in the project
 * information, and ReadParameterFile later uses that record to find and reload the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SolmeLix.Bridge;
using SolmeLix.Channels.Taltarex;
using SolmeLix.Components;
using SolmeLix.Components.TaltarexRf;
using SolmeLix.Utils;
using EldaDex.API;
using EldaDex.FileWriter.Abstract;
using EldaDex.Utility;
using FileWritingUtility;

namespace EldaDex.FileWriter {


    public class SHPFWriter : DelsysFileWriter {
        /// <summary>
        /// Holds every path handed to the SHPF writer, in order, including paths whose
        /// initialization returned false.
        /// </summary>
        private readonly List<string> _shpfFileHistory;
        private readonly RfPipelineController _pipelineController;

        private ShpfWriter shpfWriter;

        internal SHPFWriter(DelsysParameters delsysParameters, 
                            RfPipelineController pipelineController) : base(".shpf", delsysParameters) {
            _shpfFileHistory = new List<string>();
            _pipelineController = pipelineController;
        }

        /// <summary>
        /// Throws InvalidOperationException until InitializeSHPF has run at least once.
        /// </summary>
        public string LastShpfFilePath => _shpfFileHistory.Last();

        protected override bool ServeDataToWriter(List<List<double>> data) {
            // Reached only after Initialize has run, so shpfWriter is already set.
            return shpfWriter.AddData(data);
        }

        /// <summary>
        /// Needs a successful InitializeSHPF first, because otherwise the base CleanUp throws when
        /// the state is already uninitialized.
        /// </summary>
        internal void Finish() {
            shpfWriter?.CleanUp();
            CleanUp();
        }

        internal bool InitializeSHPF(List<SensorTaltarexRf> rfComponents) {
            string filePath = GetNextFilePath();
            
            shpfWriter = new ShpfWriter(filePath,
                _pipelineController.DelsysPipeline.GetFrameThroughput(),
                4L,
                1L,
                _delsysParameters.ProjectInfo.SubjectName,
                "operatorName",
                "testCfgName",
                "testRunName",
                "setRunName",
                "repRunName",
                _delsysParameters.ProjectInfo.Notes);

            // The path is recorded before initialize runs, so it stays in the history even if that
            // call fails.
            _shpfFileHistory.Add(filePath);
           
            // Components and channels are both built from the allocated sensors, so the two line up.
            var init = shpfWriter.initialize(GetComponentParams(GetAllocatedComponents(rfComponents)),
                GetChannelParams(GetAllocatedComponents(rfComponents)));
           
            // Initialize runs only on success. Calling InitializeSHPF again after a success,
            // without Finish in between, throws from the base state check.
            if (init) Initialize();
            return init;
        }

        /// <summary>
        /// Keeps the original order and drops sensors in any other selection state.
        /// </summary>
        private List<SensorTaltarexRf> GetAllocatedComponents(List<SensorTaltarexRf> original)
        {
            var allocated = new List<SensorTaltarexRf>();
            
            foreach (var comp in original)
            {
                if (comp.State == SelectionState.ALLOCATED)
                {
                    allocated.Add(comp);   
                }
            }
            
            return allocated;
        }

        internal bool ReadParameterFile() {
            try {
                ProjectInformation info = _delsysParameters.ProjectInfo;
                using StreamReader file = new StreamReader(info.TrialLocationHistory[info.TrialNumber][info.ReportNumber]);
                info.ProjectName = file.ReadLine();
                info.SubjectName = file.ReadLine();
                // The third line is written as "Trial N", so the second space-separated token is
                // N: "Trial 4" gives 4.
                info.TrialNumber = int.Parse(file.ReadLine().Split(' ')[1]);
                info.Notes = file.ReadLine();
                
                while (!file.EndOfStream) {
                    // Remaining lines are appended to ProgramSpecificData, which is not cleared
                    // first.
                    info.ProgramSpecificData.Add(file.ReadLine());
                }
                return true;
            } catch (Exception e) {
                DebugLog.Write("Failed to open last ParameterFile in " + GetTrialDirectoryPath(_delsysParameters) +
                    " | Error:");
                DebugLog.Write(e.ToString());
            }
            return false;
        }

        internal bool WriteParameterFile() {            
            string trialDirectory = GetTrialDirectoryPath(_delsysParameters);            
            Directory.CreateDirectory(trialDirectory);
            var parameterFileNameFormat = "Report{0}.param";
            var info = _delsysParameters.ProjectInfo;
            var paramFilePath = Path.Combine(trialDirectory,
                    string.Format(parameterFileNameFormat, info.ReportNumber++));
            
            using (StreamWriter parameterFile = new StreamWriter(paramFilePath)) {
                ProjectInformation data = _delsysParameters.ProjectInfo;                
                parameterFile.WriteLine(data.ProjectName);
                parameterFile.WriteLine(data.SubjectName);
                parameterFile.WriteLine("Trial " + data.TrialNumber);
                parameterFile.WriteLine(data.Notes);
                foreach (var programSpecificData in data.ProgramSpecificData) {
                    parameterFile.WriteLine(programSpecificData);
                }
                if (!data.TrialLocationHistory.ContainsKey(data.TrialNumber))
                    data.TrialLocationHistory.Add(data.TrialNumber, new Dictionary<int, string>());

                // Dictionary.Add throws if this trial already has an entry for the new report
                // number.
                data.TrialLocationHistory[data.TrialNumber].Add(data.ReportNumber, paramFilePath);

                return true;
            }
        }

        private void ConvertShpfToCsv(string shpfFileLocation) {
            // The CSV sits beside the SHPF file and is named from the text before the first dot,
            // so run.1.shpf gives run.csv.
            string csvFileLocation = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(shpfFileLocation)), Path.GetFileName(shpfFileLocation).Split('.')[0] + ".csv");
            int maxRowCount = 0;

            // The first pass only finds the longest vector to size the row array; the second pass
            // reads the data again.
            foreach (var vector in MasterBridge.Instance.GetShpfFileData(shpfFileLocation, true)) {
                if (vector.Count > maxRowCount)
                    maxRowCount = vector.Count;
            }
            string[] rows = new string[maxRowCount];

            int columnIndex = 0;
            foreach (var vector in MasterBridge.Instance.GetShpfFileData(shpfFileLocation, true)) {
                int rowIndex = 0;
                foreach (var val in vector) {
                    // Each vector becomes one column, and a comma is prepended from the second
                    // column on.
                    if (columnIndex > 0)
                        rows[rowIndex] += ",";
                    rows[rowIndex] += val;
                    rowIndex++;
                }
                columnIndex++;
            }

            using (StreamWriter file = new StreamWriter(csvFileLocation)) {
                foreach (string row in rows) {
                    file.WriteLine(row);
                }
                file.Flush();
                file.Close();
            }
        }

        private List<ComponentParams> GetComponentParams(List<SensorTaltarexRf> rfComponents) {
            var componentParamsList = new List<ComponentParams>();
            foreach (var comp in rfComponents) {
                var componentParams = new ComponentParams(
                comp.Properties.Sid,
                comp.Properties.Type,
                comp.Configuration.SampleMode,
                comp.PairNumber,
                comp.TaltarexChannels.Count,
                comp.Properties.BatteryPercent,
                comp.Properties.PowerOnCount,
                comp.Properties.PowerOnTimeSeconds,
                comp.FriendlyName,
                comp.Properties.Fw);
                componentParamsList.Add(componentParams);
            }
            return componentParamsList;
        }

        private List<ChannelParams> GetChannelParams(List<SensorTaltarexRf> rfComponents) {
            var channelParamsList = new List<ChannelParams>();
            // Global numbers run across all sensors, while local numbers restart at 0 for each
            // sensor. Two sensors with two channels each give global 0 to 3 and local 0, 1, 0, 1.
            byte globalChannelNumber = 0;
            foreach (var comp in rfComponents) {
                byte localChannelNumber = 0;
                foreach (var chan in comp.TaltarexChannels) {
                    var channelParams = new ChannelParams(1, globalChannelNumber, comp.Properties.Sid, localChannelNumber, chan.SamplesPerFrame,
                        chan.NativeSampleRate, chan.Name, chan.InternalName, chan.GetUnitName());
                    // Gen2 analog channels keep the width and sample rate given to the
                    // ChannelParams constructor. Other channels get a width of SamplesPerFrame
                    // times the frame throughput (4 and 5 give 20) and the channel's SampleRate.
                    if (!(comp is SensorTaltarexRfGen2 && chan is ChannelTaltarexAnalogGen2)) {
                        channelParams.channelWidth = chan.SamplesPerFrame * _pipelineController.DelsysPipeline.GetFrameThroughput();
                        channelParams.sampleRate = chan.SampleRate;
                    }
                    channelParams.rangeMax = chan.MaxValue;
                    channelParams.rangeMin = chan.MinValue;
                    channelParams.requestedSampleRate = chan.SampleRate;                    
                    globalChannelNumber++;
                    localChannelNumber++;
                    channelParamsList.Add(channelParams);
                }
            }
            return channelParamsList;
        }
    }
}
