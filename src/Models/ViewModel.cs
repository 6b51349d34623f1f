/*
 * Builds the chart model for a set of parameters looked up by id in Pool. For each parameter the
 * constructor seeds a point collection at the current value, creates a colored Y axis and a line
 * series bound to that axis by index, so Values, YAxes and Series share positions. All series
 * share one X axis whose labels come from LabelFormat, which treats the first PointCount positions
 * as blank seed area and later ones as elapsed time scaled by TimeAccelerator. PointerDown stores
 * the points nearest the pointer and the X of the first of them.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using LiveChartsCore;
using LiveChartsCore.ConditionalDraw;
using LiveChartsCore.Defaults;
using LiveChartsCore.Drawing;
using LiveChartsCore.Kernel;
using LiveChartsCore.Kernel.Events;
using LiveChartsCore.Kernel.Sketches;
using LiveChartsCore.Measure;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Drawing;
using LiveChartsCore.SkiaSharpView.Painting;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ModelTester.Models
{
    /// <summary>
    /// TIME_NONE is -1 so that TIME_MIN through TIME_WEEK take 0 to 3; LabelFormat returns "?" for
    /// TIME_NONE.
    /// </summary>
    public enum enTimeAccel
    {
        TIME_NONE = -1,
        TIME_MIN,
        TIME_HOUR,
        TIME_DAY,
        TIME_WEEK
    }

    public partial class ViewModel : ObservableObject
    {
        #region Colors
        static readonly SKColor blue = new(0xFF0078D4);
        static readonly SKColor red = new(0xFFD13438);
        static readonly SKColor yellow = new(0xFFFFAA44);
        static readonly SKColor green = new(0xFF00AD56);
        static readonly SKColor cyan = new(0xFF00B7C3);
        static readonly SKColor magenta = new(0xFF8764B8);
        static readonly SKColor pink = new(0xFFE3008C);
        static readonly SKColor silver = new(0xFFC0C0C0);
        static readonly SKColor[] colors = { blue, red, yellow, green, cyan, magenta, pink, silver };
        #endregion Colors

        /// <summary>
        /// Number of seed points per series. It is also the X offset at which labels start and
        /// below which points get the conditional paint.
        /// </summary>
        public static readonly int PointCount = 16;
        /// <summary>
        /// One collection per parameter, at the same index as its axis and series; seeded with X
        /// from 0 to 15.
        /// </summary>
        public ObservableCollection<ObservablePoint>[] Values;
        public ObservableCollection<ISeries> Series { get; set; }
        public Axis[] XAxes { get; set; }
        public Axis[] YAxes { get; set; }
        /// <summary>
        /// X of the point found by the last PointerDown; stays unchanged when nothing was found.
        /// </summary>
        public double X { get; set; } = 0;
        public enTimeAccel TimeAccelerator { get; set; }
        public IEnumerable<ChartPoint> Points { get; set; }
        public bool Pressed { get; set; } = false;

        /// <summary>
        /// Shifts the X value back by PointCount, so seed positions get an empty label and later
        /// positions count time from zero.
        /// </summary>
        string LabelFormat(double value)
        {
            value -= PointCount;
            if (value < 0) return "";
            TimeSpan ts = TimeSpan.MinValue;
            switch (TimeAccelerator)
            {
                // Example: value 91 gives 75 minutes, shown as "01:15".
                case enTimeAccel.TIME_MIN://0..60 (minutes)
                    ts = TimeSpan.FromMinutes(value);
                    return ts.ToString("hh\\:mm");

                // Example: value 46 gives 30 hours, so Days is 1 and Hours is 6, printed as day
                // count, its letter, hour count, its letter.
                case enTimeAccel.TIME_HOUR://0..24 / 24..48 (hour)
                    ts = TimeSpan.FromHours(value);
                    if (value < 24) return ts.Hours.ToString() + "ч";
                    else return ts.Days.ToString() + "д" + ts.Hours.ToString() + "ч";

                // FromDays keeps ts.Days equal to the whole part of value; value 25 gives 9 days,
                // split into 1 week and 2 days.
                case enTimeAccel.TIME_DAY://0..7 / 7..14 / 14..21 / 21..28 / 28..35 (days)
                    ts = TimeSpan.FromDays(value);
                    if (value < 7) return ts.Days.ToString() + "д";
                    else return (ts.Days / 7).ToString() + "н" + (ts.Days % 7).ToString() + "д";

                // Value is read as weeks through FromDays, so ts.Days is the week count, grouped
                // by 4; value 26 gives 10, printed as 2 and 2.
                case enTimeAccel.TIME_WEEK:
                    ts = TimeSpan.FromDays(value);
                    if (value < 4) return ts.Days.ToString() + "н";
                    else return (ts.Days / 4).ToString() + "м" + (ts.Days % 4).ToString() + "н";

                default:
                    return "?";
            }
        }
        
        /// <summary>
        /// https://github.com/Live-Charts/Live-Charts/blob/199d32e93887f8a97b94be64339b9293da72707f/mvvm_sample/Examples/XamarinFormsSamples/ViewModels/SynchronizedHoverViewModel.cs#L72
        /// https://github.com/Live-Charts/Live-Charts/blob/4bfbb6f3ceb31c77fab264447f2a23217a37cbe3/samples_app/SamplesApp/XamarinForms/SamplesApp/Helpers/StringToColorHelper.cs
        /// https://github.com/Live-Charts/Live-Charts/blob/f0039bcacd68b158b232c00aed21cecf126e93b2/mvvm_sample/Examples/XamarinFormsSamples/Views/SynchronizedHoverView.cs#L26
        /// </summary>
        /// <param name="paramIds"></param>
        /// <exception cref="ArgumentException"></exception>
        public ViewModel(string[] paramIds)
        {
            // Each parameter takes the color at its own index, so at most eight parameters are
            // accepted.
            if (paramIds.Length > colors.Length) throw new ArgumentException("param.Length > colors.Length!");
            Series = new ObservableCollection<ISeries>();
            Values = new ObservableCollection<ObservablePoint>[paramIds.Length];
            YAxes = new Axis[paramIds.Length];
            // Ranges of the visible Y axes built so far, used to hide axes that repeat one.
            List<(double, double)> axisLimits = new();
            // One shared X axis; MinStep 1 keeps labels on whole positions.
            XAxes = new Axis[] { new Axis
            {
                TextSize = 14,
                Labeler = LabelFormat,
                //https://livecharts.dev/docs/XamarinForms/2.0.0-beta.650/CartesianChart.Axis.Key
                MinStep = 1,
                SeparatorsPaint = new SolidColorPaint(SKColors.LightSlateGray) { StrokeThickness = 1 },
            }};
            for (int i = 0; i < paramIds.Length; i++)
            {
                Param param = Pool.GetParam(paramIds[i]);
                Values[i] = new ObservableCollection<ObservablePoint>();

                // Every seed point holds the parameter's value at construction time.
                for (int j = 0; j < PointCount; j++)
                    Values[i].Add(new ObservablePoint(j, param.Value));

                double mn = param.Min;
                double mx = param.Max;
                if (param.IsTemp)
                {
                    mn = -20;
                    mx = 200;
                }
                bool isVisible = true;
                // Exact comparison of both bounds: a parameter whose range equals an earlier
                // visible one still gets its own axis with the same limits, so its line scales
                // identically, but the axis is hidden to avoid a duplicate scale.
                foreach (var axisLimit in axisLimits)
                {
                    if (axisLimit.Item1 == mn && axisLimit.Item2 == mx)
                    {
                        isVisible = false;
                        break;
                    }
                }
                if (isVisible)
                    axisLimits.Add((mn, mx));

                // Limits are widened by 4% of the range on each side; for a temperature range of
                // -20 to 200 the span 220 adds 8.8, giving -28.8 to 208.8.
                YAxes[i] = new Axis
                {
                    MaxLimit = mx + (mx - mn) * 0.04,
                    MinLimit = mn - (mx - mn) * 0.04,
                    SeparatorsPaint = new SolidColorPaint(SKColors.LightSlateGray) {  StrokeThickness = 1 },
                    ShowSeparatorLines = i==0,//для temp будет отображаться четко по диаметру графика
                    Padding = new Padding(5, 0, 10, 0),
                    TextSize = 14,
                    LabelsPaint = new SolidColorPaint(colors[i]),
                    TicksPaint = new SolidColorPaint(colors[i]),
                    SubticksPaint = new SolidColorPaint(colors[i]),
                    DrawTicksPath = true,
                    IsVisible = isVisible,
                };
                // ScalesYAt ties the series to YAxes[i]; the Tag keeps the same color as the line.
                var series = new LineSeries<ObservablePoint>
                {
                    Values = Values[i],
                    Name = param.Name,
                    LineSmoothness = 0,
                    ScalesYAt = i,
                    Stroke = new SolidColorPaint(colors[i], 3),
                    GeometryStroke = new SolidColorPaint(colors[i], 4),
                    GeometrySize = 7,
                    Tag = colors[i],
                    DataPadding = new LvcPoint(0, 0),
                    Fill = null
                };
                // SecondaryValue is the point's X, so the seed points below PointCount get a paint
                // created with IsPaused set instead of the normal one.
                series.WithConditionalPaint(new SolidColorPaint()
                {
                    IsPaused = true
                }).When(point => point.Coordinate.SecondaryValue < PointCount);

                Series.Add(series);
            }
        }

        //https://learn.microsoft.com/en-us/dotnet/communitytoolkit/mvvm/generators/relaycommand
        /// <summary>
        /// https://livecharts.dev/docs/XamarinForms/2.0.0-beta.450/CartesianChart.PointerFeatures#remarks
        /// </summary>
        /// <param name="args"></param>
        [RelayCommand]
        public void PointerDown(PointerCommandArgs args)
        {
            var chartView = (ICartesianChartView<SkiaSharpDrawingContext>)args.Chart;
            // Takes the points whose X is closest to the pointer, comparing only X.
            Points = chartView.GetPointsAt(new (args.PointerPosition.X, args.PointerPosition.Y), TooltipFindingStrategy.CompareOnlyXTakeClosest);
            Pressed = true;

            // identify all the points close to the pointer 
            foreach (var point in Points)
            {
                // X comes from the first point backed by an ObservablePoint; a null X becomes 0.
                if (point.Context.DataSource is ObservablePoint opoint)
                {
                    X = opoint.X.GetValueOrDefault();
                    break;
                }
            }
        }
    }
}
