namespace EldaDex.TCU.MetaData.Model
{
    /// <summary>
    /// One channel's saved name beside the name the sensor gives it.
    /// </summary>
    class ChannelMetaDataModel
    {
        public string DefaultName { get; set; }
        public string Name { get; set; }
    }
}
