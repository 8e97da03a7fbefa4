/*
 * View models for a per-plot legend: a custom annotation rendered by the PlotLegend view holds an
 * observable list of channel labels. Each label keeps a fixed channel index and text, but its
 * brush raises change notifications, so it can be recolored after creation.
 */
using System.Collections.ObjectModel;
using System.Windows.Media;
using Plotter.ViewModel.Utility;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Visuals.Annotations;

namespace Plotter.ViewModel.Annotations
{
    public class PlotLegendChannelLabelViewModel : PropertyChangedBase
    {
        /// <summary>
        /// Defaults the label brush to white.
        /// </summary>
        public PlotLegendChannelLabelViewModel(int channelIndex, string labelText) : this(channelIndex, labelText, Brushes.White)
        {
        }

        public PlotLegendChannelLabelViewModel(int channelIndex, string labelText, SolidColorBrush color)
        {
            ChannelIndex = channelIndex;
            Color = color;
            Text = labelText;
        }

        public int ChannelIndex { get; }

        private SolidColorBrush _color;
        public SolidColorBrush Color
        {
            get { return _color; }
            set { SetProperty(ref _color, value); }
        }

        public string Text { get; }
    }

    public class PlotLegendViewModel : CustomAnnotationViewModel
    {
        public ObservableCollection<PlotLegendChannelLabelViewModel> LegendLabels { get; } = new ObservableCollection<PlotLegendChannelLabelViewModel>();

        public PlotLegendViewModel()
        {
            // In relative mode X1 is a fraction of the surface width, so X1 = 1 with a right
            // anchor puts the legend's right edge on the plot's right edge.
            CoordinateMode = AnnotationCoordinateMode.Relative;
            HorizontalAnchorPoint = HorizontalAnchorPoint.Right;
            X1 = 1;
        }

        public int PlotIndex { get; set; }
            
        public override System.Type ViewType => typeof(global::Plotter.View.Annotations.PlotLegend);
    }
}
