namespace TaltarexControlUtility_API.Utility.Enums
{
    /// <summary>
    /// The signal sources a sample mode delivers; the order is the display order of the sources.
    /// UNKNOWN must stay last, because ConfigurationSourceConverter.ToSourceValue stops at it.
    /// </summary>
    internal enum ConfigurationSource
    {
        EMG,
        EMG_4_CH,
        EMG_8_CH,
        EMG_9_CH,
        EMG_16_CH,
        EMG_RMS,
        EMG_RMS_IMU,
        EMG_ACC,
        EMG_GYRO,
        EMG_IMU,
        EMG_OR,
        IMU,
        SIG,
        SIG_IMU,
        SIG_OR,
        PUSH,
        EKG_ACC,
        GONI,
        IMU_SELF_TEST,
        TEST,
        ENG,
        UNKNOWN
    }
}
