using LiveChartsCore;
using LiveChartsCore.Drawing;
using LiveChartsCore.Kernel;
using LiveChartsCore.SkiaSharpView.Drawing;
using LiveChartsCore.SkiaSharpView.Drawing.Geometries;
using LiveChartsCore.SkiaSharpView.Painting;
using LiveChartsCore.SkiaSharpView.VisualElements;
using LiveChartsCore.VisualElements;
using SkiaSharp;
using System.Collections.Generic;

namespace ModelTester.Models;

/// <summary>
/// Кастомная подсказка для графиков: значения выбранных точек у курсора
/// </summary>
public class CustomTooltip
{
	/// <summary>
	/// Drawn above the legend, and its text one above the panel.
	/// </summary>
	private static readonly int s_zIndex = 10100;

	/// <summary>
	/// Панель
	/// </summary>
	private readonly StackPanel<RoundedRectangleGeometry, SkiaSharpDrawingContext> _stackPanel;

	/// <summary>
	/// Цвет шрифта
	/// </summary>
	private readonly SolidColorPaint _fontPaint;

	/// <summary>
	/// Размер панели при последнем показе
	/// </summary>
	public LvcSize Size { get; private set; }

	/// <summary>
	/// .ctor()
	/// </summary>
	public CustomTooltip()
	{
		_stackPanel = new StackPanel<RoundedRectangleGeometry, SkiaSharpDrawingContext>
		{
			Orientation = ContainerOrientation.Vertical,
			Padding = new Padding(8, 4),
		};

		_fontPaint = new SolidColorPaint(new SKColor(30, 20, 30))
		{
			ZIndex = s_zIndex + 1
		};
	}

	/// <summary>
	/// Показать значения точек на графике слева на x
	/// </summary>
	public void Show(IEnumerable<ChartPoint> points, Chart<SkiaSharpDrawingContext> chart, double x)
	{
		// The panel is rebuilt on every show; only the panel itself is on the chart.
		_stackPanel.Children.Clear();

		foreach (var point in points)
		{
			_stackPanel.Children.Add(new LabelVisual
			{
				Text = (point.Context.Series.Name ?? string.Empty) + ": " + point.Coordinate.PrimaryValue.ToString("F2"),
				Paint = _fontPaint,
				TextSize = 14,
				Padding = new Padding(0, 2),
				HorizontalAlignment = Align.Start,
			});
		}

		Size = _stackPanel.Measure(chart);
		_stackPanel.X = x;
		_stackPanel.Y = 0;
		chart.AddVisual(_stackPanel);
	}

	/// <summary>
	/// Убрать подсказку с графика
	/// </summary>
	public void Hide(Chart<SkiaSharpDrawingContext> chart)
	{
		chart.RemoveVisual(_stackPanel);
	}
}
