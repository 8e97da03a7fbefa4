/*
 * Converts one sensor's metadata to a byte record and back with BinaryWriter and BinaryReader;
 * reads must follow the write order exactly, and the channel count written first tells Deserialize
 * how many name pairs follow.
 */
using System.Collections.Generic;
using System.IO;

using EldaDex.TCU.MetaData.Model;

namespace EldaDex.TCU.MetaData.Serializer
{
    /// <summary>
    /// Version 1 record: sensor id, name, mode number, channel count, then each channel's default
    /// name and name. Null names are stored as empty strings.
    /// </summary>
    class SensorMetaDataSerializer
    {
        public byte[] Serialize(SensorMetaDataModel sensor)
        {
            using var stream = new MemoryStream();
            // Ending the writer's block flushes it before ToArray; a closed MemoryStream still
            // returns its bytes.
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(sensor.SensorId);
                // BinaryWriter rejects null strings, so a null name is written and read back as an
                // empty string.
                writer.Write(sensor.Name ?? "");
                writer.Write(sensor.ModeNumber);
                writer.Write(sensor.Channels.Count);
                foreach (var channel in sensor.Channels)
                {
                    writer.Write(channel.DefaultName ?? "");
                    writer.Write(channel.Name ?? "");
                }
            }
            return stream.ToArray();
        }

        public SensorMetaDataModel Deserialize(byte[] message)
        {
            using var reader = new BinaryReader(new MemoryStream(message));
            var sensor = new SensorMetaDataModel(reader.ReadInt32())
            {
                Name = reader.ReadString(),
                ModeNumber = reader.ReadInt32(),
                Channels = new List<ChannelMetaDataModel>()
            };
            var channelCount = reader.ReadInt32();
            // Two channels, for example, read four strings: default name then name, twice.
            for (int i = 0; i < channelCount; i++)
            {
                sensor.Channels.Add(new ChannelMetaDataModel { DefaultName = reader.ReadString(), Name = reader.ReadString() });
            }
            return sensor;
        }
    }
}
