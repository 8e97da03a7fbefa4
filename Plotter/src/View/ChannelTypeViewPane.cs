/*
 * Holds the display data for one channel row: its grid row, its type, its channel names and the
 * brushes that colour them. Each constructor stores the row and type and then calls
 * SetChannelBrush, which picks colours from the type string alone. IsEMG turns the type into a
 * Visibility, so bound elements show only for the "EMG" type.
 */
using System.Windows.Media;
using System;

namespace Plotter.View
{
    class ChannelTypeViewPane
    {
        /// <summary>
        /// Single-channel form: only MainChannelName is set, and the axis names stay null.
        /// </summary>
        public ChannelTypeViewPane(int rowIndex, String channelType, String channelName)
        {
            RowIndex = rowIndex;
            ChannelType = channelType;
            MainChannelName = channelName;
            SetChannelBrush();
        }

        /// <summary>
        /// Three-axis form. SetChannelBrush reads only ChannelType, so calling it before the axis
        /// names are set is harmless.
        /// </summary>
        public ChannelTypeViewPane(int rowIndex, String channelType, String xAxisName, String yAxisName, String zAxisName)
        {
            RowIndex = rowIndex;
            ChannelType = channelType;
            SetChannelBrush();
            XAxisChannelName = xAxisName;
            YAxisChannelName = yAxisName;
            ZAxisChannelName = zAxisName;
        }

        public int RowIndex { get; set; }
        public int ChannelCount { get; set; }
        public String ChannelType { get; set; }
        public String XAxisChannelName { get; set; }
        public String YAxisChannelName { get; set; }
        public String ZAxisChannelName { get; set; }
        public String MainChannelName { get; set; }
        public Brush EMGChannelColor { get; set; }
        public Brush XAxisChannelColor { get; set; }
        public Brush YAxisChannelColor { get; set; }
        public Brush ZAxisChannelColor { get; set; }
        public System.Windows.Visibility IsEMG
        {
            get
            {
                if (ChannelType == "EMG")
                    return System.Windows.Visibility.Visible;
                else
                    return System.Windows.Visibility.Collapsed;
            }
            // Assignments are discarded; the value always follows ChannelType.
            set { }
        }

        public void SetChannelBrush()
        {
            BrushConverter bc = new BrushConverter();

            // The match is exact and case-sensitive. ACC and GYRO share one three-colour palette,
            // and any other type leaves every brush null.
            switch (ChannelType)
            {
                case "EMG":
                    EMGChannelColor = (Brush)bc.ConvertFromString("#E9FF67");
                    break;
                case "ACC":
                case "GYRO":
                    XAxisChannelColor = (Brush)bc.ConvertFromString("#FF6666");
                    YAxisChannelColor = (Brush)bc.ConvertFromString("#EAFC7E");
                    ZAxisChannelColor = (Brush)bc.ConvertFromString("#5F5FFF");
                    break;
            }

        }

    }
}
