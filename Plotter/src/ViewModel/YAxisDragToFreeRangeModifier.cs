/*
 * Makes a vertical drag on a Y axis grow or shrink its visible range at both ends by the drag
 * distance as a fraction of the axis height. For example, dragging down 50 px on a 200 px axis
 * grows each end by 0.25. The result is clipped to any configured limit.
 */
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Visuals.Axes;
using SciChart.Data.Model;
using System.Windows;

namespace Plotter.ViewModel
{
    class YAxisDragToFreeRangeModifier : YAxisDragModifier
    {
        protected override IRange CalculateScaledRange(Point currentPoint, Point lastPoint, bool isSecondHalf, IAxis axis)
        {
            double amount = -(lastPoint.Y - currentPoint.Y) / axis.ActualHeight;
            var result = axis.VisibleRange.GrowBy(amount, amount);

            if (axis.VisibleRangeLimit != null)
            {
                result.ClipTo(axis.VisibleRangeLimit, axis.VisibleRangeLimitMode);
            }
            return result;
        }

    }


}
