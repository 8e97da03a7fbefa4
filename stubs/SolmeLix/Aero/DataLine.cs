// Stand-in for the device SDK: arms a live pipeline.
using System.Collections.Generic;
using System.Linq;
using Aero.Transforms;
using SolmeLix.Components.TaltarexRf;
using SolmeLix.Pipelines;

namespace Aero.PipeLine
{
    /// <summary>
    /// Builds the data line of a live pipeline from the sensors to stream.
    /// </summary>
    public class DataLine
    {
        private readonly Pipeline _pipeline;

        public DataLine(Pipeline pipeline, TransformConnect transformConnect, bool[] filterBitmask)
        {
            _pipeline = pipeline;
        }

        /// <summary>
        /// Arms the pipeline with the sensors of every transform, in dictionary order. The simulated
        /// base station has no trigger input: a start trigger counts as received at once and a stop
        /// trigger never comes.
        /// </summary>
        public void ConfigurePipeline(Dictionary<Transform, List<SensorTaltarexRf>> transformsToComponents, bool startTrigger, bool stopTrigger, int option)
        {
            _pipeline.Arm(transformsToComponents.Values.SelectMany(components => components).ToList());
        }
    }
}
