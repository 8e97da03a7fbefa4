// Stand-in for the device SDK: a pipeline's transform manager.
namespace SolmeLix.Transforms
{
    /// <summary>
    /// Handed on to TransformConnect and SimLine; the simulated pipeline keeps no transforms in it.
    /// </summary>
    public class TransformManager
    {
        internal TransformManager()
        {
        }
    }
}
