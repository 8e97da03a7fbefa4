// Stand-in for the device SDK: links a pipeline to its transforms.
using SolmeLix.Pipelines;
using SolmeLix.Transforms;

namespace Aero.Transforms
{
    /// <summary>
    /// The simulated pipeline streams raw data only, so there is nothing to connect and the filter
    /// bitmask is not read.
    /// </summary>
    public class TransformConnect
    {
        public TransformConnect(Pipeline pipeline, TransformManager transformManager, bool[] filterBitmask)
        {
        }
    }
}
