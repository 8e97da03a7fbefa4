/*
 * Sensor metadata record whose SensorId is fixed at construction; Name, ModeNumber and Channels
 * keep their default values until a caller assigns them.
 */
using System.Collections.Generic;

namespace EldaDex.TCU.MetaData.Model
{
    class SensorMetaDataModel
    {
        public SensorMetaDataModel(int sensorId)
        {
            SensorId = sensorId;
        }

        public int SensorId { get; }
        public string? Name { get; set; }
        public int ModeNumber { get; set; }
        public IList<ChannelMetaDataModel> Channels { get; set; }
    }
}
