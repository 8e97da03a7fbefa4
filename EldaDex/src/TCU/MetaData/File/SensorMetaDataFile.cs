/*
 * Base for a sensor metadata file format: Write stores a sequence of sensor models to a stream and
 * Read rebuilds them as a list.
 */
using System.Collections.Generic;
using System.IO;

using EldaDex.TCU.MetaData.Model;

namespace EldaDex.TCU.MetaData.File
{
    abstract class SensorMetaDataFile
    {
        public abstract void Write(FileStream writer, IEnumerable<SensorMetaDataModel> sensors);
        public abstract IList<SensorMetaDataModel> Read(FileStream reader);
    }
}
