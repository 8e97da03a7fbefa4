using System;

namespace EldaDex.TCU.MetaData.Serializer
{
    /// <summary>
    /// Picks the serializer that matches the version byte stored in a metadata file header.
    /// </summary>
    static class SensorMetaDataVersionSelector
    {
        public static SensorMetaDataSerializer GetSerializer(byte version)
        {
            switch (version)
            {
                case 1:
                    return new SensorMetaDataSerializer();
                default:
                    throw new NotSupportedException($"Sensor metadata serializer version {version} is not supported.");
            }
        }
    }
}
