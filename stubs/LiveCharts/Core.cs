// Stand-in for the LiveChartsCore chart library (its WPF view is not served here, and the served
// core no longer has these types): the series, points, visuals and chart core this program calls.
// It renders nothing: a chart keeps its series, points and visuals, measures visuals from their
// content, and finds and scales points from the series' values and the axis limits.
using LiveChartsCore.Drawing;
using LiveChartsCore.Kernel;
using LiveChartsCore.Kernel.Sketches;
using LiveChartsCore.Measure;
using LiveChartsCore.VisualElements;

namespace LiveChartsCore
{
    public interface ISeries
    {
        string? Name { get; set; }
        bool IsVisible { get; set; }
        bool IsVisibleAtLegend { get; set; }
        object? Tag { get; set; }

        /// <summary>The series' points, X as the secondary and Y as the primary value.</summary>
        IEnumerable<ChartPoint> Fetch();
    }

    public class MotionCanvas
    {
        public event Action? Invalidated;

        /// <summary>
        /// Here it only raises Invalidated, which the WPF view answers by re-rendering; the
        /// library's canvas also draws and animates its geometries.
        /// </summary>
        public void Invalidate() => Invalidated?.Invoke();
    }

    public class Chart<TDrawingContext>
    {
        private readonly ICartesianChartView<TDrawingContext> _view;
        private readonly List<VisualElement<TDrawingContext>> _visuals = new();
        private LvcSize _legendSize;

        public Chart(ICartesianChartView<TDrawingContext> view)
        {
            _view = view;
        }

        public MotionCanvas Canvas { get; } = new();
        public LegendPosition LegendPosition => _view.LegendPosition;
        public LvcSize ControlSize => _view.ControlSize;
        public IEnumerable<ISeries> ChartSeries => _view.Series;

        /// <summary>
        /// The legend sits flush against an edge: Bottom puts its top-left corner at (0, control
        /// height minus legend height), Right at (control width minus legend width, 0), and any
        /// other position at the origin, whereas the library centres the legend along its edge;
        /// before the first Update the legend size is zero.
        /// </summary>
        public LvcPoint GetLegendPosition() => LegendPosition switch
        {
            LegendPosition.Bottom => new(0, ControlSize.Height - _legendSize.Height),
            LegendPosition.Right => new(ControlSize.Width - _legendSize.Width, 0),
            _ => new(0, 0),
        };

        public void AddVisual(VisualElement<TDrawingContext> visual)
        {
            if (!_visuals.Contains(visual))
                _visuals.Add(visual);
        }

        public void RemoveVisual(VisualElement<TDrawingContext> visual) => _visuals.Remove(visual);

        /// <summary>Measures and places the legend, as a chart does before it draws.</summary>
        public void Update()
        {
            // Only the legend is measured and drawn; the library's update also measures axes and
            // series and redraws the whole chart.
            if (_view.Legend == null) return;
            _legendSize = _view.Legend.Measure(this);
            _view.Legend.Draw(this);
        }
    }
}

