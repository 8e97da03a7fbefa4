/*
 * Carries the number of the sensor whose pairing has begun.
 */
namespace TaltarexControlUtility_API.Utility.EventArguments
{
    public class SensorPairInitiatedEventArgs
    {
        public SensorPairInitiatedEventArgs(int sensorNumber)
        {
            SensorNumber = sensorNumber;
        }

        public int SensorNumber { get; }
    }
}
