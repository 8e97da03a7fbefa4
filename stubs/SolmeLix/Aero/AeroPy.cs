// Stand-in for the device SDK: the scripting entry point.
using SolmeLix.Pipelines;

namespace Aero
{
    /// <summary>
    /// Key check and SHPF loading for scripted use.
    /// </summary>
    public class AeroPy
    {
        /// <summary>
        /// The stand-in holds no valid key, so every key and licence is refused.
        /// </summary>
        public bool ValidateBase(string key, string license, string baseType)
        {
            return false;
        }

        /// <summary>
        /// Appends a replay pipeline for the file; its Scan() reads the file's sensors.
        /// </summary>
        public void LoadSensorFromShpf(string shpfPath)
        {
            PipelineController.Instance.PipelineIds.Add(new Pipeline(shpfPath));
        }
    }
}
