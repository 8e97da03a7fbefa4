// Stand-in for the device SDK: fixed figures a sensor reports.
namespace SolmeLix.Components
{
    /// <summary>
    /// Identity and usage figures of a sensor. Fw is "major-minor".
    /// </summary>
    public class ComponentProperties
    {
        internal ComponentProperties(int sid, int type, string fw, float batteryPercent, int powerOnCount, int powerOnTimeSeconds)
        {
            Sid = sid;
            Type = type;
            Fw = fw;
            BatteryPercent = batteryPercent;
            PowerOnCount = powerOnCount;
            PowerOnTimeSeconds = powerOnTimeSeconds;
        }

        public int Sid { get; }

        public int Type { get; }

        public string Fw { get; }

        public float BatteryPercent { get; }

        public int PowerOnCount { get; }

        public int PowerOnTimeSeconds { get; }
    }
}
