using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ModelTester.Models;

namespace ModelTester;

/// <summary>
/// Списки модулей и моделей, вкладки моделей над вкладками коэффициентов и курсор графиков
/// </summary>
public partial class UserControlTDM : UserControl
{
    /// <summary>
    /// Raised with the routed event of the model check box that was checked or unchecked.
    /// </summary>
    public event EventHandler? ModelsChanged;

    public UserControlTDM()
    {
        InitializeComponent();
    }

    private void CheckBox_Changed(object sender, RoutedEventArgs e)
    {
        ModelsChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Only the models of the selected modules are listed.
    /// </summary>
    private void ListBoxModules_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        foreach (ListBoxItem item in ListBoxModels.Items)
        {
            IModel? model = ModelProcessor.models.Find(x => x.Name == item.Name);
            bool shown = ListBoxModules.Items.OfType<ListBoxItem>().Any(m => m.IsSelected && m.Name == model?.ModuleName);
            item.Visibility = shown ? Visibility.Visible : Visibility.Collapsed;
        }
    }

    private ListBoxItem? FindModel(string name)
    {
        return ListBoxModels.Items.OfType<ListBoxItem>().FirstOrDefault(x => x.Name == name);
    }

    public void Model_Check(string name)
    {
        ListBoxItem? item = FindModel(name);
        if (item != null) item.IsSelected = true;
    }

    public void Model_Uncheck(string name)
    {
        ListBoxItem? item = FindModel(name);
        if (item != null) item.IsSelected = false;
    }

    public int Models_Selected()
    {
        return ListBoxModels.Items.OfType<ListBoxItem>().Count(x => x.IsSelected);
    }

    /// <summary>
    /// Enter commits the typed sensor value to its parameter.
    /// </summary>
    public void TextBox_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter && sender is TextBox textBox)
            textBox.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
    }
}
