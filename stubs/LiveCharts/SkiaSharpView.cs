// Stand-in for LiveChartsCore.SkiaSharpView (see Core.cs): axes, line series, paints and the
// visuals the program's legend and tooltip build. Paints only hold their settings.
using LiveChartsCore.Defaults;
using LiveChartsCore.Drawing;
using LiveChartsCore.Kernel;
using LiveChartsCore.SkiaSharpView.Painting;
using LiveChartsCore.VisualElements;
using SkiaSharp;

namespace LiveChartsCore.SkiaSharpView
{
    public class Axis
    {
        public double TextSize { get; set; } = 16;
        public Func<double, string>? Labeler { get; set; }
        public double MinStep { get; set; }
        public double? MinLimit { get; set; }
        public double? MaxLimit { get; set; }
        public SolidColorPaint? SeparatorsPaint { get; set; }
        public bool ShowSeparatorLines { get; set; } = true;
        public Padding Padding { get; set; }
        public SolidColorPaint? LabelsPaint { get; set; }
        public SolidColorPaint? TicksPaint { get; set; }
        public SolidColorPaint? SubticksPaint { get; set; }
        public bool DrawTicksPath { get; set; }
        public bool IsVisible { get; set; } = true;
        public object? Tag { get; set; }

        /// <summary>The space the axis takes beside the plot; the stand-in draws no axis.</summary>
        public LvcSize Size { get; set; }
    }

    public class LineSeries<TModel> : ISeries
    {
        public IEnumerable<TModel>? Values { get; set; }
        public string? Name { get; set; }
        public bool IsVisible { get; set; } = true;
        public bool IsVisibleAtLegend { get; set; } = true;
        public object? Tag { get; set; }
        public double LineSmoothness { get; set; }
        /// <summary>
        /// This stub's chart ignores the index and scales every series against the first Y axis;
        /// the library places each series on the Y axis at this index.
        /// </summary>
        public int ScalesYAt { get; set; }
        public SolidColorPaint? Stroke { get; set; }
        public SolidColorPaint? GeometryStroke { get; set; }
        public SolidColorPaint? Fill { get; set; }
        public double GeometrySize { get; set; }
        public LvcPoint DataPadding { get; set; }

        public IEnumerable<ChartPoint> Fetch()
        {
            int index = 0;
            foreach (TModel value in Values ?? Enumerable.Empty<TModel>())
            {
                if (value is ObservablePoint point && point.X.HasValue && point.Y.HasValue)
                    yield return new ChartPoint(this, point, index, new Coordinate(point.X.Value, point.Y.Value));
                index++;
            }
        }
    }
}

namespace LiveChartsCore.SkiaSharpView.Drawing
{
    public class SkiaSharpDrawingContext
    {
    }
}

namespace LiveChartsCore.SkiaSharpView.Drawing.Geometries
{
    public class RectangleGeometry
    {
    }

    public class RoundedRectangleGeometry
    {
    }
}

namespace LiveChartsCore.SkiaSharpView.Painting
{
    public class SolidColorPaint
    {
        public SolidColorPaint() { }

        public SolidColorPaint(SKColor color)
        {
            Color = color;
        }

        public SolidColorPaint(SKColor color, float strokeThickness) : this(color)
        {
            StrokeThickness = strokeThickness;
        }

        public SKColor Color { get; set; }
        public float StrokeThickness { get; set; } = 1;
        public int ZIndex { get; set; }
        public bool IsPaused { get; set; }
    }
}

namespace LiveChartsCore.SkiaSharpView.VisualElements
{
    using LiveChartsCore.SkiaSharpView.Drawing;

    public class SVGVisual : VisualElement<SkiaSharpDrawingContext>
    {
        public SKPath? Path { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public SolidColorPaint? Stroke { get; set; }

        public override LvcSize Measure(Chart<SkiaSharpDrawingContext> chart) => Padded(Width, Height);
    }

    public class LabelVisual : VisualElement<SkiaSharpDrawingContext>
    {
        public string Text { get; set; } = "";
        public SolidColorPaint? Paint { get; set; }
        public double TextSize { get; set; } = 12;

        /// <summary>Estimates the text box: an average glyph is about 0.6 of the text size wide.</summary>
        public override LvcSize Measure(Chart<SkiaSharpDrawingContext> chart) => Padded(Text.Length * TextSize * 0.6, TextSize);
    }
}
