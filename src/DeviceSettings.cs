namespace ModelTester;

/// <summary>
/// Настройки прибора и трансформатора, которые читают модели
/// </summary>
public class DeviceSettings
{
    /// <summary>
    /// Номинальная температура наиболее нагретой точки, °C
    /// </summary>
    public float Tnntn { get; set; } = 98;
    public IsolClass IsolClass { get; set; } = IsolClass.ClassA;
    /// <summary>
    /// Предельное влагосодержание масла, ppm
    /// </summary>
    public float Hmp { get; set; } = 25;
    /// <summary>
    /// Температура масла, ниже которой влагосодержание не оценивается, °C
    /// </summary>
    public float Temin { get; set; } = 20;
    public LoadMode LoadMode { get; set; } = LoadMode.Nominal;
    public TransType TransType { get; set; } = TransType.TYPE_M;
    /// <summary>
    /// Номинальная мощность, МВА
    /// </summary>
    public float Power { get; set; } = 10;
    /// <summary>
    /// Срок службы, лет
    /// </summary>
    public float LifeTime { get; set; } = 25;
    /// <summary>
    /// Температура закипания масла, °C
    /// </summary>
    public float OilBoilingPoint { get; set; } = 140;
    /// <summary>
    /// Высота над уровнем моря, м
    /// </summary>
    public float Height { get; set; } = 0;
    /// <summary>
    /// Номинальный ток, А
    /// </summary>
    public float Inom { get; set; } = 100;
    /// <summary>
    /// Уровни предупреждения и аварии по небалансу вводов, %
    /// </summary>
    public float UnbWarning { get; set; } = 10;
    public float UnbAlarm { get; set; } = 20;
    public int MaxCountCommutation { get; set; } = 50000;
    public int NPos { get; set; } = 10;

    // Связь с прибором
    public Parity Parity { get; set; } = Parity.None;
    public string SelectedCOM { get; set; } = "COM1";
    public int Baudrate { get; set; } = 9600;
    public int DataBits { get; set; } = 8;
    public StopBits StopBits { get; set; } = StopBits.One;
    public string DeviceIPAddress { get; set; } = "127.0.0.1";
}
