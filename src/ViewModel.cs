/*
 * Builds LiveCharts line-chart state for a set of parameters: one line series per parameter,
 * seeded with PointCount points at that parameter's current value. The X axis labels show elapsed
 * time in the unit chosen by TimeAccelerator, and there is one Y axis per parameter, or a single
 * visible shared scale when Coeffs.Ktts_sum is among them. The constructor fills Values, YAxes and
 * Series in parallel by parameter index, and colors supplies each index's color. PointerDown finds
 * the points nearest the pointer along X and stores the X of the first data point it finds.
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
using System.Windows;

namespace ModelTester
{
    public partial class ViewModel : ObservableObject
    {
        public ObservableCollection<ISeries> Series { get; set; }
        public Axis[] XAxes { get; set; }
        public Axis[] YAxes { get; set; }
        /// <summary>
        /// Each collection is the same object the matching series uses as Values, so adding a point
        /// to Values[i] extends line i on the chart.
        /// </summary>
        public ObservableCollection<ObservablePoint>[] Values;
        /// <summary>
        /// Also the X offset where time labels start and the X limit used by the conditional paint
        /// below.
        /// </summary>
        public static readonly int PointCount = 16; // Количество точек
        public double X { get; set; }
        /// <summary>
        /// Read by LabelFormat every time labels are drawn, so changing it affects the X labels
        /// from the next redraw on.
        /// </summary>
        public enTimeAccel TimeAccelerator { get; set; }
        /// <summary>
        /// Result of the last PointerDown hit test, ordered as the chart returns it.
        /// </summary>
        public IEnumerable<ChartPoint> Points { get; set; }
        public bool Pressed { get; set; }

        private string LabelFormat(double value)
        {
            // Seed points sit at X 0..PointCount-1, so only X values above PointCount get a time
            // label. With TIME_HOUR, X 20 gives 4, so "4ч", and X 40 gives 24, so 1 day 0 hours,
            // "1д0ч".
            value -= PointCount;      //Vmax - PointCount + i * (PointCount / Labels)
            if (value < 0) return "";     //значение смещения в секундах
            TimeSpan t = TimeSpan.MinValue;
            switch (TimeAccelerator)
            {
                case enTimeAccel.TIME_MIN: //минуты
                            t = TimeSpan.FromMinutes(value);
                    return $"{t:hh\\:mm}";
                case enTimeAccel.TIME_HOUR: //часы
                    t = TimeSpan.FromHours(value);
                    if (value < 24)
                        return t.Hours + "ч";
                    else
                        return t.Days + "д" + t.Hours + "ч";
                // With X 26, the offset is 10 days, so 10/7 and 10%7 give "1н3д".
                case enTimeAccel.TIME_DAY: //дни
                    t = TimeSpan.FromDays(value);
                    if (value < 7)
                        return t.Days + "д";
                    else
                        return (t.Days / 7) + "н" + (t.Days % 7) + "д";
                // The offset is taken as whole days, and the day count is split by 4. With X 22,
                // the offset is 6, giving "1м2н".
                case enTimeAccel.TIME_WEEK: //недели
                    t = TimeSpan.FromDays(value);
                    if (value < 4)
                        return t.Days + "н";
                    else
                        return (t.Days / 4) + "м" + (t.Days % 4) + "н";
                // TIME_NONE and any value outside the enum get "?".
                default:
                    return "?";
            }
        }

        public ViewModel(Param[] param)
        {
            // Each channel takes colors[iCh], and the table holds 7 entries, so more than seven
            // parameters are rejected before any state is built.
            if (param.Length > colors.Length) throw new ArgumentException("param.Length > colors.Length!");

            Series = new ObservableCollection<ISeries>();

            Values = new ObservableCollection<ObservablePoint>[param.Length];
            YAxes = new Axis[param.Length];

            //настройка осей:
            XAxes = new Axis[] {
                new Axis //ось X
                {
                    TextSize = 14,
                    
                    Labeler = (value => LabelFormat(value)), //делегат значения подписей

                    MinStep = 1, 
                    ForceStepToMin = true, //минимальный сдвиг и округление подписей
                    SeparatorsPaint = new SolidColorPaint(SKColors.LightSlateGray) { StrokeThickness = 1 } //цвета меток и линий
                }
            };

            //проверка на ktts_sum: если он есть - сделать единую шкалу для всех
            bool kttsFlag = false;
            // Any single match switches every channel to the shared scale mode.
            for (int i = 0; i < param.Length; i++)
                if (param[i] == Coeffs.Ktts_sum) kttsFlag = true;

            // The Y limits add a margin of 3% (shared mode) or 4% of Max−Min on each side. For Min
            // 0 and Max 100, that gives −3..103 or −4..104. In shared mode only axis 0 is visible,
            // and every series scales at index 0.
            for (int iCh = 0; iCh < param.Length; iCh++)
            {
                //настройка графиков
                Values[iCh] = new ObservableCollection<ObservablePoint>();

                //добавление точек на графики
                for (int i = 0; i < PointCount; i++)
                    Values[iCh].Add(new ObservablePoint(i, param[iCh].Value));

                //настройка меток и линий на Y: первый js свойственен всем осям, остальные - только им
                if (kttsFlag) //одна трубка с ktts_sum
                    YAxes[iCh] = new Axis
                    {
                        MaxLimit = param[iCh].Max + (param[iCh].Max - param[iCh].Min) * 0.03,
                        MinLimit = param[iCh].Min - (param[iCh].Max - param[iCh].Min) * 0.03,
                        SeparatorsPaint = new SolidColorPaint(SKColors.LightSlateGray) { StrokeThickness = 1 }, //цвета меток и линий
                        Padding = new Padding(10, 0, 10, 0),
                        TextSize = 14,

                        LabelsPaint = new SolidColorPaint(SKColors.Black),
                        TicksPaint = new SolidColorPaint(SKColors.Black),
                        SubticksPaint = new SolidColorPaint(SKColors.Black),
                        DrawTicksPath = true,

                        IsVisible = iCh == 0,
                    };
                else //для всех трубок
                    YAxes[iCh] = new Axis
                    {
                        MaxLimit = param[iCh].Max + (param[iCh].Max - param[iCh].Min) * 0.04,
                        MinLimit = param[iCh].Min - (param[iCh].Max - param[iCh].Min) * 0.04,
                        Tag = param[iCh].Name,
                        SeparatorsPaint = new SolidColorPaint(SKColors.LightSlateGray) { StrokeThickness = 1 }, //цвета меток и линий
                        ShowSeparatorLines = iCh == 0, //только левая ось Y показывает сетку
                        Padding = new Padding(5, 0, 10, 0),
                        TextSize = 14,

                        LabelsPaint = new SolidColorPaint(colors[iCh]),
                        TicksPaint = new SolidColorPaint(colors[iCh]),
                        SubticksPaint = new SolidColorPaint(colors[iCh]),
                        DrawTicksPath = true,
                    };


                //формирование графика
                var ls = new LineSeries<ObservablePoint>()
                {
                    Values = Values[iCh],
                    Name = param[iCh].Name, //имя графика

                    ScalesYAt = kttsFlag ? 0 : iCh, //индекс оси Y
                    Stroke = new SolidColorPaint(colors[iCh], 3), //cвейрф линии, толщина линии
                    LineSmoothness = 0, //сглаженность линии (число)

                    GeometryStroke = new SolidColorPaint(colors[iCh], 4), //свойства линии точек
                    GeometrySize = 7, //размер точки

                    Tag = colors[iCh], //связь с цветом
                    DataPadding = new LvcPoint(0, 0), //интервал по верт

                    Fill = null, //закраска 
                  
                };
                // The predicate matches points whose X is below PointCount, meaning the seed
                // points, and gives them a paint with IsPaused set in place of the regular one.
                // Points with X at or above PointCount keep GeometryStroke.
                ls.WithConditionalPaint(new SolidColorPaint { IsPaused = true }) //делает точки невидимыми после индекса X = PointCount
                    .When(point => point.Coordinate.SecondaryValue < PointCount);

                // Series order matches param order, so Series[i], Values[i] and YAxes[i] describe
                // the same parameter.
                Series.Add(ls);
            }
        }

        static readonly SKColor blue = new(0xFF0078D4);
        static readonly SKColor red = new(0xFFD13438);
        static readonly SKColor yellow = new(0xFFFFAA44);
        static readonly SKColor green = new(0xFF00AD56);
        static readonly SKColor cyan = new(0xFF00B7C3);
        static readonly SKColor magenta = new(0xFF8764B8);
        static readonly SKColor pink = new(0xFFE3008C);
        /// <summary>
        /// The order sets each channel's color by index, and the length caps how many parameters
        /// the constructor accepts.
        /// </summary>
        static readonly SKColor[] colors = new SKColor[] { blue, red, yellow, green, cyan, magenta, pink };

        /// <summary>
        /// The toolkit generates a PointerDownCommand for binding to the chart's pointer event.
        /// </summary>
        [RelayCommand]
        public void PointerDown(PointerCommandArgs args)
        {
            // Throws InvalidCastException if the sending chart is not a SkiaSharp cartesian chart
            // view.
            var press = (ICartesianChartView<SkiaSharpDrawingContext>)args.ChartCommandArgs.Chart;

            // Compares only the X distance, so it can return the nearest point of several series
            // at the same X.
            Points = press.GetPointsAt(
                new LiveChartsCore.Drawing.LvcPoint(args.PointerPosition.X, args.PointerPosition.Y), TooltipFindingStrategy.CompareOnlyXTakeClosest);

            // Set even when no point is found. In that case X keeps its previous value.
            Pressed = true;
            foreach (ChartPoint point in Points)
                if (point.Context.DataSource is ObservablePoint dataPoint)
                {
                    // A null X becomes 0. Only the first ObservablePoint counts, because the loop
                    // exits right after it.
                    X = dataPoint.X.GetValueOrDefault();
                    break;
                }
        }
    }
}
