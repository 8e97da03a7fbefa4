// Stand-in for the device SDK: kinds of data source.
namespace SolmeLix.Pipelines
{
    /// <summary>
    /// Wired is the base station with its sensors; Simulated replays SHPF files.
    /// </summary>
    public enum SourceType
    {
        Wired,
        Simulated
    }
}
