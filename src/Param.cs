using System.ComponentModel;

namespace ModelTester;

/// <summary>
/// Параметр модели: датчик, результат расчета или коэффициент технического состояния
/// </summary>
public class Param : INotifyPropertyChanged
{
    public string Id { get; set; } = "";
    public string Name { get; set; } = "";
    public string Desc { get; set; } = "";
    public string Unit { get; set; } = "";
    public float Default { get; set; }
    public float Min { get; set; }
    public float Max { get; set; }
    public float Step { get; set; }
    /// <summary>
    /// Формат значения в полях ввода
    /// </summary>
    public string Format { get; set; } = "F1";
    public bool IsTemp { get; set; }
    public bool IsInt { get; set; }
    public bool IsResult { get; set; }

    /// <summary>
    /// Подпись параметра: описание и единица измерения
    /// </summary>
    public string FullDesc => Desc + ", " + Unit;

    private float _value;
    public float Value
    {
        get { return _value; }
        set
        {
            _value = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Set directly, the field changes the visibility without raising PropertyChanged.
    /// </summary>
    internal bool _visible = true;
    public bool Visible
    {
        get { return _visible; }
        set
        {
            _visible = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Null while there is no hint, so no empty tooltip pops up.
    /// </summary>
    private string? _toolTip;
    public string? ToolTip
    {
        get { return _toolTip; }
        set
        {
            _toolTip = value;
            OnPropertyChanged();
        }
    }

    public Param()
    {
    }

    /// <summary>
    /// Копия параметра без подписчиков на его изменения
    /// </summary>
    public Param(Param param)
    {
        Id = param.Id;
        Name = param.Name;
        Desc = param.Desc;
        Unit = param.Unit;
        Default = param.Default;
        Min = param.Min;
        Max = param.Max;
        Step = param.Step;
        Format = param.Format;
        IsTemp = param.IsTemp;
        IsInt = param.IsInt;
        IsResult = param.IsResult;
        _value = param.Value;
        _visible = param.Visible;
        _toolTip = param.ToolTip;
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
