// Stand-in for the device SDK: base of the data transforms.
namespace Aero.Transforms
{
    /// <summary>
    /// A data transform; DataLine takes one per sensor group as a dictionary key.
    /// </summary>
    public abstract class Transform
    {
    }
}
