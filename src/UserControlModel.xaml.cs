using System.Windows.Controls;

namespace ModelTester;

/// <summary>
/// Вкладка модели: входы и результаты, ползунки датчиков и их график
/// </summary>
public partial class UserControlModel : UserControl
{
    public UserControlModel()
    {
        InitializeComponent();
    }
}