namespace LiveChartsCore.Drawing
{
    public struct LvcPoint
    {
        public LvcPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct LvcPointD
    {
        public LvcPointD(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct LvcSize
    {
        public LvcSize(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }
        public double Height { get; set; }
    }

    public struct Padding
    {
        public Padding(double all) : this(all, all, all, all) { }

        public Padding(double horizontal, double vertical) : this(horizontal, vertical, horizontal, vertical) { }

        public Padding(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    public enum Align
    {
        Start,
        Middle,
        End,
    }

    public enum ContainerOrientation
    {
        Horizontal,
        Vertical,
    }

    public static class SVGPoints
    {
        /// <summary>A circle of diameter 100 whose box starts at the origin.</summary>
        public const string Circle = "M 0 50 A 50 50 0 1 1 100 50 A 50 50 0 1 1 0 50 Z";
    }
}

namespace LiveChartsCore.Measure
{
    public enum LegendPosition
    {
        Hidden,
        Top,
        Left,
        Right,
        Bottom,
    }

    public enum LegendOrientation
    {
        Auto,
        Horizontal,
        Vertical,
    }

    /// <summary>
    /// Only one strategy is declared here; the library defines several, such as comparing on X only
    /// or on both coordinates.
    /// </summary>
    public enum TooltipFindingStrategy
    {
        /// <summary>From each visible series, the point nearest in X.</summary>
        CompareOnlyXTakeClosest,
    }
}

namespace LiveChartsCore.Kernel
{
    public readonly struct Coordinate
    {
        public Coordinate(double secondaryValue, double primaryValue)
        {
            SecondaryValue = secondaryValue;
            PrimaryValue = primaryValue;
        }

        public double SecondaryValue { get; }
        public double PrimaryValue { get; }
    }

    public class ChartPointContext
    {
        public ChartPointContext(ISeries series, object? dataSource, int index)
        {
            Series = series;
            DataSource = dataSource;
            Index = index;
        }

        public ISeries Series { get; }
        public object? DataSource { get; }
        public int Index { get; }
    }

    public class ChartPoint
    {
        public ChartPoint(ISeries series, object? dataSource, int index, Coordinate coordinate)
        {
            Context = new ChartPointContext(series, dataSource, index);
            Coordinate = coordinate;
        }

        public ChartPointContext Context { get; }
        public Coordinate Coordinate { get; }
    }
}

namespace LiveChartsCore.Kernel.Events
{
    public class PointerCommandArgs
    {
        public PointerCommandArgs(object chart, LvcPoint pointerPosition, object? originalEventArgs)
        {
            Chart = chart;
            PointerPosition = pointerPosition;
            OriginalEventArgs = originalEventArgs;
        }

        public object Chart { get; }
        public LvcPoint PointerPosition { get; }
        public object? OriginalEventArgs { get; }
    }
}

namespace LiveChartsCore.Kernel.Sketches
{
    public interface IChartLegend<TDrawingContext>
    {
        void Draw(Chart<TDrawingContext> chart);
        LvcSize Measure(Chart<TDrawingContext> chart);
    }

    public interface ICartesianChartView<TDrawingContext>
    {
        IEnumerable<ISeries> Series { get; }
        LegendPosition LegendPosition { get; }
        IChartLegend<TDrawingContext>? Legend { get; }
        LvcSize ControlSize { get; }
        IEnumerable<ChartPoint> GetPointsAt(LvcPoint point, TooltipFindingStrategy strategy);
    }
}

namespace LiveChartsCore.Defaults
{
    public class ObservablePoint
    {
        public ObservablePoint() { }

        public ObservablePoint(double? x, double? y)
        {
            X = x;
            Y = y;
        }

        public double? X { get; set; }
        public double? Y { get; set; }
    }
}

namespace LiveChartsCore.ConditionalDraw
{
    using LiveChartsCore.SkiaSharpView.Painting;

    public static class ConditionalDrawExtensions
    {
        public static ConditionalPaintBuilder<TSeries> WithConditionalPaint<TSeries>(this TSeries series, SolidColorPaint paint)
            where TSeries : ISeries => new(series);
    }

    /// <summary>The stand-in draws no points, so the condition is accepted and no paint applied.</summary>
    public class ConditionalPaintBuilder<TSeries>
    {
        private readonly TSeries _series;

        public ConditionalPaintBuilder(TSeries series)
        {
            _series = series;
        }

        public TSeries When(Func<ChartPoint, bool> predicate) => _series;
    }
}

namespace LiveChartsCore.VisualElements
{
    public abstract class VisualElement<TDrawingContext>
    {
        public double X { get; set; }
        public double Y { get; set; }
        public Padding Padding { get; set; }
        public Align VerticalAlignment { get; set; } = Align.Middle;
        public Align HorizontalAlignment { get; set; } = Align.Middle;

        /// <summary>The size the element takes, padding included.</summary>
        public abstract LvcSize Measure(Chart<TDrawingContext> chart);

        protected LvcSize Padded(double width, double height) =>
            new(width + Padding.Left + Padding.Right, height + Padding.Top + Padding.Bottom);
    }

    public class StackPanel<TBackgroundGeometry, TDrawingContext> : VisualElement<TDrawingContext>
    {
        public List<VisualElement<TDrawingContext>> Children { get; } = new();
        public ContainerOrientation Orientation { get; set; }
        public double MaxWidth { get; set; } = double.MaxValue;
        public double MaxHeight { get; set; } = double.MaxValue;

        public override LvcSize Measure(Chart<TDrawingContext> chart)
        {
            double width = 0, height = 0;
            foreach (var child in Children)
            {
                LvcSize size = child.Measure(chart);
                if (Orientation == ContainerOrientation.Horizontal)
                {
                    width += size.Width;
                    height = Math.Max(height, size.Height);
                }
                else
                {
                    width = Math.Max(width, size.Width);
                    height += size.Height;
                }
            }
            LvcSize padded = Padded(width, height);
            return new(Math.Min(padded.Width, MaxWidth), Math.Min(padded.Height, MaxHeight));
        }
    }
}
