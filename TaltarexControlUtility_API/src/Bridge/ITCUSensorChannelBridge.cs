namespace TaltarexControlUtility_API.Bridge
{
    /// <summary>
    /// One channel of a paired sensor.
    /// </summary>
    public interface ITCUSensorChannelBridge
    {
        /// <summary>
        /// Whether the channel is shown; the user sets it in the configuration view.
        /// </summary>
        bool IsActive { get; set; }

        /// <summary>
        /// The channel name the user gave.
        /// </summary>
        string Name { get; set; }
    }
}
