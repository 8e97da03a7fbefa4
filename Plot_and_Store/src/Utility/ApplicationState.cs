namespace Plot_and_Store.Utility
{
    /// <summary>
    /// States of the application: what the plot space shows and which commands are allowed.
    /// </summary>
    internal enum ApplicationState
    {
        Unknown,
        Idle,
        Preview,
        Stream,
        PostStream,
        Shpf,
        TriggerArmed
    }
}
