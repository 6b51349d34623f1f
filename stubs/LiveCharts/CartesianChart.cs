// Stand-in for LiveChartsCore.SkiaSharpView.WPF's CartesianChart (see Core.cs). It draws nothing
// but a transparent plot area that takes the pointer; it finds points and scales data to pixels
// over the whole control, from the series' values and the first axes' limits.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using LiveChartsCore.Drawing;
using LiveChartsCore.Kernel;
using LiveChartsCore.Kernel.Events;
using LiveChartsCore.Kernel.Sketches;
using LiveChartsCore.Measure;
using LiveChartsCore.SkiaSharpView.Drawing;

namespace LiveChartsCore.SkiaSharpView.WPF;

public class CartesianChart : Control, ICartesianChartView<SkiaSharpDrawingContext>
{
    public static readonly DependencyProperty SeriesProperty = DependencyProperty.Register(
        nameof(Series), typeof(IEnumerable<ISeries>), typeof(CartesianChart),
        new FrameworkPropertyMetadata(Array.Empty<ISeries>(), FrameworkPropertyMetadataOptions.AffectsRender));

    public static readonly DependencyProperty XAxesProperty = DependencyProperty.Register(
        nameof(XAxes), typeof(IEnumerable<Axis>), typeof(CartesianChart), new PropertyMetadata(Array.Empty<Axis>()));

    public static readonly DependencyProperty YAxesProperty = DependencyProperty.Register(
        nameof(YAxes), typeof(IEnumerable<Axis>), typeof(CartesianChart), new PropertyMetadata(Array.Empty<Axis>()));

    public static readonly DependencyProperty PointerPressedCommandProperty = DependencyProperty.Register(
        nameof(PointerPressedCommand), typeof(ICommand), typeof(CartesianChart));

    public CartesianChart()
    {
        CoreChart = new Chart<SkiaSharpDrawingContext>(this);
        CoreChart.Canvas.Invalidated += InvalidateVisual;
    }

    public Chart<SkiaSharpDrawingContext> CoreChart { get; }

    public IEnumerable<ISeries> Series
    {
        get => (IEnumerable<ISeries>)GetValue(SeriesProperty);
        set => SetValue(SeriesProperty, value);
    }

    public IEnumerable<Axis> XAxes
    {
        get => (IEnumerable<Axis>)GetValue(XAxesProperty);
        set => SetValue(XAxesProperty, value);
    }

    public IEnumerable<Axis> YAxes
    {
        get => (IEnumerable<Axis>)GetValue(YAxesProperty);
        set => SetValue(YAxesProperty, value);
    }

    public ICommand? PointerPressedCommand
    {
        get => (ICommand?)GetValue(PointerPressedCommandProperty);
        set => SetValue(PointerPressedCommandProperty, value);
    }

    public LegendPosition LegendPosition { get; set; } = LegendPosition.Hidden;
    public LegendOrientation LegendOrientation { get; set; }
    public IChartLegend<SkiaSharpDrawingContext>? Legend { get; set; }
    public LvcSize ControlSize => new(ActualWidth, ActualHeight);

    public LvcPointD ScaleDataToPixels(LvcPointD point)
    {
        var (xMin, xMax) = Limits(XAxes.FirstOrDefault(), p => p.Coordinate.SecondaryValue);
        var (yMin, yMax) = Limits(YAxes.FirstOrDefault(), p => p.Coordinate.PrimaryValue);
        // Scales over the whole control, leaving no room for axes or legend, unlike the library,
        // which maps into the plot area inside its draw margin; with X limits 0 to 10 and a width
        // of 500, X 5 lands at 250.
        return new((point.X - xMin) / (xMax - xMin) * ActualWidth, (yMax - point.Y) / (yMax - yMin) * ActualHeight);
    }

    public IEnumerable<ChartPoint> GetPointsAt(LvcPoint point, TooltipFindingStrategy strategy)
    {
        var (xMin, xMax) = Limits(XAxes.FirstOrDefault(), p => p.Coordinate.SecondaryValue);
        double x = xMin + point.X / ActualWidth * (xMax - xMin);
        // The strategy argument is ignored: each visible series gives its point nearest in X,
        // whatever strategy is passed.
        return Series.Where(s => s.IsVisible)
            .Select(s => s.Fetch().MinBy(p => Math.Abs(p.Coordinate.SecondaryValue - x)))
            .OfType<ChartPoint>()
            .ToList();
    }

    /// <summary>The axis' limits where it sets them, otherwise the span of the visible points.</summary>
    private (double min, double max) Limits(Axis? axis, Func<ChartPoint, double> value)
    {
        double[] values = Series.Where(s => s.IsVisible).SelectMany(s => s.Fetch()).Select(value).ToArray();
        double min = axis?.MinLimit ?? (values.Length > 0 ? values.Min() : 0);
        double max = axis?.MaxLimit ?? (values.Length > 0 ? values.Max() : 0);
        return max > min ? (min, max) : (min, min + 1);
    }

    protected override void OnMouseDown(MouseButtonEventArgs e)
    {
        base.OnMouseDown(e);
        Point position = e.GetPosition(this);
        PointerCommandArgs args = new(this, new LvcPoint(position.X, position.Y), e);
        if (PointerPressedCommand?.CanExecute(args) == true)
            PointerPressedCommand.Execute(args);
    }

    protected override void OnRender(DrawingContext drawingContext)
    {
        // Draws only a transparent rectangle so the control receives the pointer; the library
        // renders series, axes and legend here.
        drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
        CoreChart.Update();
    }
}
