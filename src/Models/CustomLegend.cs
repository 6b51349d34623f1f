using LiveChartsCore;
using LiveChartsCore.Drawing;
using LiveChartsCore.Kernel;
using LiveChartsCore.Kernel.Sketches;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Drawing;
using LiveChartsCore.SkiaSharpView.Drawing.Geometries;
using LiveChartsCore.SkiaSharpView.Painting;
using LiveChartsCore.SkiaSharpView.VisualElements;
using LiveChartsCore.VisualElements;
using SkiaSharp;
using System.Collections.Generic;
using System.Linq;

namespace ModelTester.Models;

/// <summary>
/// Кастомная легенда для графиков
/// </summary>
public class CustomLegend : IChartLegend<SkiaSharpDrawingContext>
{
	/// <summary>
	/// The legend is drawn at this z-index and its text paint one above it, so the text is drawn
	/// over the panel.
	/// </summary>
	private static readonly int s_zIndex = 10050;

	/// <summary>
	/// Панель
	/// </summary>
	private readonly StackPanel<RoundedRectangleGeometry, SkiaSharpDrawingContext> _stackPanel;

	/// <summary>
	/// Цвет шрифта
	/// </summary>
	private readonly SolidColorPaint _fontPaint;

	/// <summary>
	/// .ctor()
	/// </summary>
	public CustomLegend()
	{
		_stackPanel = new StackPanel<RoundedRectangleGeometry, SkiaSharpDrawingContext>();

		_fontPaint = new SolidColorPaint(new SKColor(30, 20, 30))
		{
			ZIndex = s_zIndex + 1
		};
	}

	/// <summary>
	/// Отобразить легенду
	/// </summary>
	/// <param name="chart"></param>
	public void Draw(Chart<SkiaSharpDrawingContext> chart)
	{
		// The panel is always added first and then removed if the legend is Hidden, so a hidden
		// legend leaves no visual on the chart.
		LvcPoint point = chart.GetLegendPosition();

		// acomodo el stack panel segun corresponda
		_stackPanel.X = point.X;
		_stackPanel.Y = point.Y;

		// lo agrego al chart
		chart.AddVisual(_stackPanel);

		// si el chart no expone una posicion legal tengo que retirar el visual que agregue
		if (chart.LegendPosition == LiveChartsCore.Measure.LegendPosition.Hidden)
			chart.RemoveVisual(_stackPanel);
	}

	/// <summary>
	/// Измерить размер панели для сетки
	/// </summary>
	/// <param name="chart"></param>
	/// <returns></returns>
	public LvcSize Measure(Chart<SkiaSharpDrawingContext> chart)
	{
		// Measure rebuilds the panel on every call. The old children are removed from the chart
		// too, otherwise stale legend entries would stay drawn.
		_stackPanel.Orientation = ContainerOrientation.Horizontal;
		_stackPanel.MaxWidth = double.MaxValue; // unbounded
		_stackPanel.MaxHeight = chart.ControlSize.Height; // = chart size
		_stackPanel.HorizontalAlignment = Align.Start;

		// remove old elements
		var old = _stackPanel.Children.ToArray();
		foreach (var ve in old)
		{
			_stackPanel.Children.Remove(ve);
			chart.RemoveVisual(ve);
		}

		// add the children in our stackpanel
		foreach (var item in chart.ChartSeries)
		{
			if (item.IsVisibleAtLegend)
			{
				_stackPanel.Children.Add(new StackPanel<RectangleGeometry, SkiaSharpDrawingContext>
				{
					Padding = new Padding(12, 3),
					VerticalAlignment = Align.End,
					HorizontalAlignment = Align.End,
					Children =
					{
						new SVGVisual
						{
							// item.Tag must hold an SKColor. Any other Tag, or null, makes the
							// cast throw.
							Path = SKPath.ParseSvgPathData(SVGPoints.Circle),
							Width = 16,
							Height = 16,
							Stroke = new SolidColorPaint((SKColor)item.Tag, 6)
							{
								ZIndex = s_zIndex + 1
							}
						},
						new LabelVisual
						{
							Text = item.Name ?? string.Empty,
							Paint = _fontPaint,
							TextSize = 15,
							Padding = new Padding(8, 0, 0, 0),
							VerticalAlignment = Align.Start,
							HorizontalAlignment = Align.Start,
						}
					}
				});
			}
		}

		var size = _stackPanel.Measure(chart);
		// The reported width is fixed at 84 whatever the measured panel width is, so the chart
		// reserves only 84 for the legend even when the entries are wider.
		size.Width = 84;
		return size;
	}
}
