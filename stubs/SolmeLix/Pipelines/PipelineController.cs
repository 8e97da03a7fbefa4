// Stand-in for the device SDK: the list of loaded pipelines.
using System;
using System.Collections.Generic;
using SolmeLix.EvrelixDevices;

namespace SolmeLix.Pipelines
{
    /// <summary>
    /// Holds the pipelines of the loaded data sources.
    /// </summary>
    public class PipelineController
    {
        private static readonly PipelineController _instance = new PipelineController();

        private PipelineController()
        {
        }

        public static PipelineController Instance => _instance;

        public List<Pipeline> PipelineIds { get; } = new List<Pipeline>();

        /// <summary>
        /// Loading a data source checks its key and licence. The stand-in holds no valid key, so
        /// every data source is refused and no pipeline is added.
        /// </summary>
        public void AddPipeline(IEvrelixDevice device)
        {
            throw new UnauthorizedAccessException("The key or licence of the data source is not valid.");
        }

        public void RemovePipeline(int index)
        {
            PipelineIds.RemoveAt(index);
        }
    }
}
