namespace Plot_and_Store.Model
{
    /// <summary>
    /// Delayed-start settings of the next recording, shared by the collection tab and the
    /// streaming service.
    /// </summary>
    internal class StreamingInfoModel
    {
        public bool DoDelayStream { get; set; }

        /// <summary>
        /// Shortest delay in seconds; the delay starts at this value.
        /// </summary>
        public int MinStreamDelay { get; } = 1;

        public int StreamDelayAmount { get; set; } = 1;
    }
}
