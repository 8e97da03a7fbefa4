/*
 * Checks ShpfWriter by writing small recordings to temporary files and reading the bytes back at
 * fixed offsets. The first test writes two components and three channels over three frames, then
 * walks the header, one component record, one channel record and every sample block, and finally
 * checks the file ends at the last sample. The second test shows a frame with the wrong number of
 * channel lists is refused, a short frame is held over, and CleanUp pads the last block with
 * zeros. SkipComponent and SkipChannel step over records of the layout read field by field in the
 * first test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using FileWritingUtility;
using Xunit;

namespace TaltarexDiscover.Tests
{
    public class FileWritingUtilityTests
    {
        [Fact]
        public void WritesARecordingThatReadsBackFieldByField()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".shpf");
            // A longer file from an earlier run is replaced.
            File.WriteAllBytes(path, new byte[4096]);
            // Every channel width below is a multiple of this value.
            const int throughput = 2;
            ShpfWriter writer = new ShpfWriter(path, throughput);
            List<ComponentParams> components = new List<ComponentParams>
            {
                new ComponentParams(1001, 14, 3, 1, 2, 87.5f, 4, 120, "Avanti", "40-44"),
                new ComponentParams(1002, 29, 7, 2, 1, 50f, 1, 60, "Maize", "41-2"),
            };
            // Channel width = samples per frame x frame throughput.
            List<ChannelParams> channels = new List<ChannelParams>
            {
                new ChannelParams(1, 0, 1001, 0, 2 * throughput, 1925.93, "EMG 1", "EMG", "V"),
                new ChannelParams(1, 1, 1001, 1, 1 * throughput, 148.0, "ACC X", "ACC", "g"),
                new ChannelParams(1, 2, 1002, 0, 3 * throughput, 1000.0, "EMG 2", "EMG", "V"),
            };
            Assert.True(writer.initialize(components, channels));
            for (int frame = 0; frame < 3; frame++)
            {
                // Each sample encodes frame, channel and position, for example frame 2, channel
                // index 1, sample 0 gives 210, so a sample in the wrong slot fails the read-back.
                var data = channels.Select(c => Enumerable.Range(0, c.channelWidth).Select(i => frame * 100.0 + c.globalChannelIndex * 10 + i).ToList()).ToList();
                // The first channel's samples come in a later call than the others'.
                Assert.False(writer.AddData(data.Select((d, i) => i == 0 ? new List<double>() : d).ToList()));
                Assert.True(writer.AddData(data.Select((d, i) => i == 0 ? d : new List<double>()).ToList()));
            }
            writer.CleanUp();

            BinaryReader reader = new BinaryReader(new MemoryStream(File.ReadAllBytes(path)));
            File.Delete(path);
            reader.BaseStream.Position = 20;
            // Frames written, then the total width 4 + 2 + 6 of all three channels.
            Assert.Equal(3, reader.ReadInt32());
            Assert.Equal(4 + 2 + 6, reader.ReadInt32());
            reader.BaseStream.Position = 80;
            Assert.Equal(throughput, reader.ReadByte());
            // Three frames times a throughput of 2.
            Assert.Equal(3 * throughput, reader.ReadInt32());
            reader.BaseStream.Position = 91;
            Assert.Equal(2, reader.ReadInt32());
            Assert.Equal(3, reader.ReadInt32());
            byte[] stringLengths = reader.ReadBytes(8);
            // Skips the eight strings whose lengths were just read.
            reader.ReadBytes(stringLengths.Sum(b => b));

            // First component record.
            reader.ReadInt32();
            Assert.Equal(new[] { 1001, 14, 3, 1, 2 }, Enumerable.Range(0, 5).Select(_ => reader.ReadInt32()));
            Assert.Equal(87.5f, reader.ReadSingle());
            Assert.Equal(4, reader.ReadInt32());
            Assert.Equal(120, reader.ReadInt32());
            byte nameLength = reader.ReadByte(), firmwareLength = reader.ReadByte();
            Assert.Equal("Avanti", Encoding.ASCII.GetString(reader.ReadBytes(nameLength)));
            Assert.Equal("40-44", Encoding.ASCII.GetString(reader.ReadBytes(firmwareLength)));
            SkipComponent(reader);

            // First channel record.
            reader.ReadInt32();
            Assert.Equal(new byte[] { 0, 1, 0, 0 }, reader.ReadBytes(4));
            reader.ReadBytes(6 * 8);
            // The channel's sample rate, written as a double.
            Assert.Equal(1925.93, reader.ReadDouble());
            reader.ReadBytes(8 + 8 + 1 + 4 + 8);
            // The first channel's width: 2 samples times a throughput of 2.
            Assert.Equal(4, reader.ReadInt32());
            reader.ReadByte();
            Assert.Equal(4, reader.ReadByte());
            byte[] lengths = reader.ReadBytes(6);
            Assert.Equal("EMG 1", Encoding.ASCII.GetString(reader.ReadBytes(lengths[0])));
            reader.ReadBytes(lengths.Skip(1).Sum(b => b));
            SkipChannel(reader);
            SkipChannel(reader);

            // Sample blocks, frame by frame and channel by channel.
            for (int frame = 0; frame < 3; frame++)
            {
                foreach (ChannelParams channel in channels)
                {
                    for (int i = 0; i < channel.channelWidth; i++)
                    {
                        Assert.Equal(frame * 100.0 + channel.globalChannelIndex * 10 + i, reader.ReadDouble());
                    }
                }
            }
            // The file ends exactly at the last sample, so the earlier 4096-byte file was cut
            // short rather than written over in place.
            Assert.Equal(reader.BaseStream.Length, reader.BaseStream.Position);
        }

        [Fact]
        public void RefusesAMismatchedFrameAndZeroPadsTheLastBlock()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".shpf");
            ShpfWriter writer = new ShpfWriter(path, 1);
            List<ChannelParams> channels = new List<ChannelParams> { new ChannelParams(1, 0, 1, 0, 3, 100.0, "A", "EMG", "V") };
            writer.initialize(new List<ComponentParams> { new ComponentParams(1, 14, 0, 1, 1, 0f, 0, 0, "S", "1-1") }, channels);

            // Two lists for one channel are refused outright; none of it is kept.
            Assert.False(writer.AddData(new List<List<double>> { new List<double> { 1 }, new List<double> { 2 } }));
            // Two of the three samples are held back: the final block ends 10, 0, 0 only if 1 and
            // 2 were kept and the first call's data was not.
            Assert.False(writer.AddData(new List<List<double>> { new List<double> { 1, 2 } }));
            // Three frames' worth in one call.
            Assert.True(writer.AddData(new List<List<double>> { new List<double> { 3, 4, 5, 6, 7, 8, 9, 10 } }));
            writer.CleanUp();

            byte[] bytes = File.ReadAllBytes(path);
            File.Delete(path);
            // 1, 2 and 3 to 10 make ten samples: three full blocks of three plus one holding 10,
            // so four blocks at throughput 1.
            Assert.Equal(4, BitConverter.ToInt32(bytes, 81));
            Assert.Equal(new[] { 10.0, 0.0, 0.0 }, Enumerable.Range(0, 3).Select(i => BitConverter.ToDouble(bytes, bytes.Length - 24 + 8 * i)));
        }

        private static void SkipComponent(BinaryReader reader)
        {
            // Leading int, five ints, a float and two ints, as read from the first component
            // record, followed by the two string lengths.
            reader.ReadBytes(4 + 5 * 4 + 4 + 4 + 4);
            byte nameLength = reader.ReadByte(), firmwareLength = reader.ReadByte();
            reader.ReadBytes(nameLength + firmwareLength);
        }

        private static void SkipChannel(BinaryReader reader)
        {
            // The 99 fixed bytes of a channel record, the same total as the first channel record
            // read field by field, then six string lengths and their strings.
            reader.ReadBytes(4 + 4 + 8 * 8 + 8 + 1 + 4 + 8 + 4 + 1 + 1);
            reader.ReadBytes(reader.ReadBytes(6).Sum(b => b));
        }
    }
}
