// Stand-in for the device SDK: the replay manager, reading SHPF files written by FileWritingUtility's ShpfWriter.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SolmeLix.Channels.Simulated;

namespace SolmeLix.Components.Simulated
{
    /// <summary>
    /// Holds the sensors read from SHPF files.
    /// </summary>
    public class TaltarexSimulatedManager
    {
        private readonly List<SensorSimShpf> _componentsShpf = new List<SensorSimShpf>();
        private readonly string _shpfPath;
        private int _shpfVersion;

        internal TaltarexSimulatedManager(string shpfPath)
        {
            _shpfPath = shpfPath;
        }

        /// <summary>
        /// A copy: removing components while looping over it is safe.
        /// </summary>
        public List<SensorSimShpf> ComponentsShpf => new List<SensorSimShpf>(_componentsShpf);

        /// <summary>
        /// Frames per block of the last file read; 10 before any.
        /// </summary>
        internal int FrameThroughput { get; private set; } = 10;

        public void RemoveComponent(SensorSimShpf component)
        {
            _componentsShpf.Remove(component);
        }

        /// <summary>
        /// Format version of the last file read (the i64 at offset 32).
        /// </summary>
        public int GetShpfVersion()
        {
            return _shpfVersion;
        }

        /// <summary>
        /// Reads the file field by field and adds its sensors, each with its channels and their whole
        /// recordings. Channels belong to the sensors in order, each sensor taking as many as its
        /// record counts.
        /// </summary>
        public void AddShpfSensor(string path)
        {
            using (var reader = new BinaryReader(File.OpenRead(path)))
            {
                reader.BaseStream.Position = 32;
                _shpfVersion = (int)reader.ReadInt64();
                reader.BaseStream.Position = 80;
                FrameThroughput = reader.ReadByte();
                int frameCount = reader.ReadInt32();
                reader.BaseStream.Position = 91;
                int componentCount = reader.ReadInt32();
                int channelCount = reader.ReadInt32();
                // Record date, run and config names, subject, operator, comments.
                reader.ReadBytes(reader.ReadBytes(8).Sum(length => length));

                var sensors = new List<SensorSimShpf>();
                var channelCounts = new List<int>();
                for (int i = 0; i < componentCount; i++)
                {
                    reader.ReadInt32(); // record size
                    var sensor = new SensorSimShpf();
                    sensor.sid = reader.ReadInt32();
                    sensor.type = reader.ReadInt32();
                    sensor.mode = reader.ReadInt32();
                    sensor.number = reader.ReadInt32();
                    channelCounts.Add(reader.ReadInt32());
                    reader.ReadBytes(12); // battery, power-on count, power-on time
                    int nameLength = reader.ReadByte();
                    int firmwareLength = reader.ReadByte();
                    sensor.name = Encoding.ASCII.GetString(reader.ReadBytes(nameLength));
                    reader.ReadBytes(firmwareLength);
                    sensors.Add(sensor);
                }

                var channels = new List<ChannelSim>();
                for (int i = 0; i < channelCount; i++)
                {
                    reader.ReadBytes(56); // record size, indexes, gains, offsets, range
                    double sampleRate = reader.ReadDouble();
                    reader.ReadBytes(29); // requested rate and samples, flags, time channel, time increment
                    int width = reader.ReadInt32();
                    reader.ReadBytes(2); // hpf channel type, data type
                    byte[] lengths = reader.ReadBytes(6);
                    string name = Encoding.ASCII.GetString(reader.ReadBytes(lengths[0]));
                    reader.ReadBytes(lengths[1]); // unit: follows from the channel type
                    string internalName = Encoding.ASCII.GetString(reader.ReadBytes(lengths[2]));
                    reader.ReadBytes(lengths[3] + lengths[4] + lengths[5]); // triggers, start time
                    channels.Add(new ChannelSim(name, internalName, sampleRate, width));
                }

                // Each block holds, channel by channel, that channel's width of samples.
                for (int block = 0; block < frameCount / FrameThroughput; block++)
                {
                    foreach (ChannelSim channel in channels)
                    {
                        for (int i = 0; i < channel.Width; i++)
                        {
                            channel.GetConstants().Add(reader.ReadDouble());
                        }
                    }
                }

                int next = 0;
                for (int i = 0; i < sensors.Count; i++)
                {
                    foreach (ChannelSim channel in channels.Skip(next).Take(channelCounts[i]))
                    {
                        channel.SensorId = sensors[i].sid;
                        sensors[i].SimChannels.Add(channel);
                    }
                    next += channelCounts[i];
                }
                _componentsShpf.AddRange(sensors);
            }
        }

        /// <summary>
        /// Components become the sensors of the pipeline's file, if it has one.
        /// </summary>
        internal void Scan()
        {
            if (_shpfPath != null)
            {
                _componentsShpf.Clear();
                AddShpfSensor(_shpfPath);
            }
        }
    }
}
