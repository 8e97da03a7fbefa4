// Stand-in for the device SDK: the samples of one channel in one frame.
using System.Collections.Generic;

namespace SolmeLix.Transforms
{
    /// <summary>
    /// Samples of one channel; IsLostData has one flag per sample.
    /// </summary>
    public class TransformData
    {
        public TransformData(List<double> data, List<bool> isLostData)
        {
            Data = data;
            IsLostData = isLostData;
        }

        public List<double> Data { get; }

        public List<bool> IsLostData { get; }
    }
}
