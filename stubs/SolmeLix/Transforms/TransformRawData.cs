// Stand-in for the device SDK: the raw-data transform.
using Aero.Transforms;

namespace SolmeLix.Transforms
{
    /// <summary>
    /// Passes a sensor's samples on unchanged; the simulated pipeline always streams raw data.
    /// </summary>
    public class TransformRawData : Transform
    {
        public TransformRawData(int numberOfInputs, int numberOfOutputs)
        {
        }
    }
}
