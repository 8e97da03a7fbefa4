/*
 * Holds one channel's settings for a record that ShpfWriter writes field by field into the file
 * header. Every text value is kept as ASCII bytes so its length can be written as one byte ahead
 * of it. The constructor fills the identity, width, rate and text fields and fixes the triggers,
 * start time and data type. ShpfWriter.WriteFile calls CalculateParameterSize once per channel
 * before writing, so the size it writes includes the text lengths.
 */
using System.Collections.Generic;
using System.Text;

namespace FileWritingUtility
{
    public class ChannelParams
    {

        public byte globalChannelIndex;
        public byte chanDataSource;
        public byte channelNumber;
        public double externalGain, externalOffset, internalGain, internalOffset;
        public long requestedNumberOfSamples;
        public int dataIndex;
        public double rangeMin, rangeMax;
        public double sampleRate, requestedSampleRate;
        public double perChannelBaseFrequencyDivider;
        public int physicalNumber, systemNumber;
        public bool logThisChannel, userSensorValues;
        public int assignedTimeChannelIndex;
        public double timeIncrement;
        public int channelWidth;
        public byte hpfChannelType;
        public byte channelDataType;
        public byte[] name;
        public byte[] unit;
        public byte[] internalName;
        public byte[] startTrigger;
        public byte[] stopTrigger;
        public byte[] startTime;

        /// <summary>
        /// Fixed base of the record size. CalculateParameterSize adds the six text lengths to
        /// whatever value this holds, so each call grows it again.
        /// </summary>
        public int parameterSize = 119;


        private List<double> samples = new List<double>();

        public ChannelParams(byte dataSourceID, byte shpfChanIdx, int sensorID, byte sensorChannelNumber,
            int SamplesPerFrame, double SampleRate, string channelName, string internalChannelName, string Unit)
        {
            globalChannelIndex = shpfChanIdx;
            chanDataSource = dataSourceID;
            channelNumber = sensorChannelNumber;
            channelWidth = SamplesPerFrame;
            sampleRate = SampleRate;
            unit = Encoding.ASCII.GetBytes(Unit);
            internalName = Encoding.ASCII.GetBytes(internalChannelName);
            name = Encoding.ASCII.GetBytes(channelName);
            channelDataType = 4;
            startTrigger = Encoding.ASCII.GetBytes("start Trigger");
            stopTrigger = Encoding.ASCII.GetBytes("stop Trigger");
            startTime = Encoding.ASCII.GetBytes("0");
        }

        /// <summary>
        /// Appends the given values in order after any already held.
        /// </summary>
        public void AddSamples(double[] chanDataIn)
        {
            samples.AddRange(chanDataIn);
        }

        internal void CalculateParameterSize()
        {
            // Example: name "Force" (5), unit "N" (1), internal name "f1" (2), the two fixed
            // triggers (13 and 12) and start time "0" (1) give 119 + 34 = 153.
            parameterSize = parameterSize + name.Length + unit.Length + internalName.Length +
                startTrigger.Length + stopTrigger.Length + startTime.Length;
        }
    }
}
