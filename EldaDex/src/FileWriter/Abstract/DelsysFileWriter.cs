/*
 * Base for writers that save streamed sensor data into a per-trial directory built from the
 * project information and the current date. Subclasses pass a file extension to the constructor,
 * call Initialize once their output is ready and CleanUp when done. CollectionDataReadyDelegate
 * forwards each incoming batch only while that state is set, after replacing lost samples with
 * zero, and the subclass receives it through ServeDataToWriter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SolmeLix.Bridge;
using SolmeLix.Events;
using SolmeLix.Transforms;
using EldaDex.Exceptions;
using EldaDex.FileWriter.Utility;

namespace EldaDex.FileWriter.Abstract {
    public abstract class DelsysFileWriter {
        private readonly string _fileExtension;
        protected readonly DelsysParameters _delsysParameters;
        private bool _isInitialized = false;

        protected DelsysFileWriter(string fileExtension, DelsysParameters delsysParameters) {
            _fileExtension = fileExtension;
            _delsysParameters = delsysParameters;
        }

        /// <summary>
        /// The setter rejects a change to the same value, so Initialize twice in a row, or CleanUp
        /// without a prior Initialize, throws InvalidStateTransitionException.
        /// </summary>
        public bool IsInitialized {
            get => _isInitialized;
            private set {
                if (_isInitialized != value)
                    _isInitialized = value;
                else
                    throw new InvalidStateTransitionException($"File writer was already {(_isInitialized ? "initialized" : "uninitialized")}, could not change initialization state");
            }
        }

        /// <summary>
        /// Probes access by creating and removing a subfolder with a new unique name. Only
        /// UnauthorizedAccessException maps to false, and other IO errors propagate.
        /// </summary>
        public bool HasDirectoryWriteAccess() {
            // Directory.CreateDirectory also creates any missing parents, so the trial directory
            // itself may be created here and is left in place; only the GUID folder is deleted.
            string testPath = Path.Combine(GetTrialDirectoryPath(_delsysParameters), Guid.NewGuid().ToString());
            try {
                Directory.CreateDirectory(testPath);
            } catch (UnauthorizedAccessException) {                
                return false;
            }
            Directory.Delete(testPath);
            return true;
        }       

        public bool WouldNextStreamOverwrite() {
            string trialDirectoryPath = GetTrialDirectoryPath(_delsysParameters);            
            // True only when today's trial directory already holds at least one file with this
            // writer's extension, such as any *.shpf file for the SHPF writer.
            return Directory.Exists(trialDirectoryPath) && Directory.EnumerateFiles(trialDirectoryPath, $"*{_fileExtension}").Count() > 0;
        }

        protected void CleanUp() {            
            IsInitialized = false;
        }

        protected void Initialize() {
            IsInitialized = true;            
        }

        protected string GetNextFilePath() {
            string trialDirectory = GetTrialDirectoryPath(_delsysParameters);
            if (!Directory.Exists(trialDirectory))
                Directory.CreateDirectory(trialDirectory);
            return _delsysParameters.ProjectInfo.DelsysFileSystemManager.GetFilePath(trialDirectory, _fileExtension);
        }

        protected string GetTrialDirectoryPath(DelsysParameters delsysParameters) {
            ProjectInformation projectInfo = delsysParameters.ProjectInfo;
            DelsysFileSystemManager dsfs = projectInfo.DelsysFileSystemManager;
            // The date part uses DateTime.Now on each call, so calls on either side of midnight
            // resolve to different directories. The last segment joins trial name and number, so
            // Walk and 3 give Walk_3.
            return dsfs.GetTrialPath(projectInfo, projectInfo.ProjectName, projectInfo.SubjectName, dsfs.GetDateString(System.DateTime.Now), $"{projectInfo.TrialName}_{projectInfo.TrialNumber}");
        }

        private List<List<double>> Sanitize(TransformData[] dataContainers) {
            List<List<double>> sanitizedData = new List<List<double>>();

            for (int i = 0; i < dataContainers.Length; i++) {
                sanitizedData.Add(new List<double>());
                for (int j = 0; j < dataContainers[i].Data.Count; j++) {
                    // Lost samples become 0 in place, so each output list keeps its input length:
                    // Data [1.5, 2.0] with IsLostData [false, true] gives [1.5, 0]. IsLostData
                    // needs at least as many entries as Data.
                    sanitizedData[i].Add(dataContainers[i].IsLostData[j] ? 0d : dataContainers[i].Data[j]);
                }
            }
            return sanitizedData;
        }

        internal void CollectionDataReadyDelegate(object sender, ComponentDataReadyEventArgs e)
        {
            // Batches that arrive before Initialize or after CleanUp are dropped, not buffered.
            if (IsInitialized) ServeDataToWriter(Sanitize(e.Data));
        }

        protected abstract bool ServeDataToWriter(List<List<double>> data);
    }
}
