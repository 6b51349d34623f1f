// Stand-in for SharpVectors' SvgViewbox (the package is not served here). It is no SVG renderer:
// it reads the <circle> elements of the file named by Source, relative to the program's folder,
// and shows them as ellipses, which is all the LED pictures of this program hold.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml.Linq;

namespace SharpVectors.Converters;

public class SvgViewbox : Viewbox
{
    private Uri? _source;

    public Uri? Source
    {
        get => _source;
        set
        {
            _source = value;
            Child = value == null ? null : Load(value);
        }
    }

    private static UIElement Load(Uri uri)
    {
        string path = uri.IsAbsoluteUri ? uri.LocalPath : System.IO.Path.Combine(AppContext.BaseDirectory, uri.OriginalString);
        XElement svg = XDocument.Load(path).Root!;
        Canvas canvas = new()
        {
            Width = (double?)svg.Attribute("width") ?? 0,
            Height = (double?)svg.Attribute("height") ?? 0,
        };
        foreach (XElement circle in svg.Descendants().Where(e => e.Name.LocalName == "circle"))
        {
            double r = (double)circle.Attribute("r")!;
            Ellipse ellipse = new()
            {
                Width = 2 * r,
                Height = 2 * r,
                Fill = (Brush)new BrushConverter().ConvertFromString((string?)circle.Attribute("fill") ?? "Black")!,
            };
            Canvas.SetLeft(ellipse, (double)circle.Attribute("cx")! - r);
            Canvas.SetTop(ellipse, (double)circle.Attribute("cy")! - r);
            canvas.Children.Add(ellipse);
        }
        return canvas;
    }
}
