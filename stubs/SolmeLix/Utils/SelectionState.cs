// Stand-in for the device SDK: selection state of a paired sensor.
namespace SolmeLix.Utils
{
    /// <summary>
    /// A selected sensor holds a slot on the base station, so ALLOCATED names the same state as
    /// Selected.
    /// </summary>
    public enum SelectionState
    {
        Unselected,
        Selected,
        ALLOCATED = Selected
    }
}
