/*
 * Reads and writes the version 1 sensor metadata format. A file holds two header bytes, the file
 * format version and then the serializer version, followed by one length-prefixed record per
 * sensor. Read parses the header first and uses its serializer version to pick the deserializer,
 * so a record is always decoded with the version named in its file. The header and body methods
 * are virtual, so a derived format can replace either part.
 */
using System;
using System.Collections.Generic;
using System.IO;

using EldaDex.TCU.MetaData.Model;
using EldaDex.TCU.MetaData.Serializer;

namespace EldaDex.TCU.MetaData.File
{
    class SensorMetaDataFilev1 : SensorMetaDataFile
    {
        protected class HeaderInfo
        {
            public byte SerializerVersion { get; set; }
        }

        const byte FILE_VERSION = 1;

        public override void Write(FileStream writer, IEnumerable<SensorMetaDataModel> sensors)
        {
            // The header's SerializerVersion and the serializer passed to WriteBody must stay the
            // same number, because Read picks its deserializer from that header byte.
            WriteHeaders(
                writer,
                new HeaderInfo()
                {
                    SerializerVersion = 1
                });
            WriteBody(
                writer,
                sensors,
                SensorMetaDataVersionSelector.GetSerializer(1));
        }

        public override IList<SensorMetaDataModel> Read(FileStream reader)
        {
            return ReadBody(
                reader,
                ReadHeaders(reader));
        }

        protected virtual void WriteHeaders(FileStream writer, HeaderInfo headerInfo)
        {
            writer.Write(new byte[] { FILE_VERSION, headerInfo.SerializerVersion });
        }

        protected virtual void WriteBody(FileStream writer, IEnumerable<SensorMetaDataModel> sensors, SensorMetaDataSerializer serializer)
        {
            foreach (var sensor in sensors)
            {
                var message = serializer.Serialize(sensor);
                var messageLength = new byte[4];
                // Copies the int's raw memory, so the prefix is in the machine's native byte
                // order; on a little-endian machine a 300-byte message gets the prefix 2C 01 00
                // 00.
                Buffer.BlockCopy(new int[] { message.Length }, 0, messageLength, 0, 4);
                writer.Write(messageLength);
                writer.Write(message);
            }
        }

        /// <summary>
        /// Reads the two header bytes Write puts and takes the second as the serializer version; an
        /// empty stream yields null.
        /// </summary>
        protected virtual HeaderInfo? ReadHeaders(FileStream reader)
        {
            if (reader.Position < reader.Length)
            {
                var buffer = new byte[2];
                reader.Read(buffer);
                return new HeaderInfo()
                {
                    SerializerVersion = buffer[1]
                };
            }
            else
            {
                return null;
            }
        }

        protected virtual IList<SensorMetaDataModel> ReadBody(FileStream reader, HeaderInfo? headerInfo)
        {
            var info = new List<SensorMetaDataModel>();
            var version = headerInfo!.SerializerVersion;
            var serializer = SensorMetaDataVersionSelector.GetSerializer(version);
            // Each pass consumes one 4-byte length and then that many payload bytes, reversing
            // WriteBody; the loop ends when the position reaches the end of the stream.
            while (reader.Position < reader.Length)
            {
                var messageLengthBuffer = new byte[4];
                reader.Read(messageLengthBuffer, 0, 4);
                var messageLength = new int[1];
                Buffer.BlockCopy(messageLengthBuffer, 0, messageLength, 0, 4);
                var messageLengthInt = messageLength[0];
                var buffer = new byte[messageLengthInt];
                reader.Read(buffer, 0, messageLengthInt);
                info.Add(serializer.Deserialize(buffer));
            }
            return info;
        }
    }
}
