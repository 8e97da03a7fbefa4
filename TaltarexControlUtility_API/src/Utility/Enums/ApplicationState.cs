namespace TaltarexControlUtility_API.Utility.Enums
{
    /// <summary>
    /// What the sensor control utility is doing at the moment.
    /// </summary>
    internal enum ApplicationState
    {
        IDLE,
        SCANNING,
        PAIRING,
        CONFIGURING,
        STREAMING
    }
}
