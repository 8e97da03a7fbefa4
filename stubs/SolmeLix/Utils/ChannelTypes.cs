// Stand-in for the device SDK: the channel types the project compares against.
namespace SolmeLix.Utils
{
    /// <summary>
    /// Kind of signal a channel carries; the plotter compares the names ("EMG", "ACC", ...).
    /// </summary>
    public enum ChannelTypes
    {
        EMG,
        RMS,
        ANALOG,
        ACC,
        GYRO,
        Acceleration,
        OrientationQuaternion,
        OrientationEuler,
        ResistanceSkinCheck,
        imp
    }
}
