using System.Windows.Controls;

namespace ModelTester;

/// <summary>
/// Цветная шкала под ползунком коэффициента
/// </summary>
public partial class UserControlSlider : UserControl
{
    public UserControlSlider()
    {
        InitializeComponent();
    }
}
