/*
 * Holds one sensor component's identity, mode, channel count, battery and power-on figures for
 * ShpfWriter, which writes them as one record in the file header after the header strings. Name
 * and firmware are kept both as strings and as ASCII byte arrays, and ShpfWriter uses the arrays
 * for the one-byte length prefixes and the bytes themselves.
 */
using System.Text;

namespace FileWritingUtility
{
    public class ComponentParams
    {
        public int sid;
        public int stype;
        public int modeID;
        public int sensornumber;
        public int channelcount;
        public float batterypercent;
        public int poweroncount;
        public int powerontime;
        public string name;
        public string firmware;

        public byte[] nameBytes;
        public byte[] firmwareBytes;

        public int parameterSize = 43;


        public ComponentParams(int sensorID, int sensorType, int modeId, int sensorNum, int channelCount,
            float batteryPercent, int powerOnCount, int powerOnTime, string Name, string Firmware)
        {
            sid = sensorID;
            stype = sensorType;
            modeID = modeId;
            sensornumber = sensorNum;
            channelcount = channelCount;
            batterypercent = batteryPercent;
            poweroncount = powerOnCount;
            powerontime = powerOnTime;
            name = Name;
            firmware = Firmware;
            nameBytes = Encoding.ASCII.GetBytes(name);
            firmwareBytes = Encoding.ASCII.GetBytes(firmware);
        }

        internal void CalculateParameterSize()
        {
            // Example: name "S1" and firmware "1.0" give 43 + 2 + 3 = 48. The lengths add to the
            // current value, so a second call adds them again.
            parameterSize += nameBytes.Length + firmwareBytes.Length;
        }
    }
}
