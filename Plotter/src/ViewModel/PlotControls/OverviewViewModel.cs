/*
 * Backs the overview strip, which shows one series and a shared set of annotations in an Overview
 * control whose data context is this object. The series is restyled through the
 * OverviewLineSeriesStyle key defined in XAML. The owner wires OnPlotterViewModelPropertyChanged
 * to the plotter view model's property changes, so event lines and current-frame lines follow the
 * plotter's state.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.RenderableSeries;

using Plotter.Model;
using Plotter.ViewModel.Annotations;
using System.Windows.Media;
using Plotter.ViewModel;
using Plotter.ViewModel.Utility;
using Plotter.View;
using Plotter.Events;

namespace Plotter.ViewModel.PlotControls
{
    class OverviewViewModel : PropertyChangedBase
    {
        private NumericAxis _xAxis;

        /// <summary>
        /// The annotation collection and series are stored by reference, so the style key change
        /// affects the caller's series object, and X1 changes made here show wherever the same
        /// collection is bound.
        /// </summary>
        public OverviewViewModel(IRenderableSeriesViewModel data, ObservableCollection<IAnnotationViewModel> annotations, NumericAxis xAxis, Color traceColor)
        {
            Annotations = annotations;
            PlotData = data;
            TraceColor = traceColor;
            _xAxis = xAxis;

            //We can use styles defined in xaml.
            PlotData.StyleKey = "OverviewLineSeriesStyle";
            OverviewControl = new Overview { DataContext = this };
        }

        public ObservableCollection<IAnnotationViewModel> Annotations { get; }

        public Overview OverviewControl { get; }

        public IRenderableSeriesViewModel PlotData { get; }
        public Color TraceColor { get; }
        /// <summary>
        /// Unlike the other members, XAxis raises a change notification, so the bound control picks
        /// up a replaced axis.
        /// </summary>
        public NumericAxis XAxis
        {
            get { return _xAxis; }
            set
            {
                _xAxis = value;
                OnPropertyChanged("XAxis");
            }
        }

        /// <summary>
        /// Dispatches on the changed property's name; the sender must be a PlotterViewModel,
        /// because the cast result is used without a null check.
        /// </summary>
        public void OnPlotterViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var pViewModel = sender as PlotterViewModel;

            switch (e.PropertyName)
            {
                case "eventIndicators":
                    {
                        // For each (event id, x) pair, scans every annotation and moves each event
                        // line whose EventId matches to x; for example, a pair ("E1", 12.5) sets
                        // X1 = 12.5 on every line tagged "E1", and ids with no line change
                        // nothing.
                        foreach (var (eventID, x) in pViewModel.eventIndicators)
                        {
                            foreach (var annotation in Annotations)
                            {
                                if (annotation is EventIndicatorViewModel)
                                {
                                    var evAnnotation = annotation as EventIndicatorViewModel;
                                    
                                    if (evAnnotation.EventId == eventID)
                                    {
                                        evAnnotation.X1 = x;
                                    }
                                }
                            }
                        }

                        break;
                    }

                case "CurrentXFrame":
                    {
                        // Every current-frame line, not only the first, is moved to the plotter's
                        // CurrentXFrame.
                        foreach (var annotation in Annotations)
                        {
                            if (annotation is CurrentFrameIndicatorViewModel)
                            {
                                var currentFrameAnnotation = annotation as CurrentFrameIndicatorViewModel;
                                currentFrameAnnotation.X1 = pViewModel.CurrentXFrame;
                            }
                        }

                        break;
                    }

                case "MetricsXStart":
                    {
                        break;
                    }

                case "MetricsXEnd":
                    {
                        break;
                    }
            }
        }

    }
}
