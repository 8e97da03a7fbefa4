namespace TaltarexControlUtility_API.Bridge
{
    /// <summary>
    /// One channel of a paired sensor.
    /// </summary>
    public interface ITCUSensorChannelBridge
    {
        bool IsActive { get; }
    }
}
