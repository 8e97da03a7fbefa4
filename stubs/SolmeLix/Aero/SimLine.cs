// Stand-in for the device SDK: arms a replay pipeline.
using SolmeLix.Pipelines;
using SolmeLix.Transforms;

namespace Aero.PipeLine
{
    /// <summary>
    /// Builds the data line of a replay pipeline from its SHPF sensors.
    /// </summary>
    public class SimLine
    {
        private readonly Pipeline _pipeline;

        public SimLine(TransformManager transformManager, Pipeline pipeline, int pipelineIndex)
        {
            _pipeline = pipeline;
        }

        /// <summary>
        /// Arms the pipeline with every sensor in its ComponentsShpf.
        /// </summary>
        public void ConfigurePipeline()
        {
            _pipeline.ArmReplay();
        }
    }
}
