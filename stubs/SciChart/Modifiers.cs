// Stand-in for the SciChart chart library (a renderer that is not rebuilt): chart modifiers that hold the flags
// bound to them and handle no input.
using System;
using System.Windows;
using System.Windows.Markup;
using SciChart.Charting.Visuals.Axes;
using SciChart.Data.Model;

namespace SciChart.Charting.ChartModifiers
{
    public enum ExecuteOn { MouseLeftButton, MouseRightButton }

    public enum ActionType { Pan, Zoom }

    public enum AxisDragModes { Pan }

    /// <summary>
    /// A Freezable, so bindings on a modifier set on the surface find the surface's DataContext.
    /// </summary>
    public abstract class ChartModifierBase : Freezable
    {
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register(nameof(IsEnabled), typeof(bool), typeof(ChartModifierBase), new PropertyMetadata(true));
        public static readonly DependencyProperty ExecuteOnProperty = DependencyProperty.Register(nameof(ExecuteOn), typeof(ExecuteOn), typeof(ChartModifierBase));

        public bool IsEnabled
        {
            get => (bool)GetValue(IsEnabledProperty);
            set => SetValue(IsEnabledProperty, value);
        }

        public ExecuteOn ExecuteOn
        {
            get => (ExecuteOn)GetValue(ExecuteOnProperty);
            set => SetValue(ExecuteOnProperty, value);
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    [ContentProperty(nameof(ChildModifiers))]
    public class ModifierGroup : ChartModifierBase
    {
        public static readonly DependencyProperty ChildModifiersProperty = DependencyProperty.Register(nameof(ChildModifiers), typeof(FreezableCollection<ChartModifierBase>), typeof(ModifierGroup));

        public ModifierGroup()
        {
            SetValue(ChildModifiersProperty, new FreezableCollection<ChartModifierBase>());
        }

        public FreezableCollection<ChartModifierBase> ChildModifiers => (FreezableCollection<ChartModifierBase>)GetValue(ChildModifiersProperty);
    }

    public class ZoomPanModifier : ChartModifierBase
    {
        public static readonly DependencyProperty XyDirectionProperty = DependencyProperty.Register(nameof(XyDirection), typeof(XyDirection), typeof(ZoomPanModifier));

        public XyDirection XyDirection
        {
            get => (XyDirection)GetValue(XyDirectionProperty);
            set => SetValue(XyDirectionProperty, value);
        }
    }

    public class MouseWheelZoomModifier : ChartModifierBase
    {
        /// <summary>
        /// No default is registered, so ActionType starts at Pan, the enum's first value.
        /// SciChart's MouseWheelZoomModifier zooms by default.
        /// </summary>
        public static readonly DependencyProperty ActionTypeProperty = DependencyProperty.Register(nameof(ActionType), typeof(ActionType), typeof(MouseWheelZoomModifier));
        public static readonly DependencyProperty XyDirectionProperty = DependencyProperty.Register(nameof(XyDirection), typeof(XyDirection), typeof(MouseWheelZoomModifier));

        public ActionType ActionType
        {
            get => (ActionType)GetValue(ActionTypeProperty);
            set => SetValue(ActionTypeProperty, value);
        }

        public XyDirection XyDirection
        {
            get => (XyDirection)GetValue(XyDirectionProperty);
            set => SetValue(XyDirectionProperty, value);
        }
    }

    public class RubberBandXyZoomModifier : ChartModifierBase
    {
        public static readonly DependencyProperty IsXAxisOnlyProperty = DependencyProperty.Register(nameof(IsXAxisOnly), typeof(bool), typeof(RubberBandXyZoomModifier));

        public bool IsXAxisOnly
        {
            get => (bool)GetValue(IsXAxisOnlyProperty);
            set => SetValue(IsXAxisOnlyProperty, value);
        }
    }

    public class YAxisDragModifier : ChartModifierBase
    {
        /// <summary>
        /// No default is registered, so DragMode starts at Pan, the only value here. SciChart's
        /// AxisDragModes also has Scale, which is this modifier's default there.
        /// </summary>
        public static readonly DependencyProperty DragModeProperty = DependencyProperty.Register(nameof(DragMode), typeof(AxisDragModes), typeof(YAxisDragModifier));

        public AxisDragModes DragMode
        {
            get => (AxisDragModes)GetValue(DragModeProperty);
            set => SetValue(DragModeProperty, value);
        }

        /// <summary>
        /// The range a scale drag from lastPoint to currentPoint gives the axis; the stand-in handles no
        /// drag, so only derived modifiers call it.
        /// </summary>
        protected virtual IRange CalculateScaledRange(Point currentPoint, Point lastPoint, bool isSecondHalf, IAxis axis)
        {
            // The axis's current range comes back unchanged, so a derived modifier that calls the
            // base gets no scaling. In SciChart, the base method works out a range scaled by the
            // drag between the two points.
            return axis.VisibleRange;
        }
    }

    public class CursorModifier : ChartModifierBase
    {
    }

    public class ZoomExtentsModifier : ChartModifierBase
    {
    }
}
