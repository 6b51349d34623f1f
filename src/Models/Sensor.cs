namespace ModelTester.Models;

/// <summary>
/// Датчики
/// </summary>

public struct Sensor
{
	/// <summary>
	/// Коэффициент нагрузки (Кн)
	/// </summary>
	public static Param Kn = new()
	{
		Id = nameof(Kn),
		Name = "Кн",
		Desc = "Коэффициент нагрузки",
		Unit = "ед.",
		Value = 0.5f,
		Default = 0.5f,
		Max = 2,
		Format = "F2"
	};

	/// <summary>
	/// Температура окружающей среды (Тос)
	/// </summary>
	public static Param Tenv = new()
	{
		Id = nameof(Tenv),
		Name = "Тос",
		Desc = "Температура окружающей среды",
		Unit = "°C",
		Value = 20,
		Default = 20,
		Min = -20,
		Max = 60,
		IsTemp = true
	};

	/// <summary>
	/// Относительная влажность масла (Вотн)
	/// </summary>
	public static Param Hrel = new()
	{
		Id = nameof(Hrel),
		Name = "Вотн",
		Desc = "Относительная влажность масла",
		Unit = "%",
		Value = 0,
		Max = 40
	};

	/// <summary>
	/// Абсолютное влагосодержание масла (Вабс)
	/// </summary>
	public static Param Habs = new()
	{
		Id = nameof(Habs),
		Name = "Вабс",
		Desc = "Абсолютное влагосодержание масла",
		Unit = "ppm",
		Value = 0,
		Max = 40
	};

	/// <summary>
	/// Вибрация в баке трансформатора (Вибр)
	/// </summary>
	public static Param Vb = new()
	{
		Id = nameof(Vb),
		Name = "Вибр",
		Desc = "Вибрация в баке трансформатора",
		Unit = "мм/c",
		Value = 0,
		Max = 40
	};

	/// <summary>
	/// Уровень частичных разрядов (ЧР)
	/// </summary>
	public static Param Pd = new()
	{
		Id = "PD",
		Name = "ЧР",
		Desc = "Уровень частичных разрядов",
		Unit = "дБм",
		Value = -70,
		Default = -70,
		Min = -70
	};

	/// <summary>
	/// Номинальный ток обмотки
	/// </summary>
	public static Param In = new()
	{
		Id = nameof(In),
		Name = "In",
		Desc = "Номинальный ток",
		Unit = "А",
		Value = 100,
		Default = 100,
		Min = 1,
		Max = 500
	};

	/// <summary>
	/// Фактический ток обмотки
	/// </summary>
	public static Param Ic = new()
	{
		Id = nameof(Ic),
		Name = "Ic",
		Desc = "Текущий ток",
		Unit = "А",
		Value = 0,
		Default = 0,
		Min = 0,
		Max = 1000
	};

	/// <summary>
	/// Амплитуда вектора небаланса
	/// </summary>
	public static Param Unb = new()
	{
		Id = nameof(Unb),
		Name = "Uнб",
		Desc = "Амплитуда вектора небаланса",
		Unit = "%",
		Value = 0,
		Min = 0,
		Max = 50
	};

	/// <summary>
	/// Тангенс ввода, фаза А
	/// </summary>
	public static Param TgA = new()
	{
		Id = nameof(TgA),
		Name = "TgA",
		Desc = "Тангенс ввода, фаза А",
		Unit = "%",
		Value = 0,
		Min = 0,
		Max = 10
	};

	/// <summary>
	/// Тангенс ввода, фаза B
	/// </summary>
	public static Param TgB = new()
	{
		Id = nameof(TgB),
		Name = "TgB",
		Desc = "Тангенс ввода, фаза B",
		Unit = "%",
		Value = 0,
		Min = 0,
		Max = 10
	};

	/// <summary>
	/// Тангенс ввода, фаза C
	/// </summary>
	public static Param TgC = new()
	{
		Id = nameof(TgC),
		Name = "TgC",
		Desc = "Тангенс ввода, фаза C",
		Unit = "%",
		Value = 0,
		Min = 0,
		Max = 10
	};

	/// <summary>
	/// Температура верхних слоев масла (Твсм)
	/// </summary>
	public static Param Tvsm = new()
	{
		Id = nameof(Tvsm),
		Name = "Твсм",
		Desc = "Температура верхних слоев масла",
		Unit = "°C",
		Value = 20,
		Default = 20,
		Min = -20,
		Max = 200,
		IsTemp = true
	};

	/// <summary>
	/// Текущая позиция РПН (Nпоз)
	/// </summary>
	public static Param Pos = new()
	{
		Id = nameof(Pos),
		Name = "Nпоз",
		Desc = "Текущая позиция РПН",
		Unit = "ед.",
		Value = 1,
		Default = 1,
		Min = 1,
		Max = 30,
		IsInt = true,
		Step = 1,
		Format = "F0"
	};

	/// <summary>
	/// Количество переключений в текущей позиции (Nпер)
	/// </summary>
	public static Param Cnt = new()
	{
		Id = nameof(Cnt),
		Name = "Nпер",
		Desc = "Количество переключений в текущей позиции",
		Unit = "ед.",
		Value = 0,
		Min = 0,
		Max = 10000,
		IsInt = true,
		Step = 100,
		Format = "F0"
	};

	/// <summary>
	/// Отклонение мощности от среднего значения (Мощн)
	/// </summary>
	public static Param Pow = new()
	{
		Id = nameof(Pow),
		Name = "Мощн",
		Desc = "Отклонение мощности от среднего",
		Unit = "%",
		Value = 0,
		Min = 0,
		Max = 70,
	};

	/// <summary>
	/// Отклонение вибрации от опорного значения (Вибр)
	/// </summary>
	public static Param Vbp = new()
	{
		Id = nameof(Vbp),
		Name = "Вибр",
		Desc = "Отклонение вибрации от опорного значения",
		Unit = "%",
		Value = 0,
		Min = 0,
		Max = 70,
	};

	/// <summary>
	/// Превышение температуры РПН над температурой бака (ΔTбк)
	/// </summary>
	public static Param dTp = new()
	{
		Id = nameof(dTp),
		Name = "ΔTбк",
		Desc = "Превышение температуры РПН над темп. бака",
		Unit = "°C",
		Value = 0,
		Min = 0,
		Max = 4
	};

	/// <summary>
	/// Четные гармоники в сигнале (Гчет)
	/// </summary>
	public static Param Kch = new()
	{
		Id = nameof(Kch),
		Name = "Гчет",
		Desc = "Четные гармоники в сигнале",
		Unit = "%",
		Value = 0,
		Min = 0,
		Max = 100
	};

	/// <summary>
	/// Нечетные гармоники в сигнале (Гнчт)
	/// </summary>
	public static Param Knch = new()
	{
		Id = nameof(Knch),
		Name = "Гнчт",
		Desc = "Нечетные гармоники в сигнале",
		Unit = "%",
		Value = 0,
		Min = 0,
		Max = 100
	};

	/// <summary>
	/// Концентрации газов. Водород (H2), Оксид углерода (CO), Диоксид углерода (CО2), Метан (CH4), Этан (C2H6), Этилен (C2H4), Ацетилен (С2H2)
	/// </summary>

	public static Param H2 = new()
	{
		Id = nameof(H2),
		Name = "H2",
		Desc = "Водород, концентрация",
		Unit = "%",
		Value = 0,
		Min = 0,
		Max = 0.02f,
		Format = "F4"
	};

	/// <summary>
	/// Concentration Max values differ by gas (CO 0.1, CO2 1, the others 0.02), and F4 keeps four
	/// decimals so a value such as 0.0015 still shows.
	/// </summary>
	public static Param CO = new()
	{
		Id = nameof(CO),
		Name = "CO",
		Desc = "Оксид углерода, концентрация",
		Unit = "%",
		Value = 0,
		Min = 0,
		Max = 0.1f,
		Format = "F4"
	};

	/// <summary>
	/// CO2's Max of 1 is fifty times the 0.02 limit of H2, CH4 and the C2 gases.
	/// </summary>
	public static Param CO2 = new()
	{
		Id = nameof(CO2),
		Name = "CO2",
		Desc = "Диоксид углерода, концентрация",
		Unit = "%",
		Value = 0,
		Min = 0,
		Max = 1,
		Format = "F4"
	};

	public static Param CH4 = new()
	{
		Id = nameof(CH4),
		Name = "CH4",
		Desc = "Метан, концентрация",
		Unit = "%",
		Value = 0,
		Min = 0,
		Max = 0.02f,
		Format = "F4"
	};

	public static Param C2H4 = new()
	{
		Id = nameof(C2H4),
		Name = "C2H4",
		Desc = "Этилен, концентрация",
		Unit = "%",
		Value = 0,
		Min = 0,
		Max = 0.02f,
		Format = "F4"
	};

	public static Param C2H6 = new()
	{
		Id = nameof(C2H6),
		Name = "C2H6",
		Desc = "Этан, концентрация",
		Unit = "%",
		Value = 0,
		Min = 0,
		Max = 0.02f,
		Format = "F4"
	};

	public static Param C2H2 = new()
	{
		Id = nameof(C2H2),
		Name = "C2H2",
		Desc = "Ацетилен, концентрация",
		Unit = "%",
		Value = 0,
		Min = 0,
		Max = 0.02f,
		Format = "F4"
	};

	/// <summary>
	/// GasInOil is the only gas entry shown with F2, since its range reaches 50 and is not a small
	/// fraction.
	/// </summary>
	public static Param GasInOil = new()
	{
		Id = nameof(GasInOil),
		Name = "Гсм",
		Desc = "Газосодержание в масле",
		Unit = "%",
		Value = 0,
		Min = 0,
		Max = 50,
		Format = "F2",
	};

	/***************************************************************************************************************/
	/*        Результаты расчета
	/***************************************************************************************************************/

	/// <summary>
	/// Наиболее нагретая точка (Тннт)
	/// </summary>
	public static Param TnntR = new()
	{
		Id = nameof(TnntR),
		Name = "Тннт",
		Desc = "Наиболее нагретая точка",
		Unit = "°C",
		Value = 20,
		Default = 20,
		Min = -20,
		Max = 200,
		IsResult = true,
		IsTemp = true,
	};

	/// <summary>
	/// Температура верхних слоев масла (Твсм)
	/// </summary>
	public static Param TvsmR = new()
	{
		Id = nameof(TvsmR),
		Name = "Твсм",
		Desc = "Температура верхних слоев масла",
		Unit = "°C",
		Value = 20,
		Default = 20,
		Min = -20,
		Max = 200,
		IsResult = true,
		IsTemp = true
	};

	/// <summary>
	/// Влагосодержание в твердой изоляции (Визл)
	/// </summary>
	public static Param HwR = new()
	{
		Id = nameof(HwR),
		Name = "Визл",
		Desc = "Влагосодержание в твердой изоляции",
		Unit = "%",
		Value = 0,
		Min = 0,
		Max = 100,
		IsResult = true,
		Format = "F2"
	};

	/// <summary>
	/// Коэффициент допустимой длительной перегрузки (Кдоп)
	/// </summary>
	public static Param KdopR = new()
	{
		Id = nameof(KdopR),
		Name = "Кдоп",
		Desc = "Коэффициент допустимой длительной перегрузки",
		Unit = "ед.",
		Value = 0,
		Min = 0,
		Max = 1.4f,
		IsResult = true
	};

	/// <summary>
	/// Оставшийся ресурс изоляции (Рес)
	/// </summary>
	public static Param ResR = new()
	{
		Id = nameof(ResR),
		Name = "Рес",
		Desc = "Остаточный ресурс изоляции",
		Unit = "%",
		Value = 100,
		Default = 100,
		Min = 0,
		Max = 100,
		IsResult = true
	};


	/// <summary>
	/// Коэффициент нагрузки (Кн)
	/// </summary>
	public static Param KnR = new()
	{
		Id = nameof(KnR),
		Name = "Кн",
		Desc = "Коэффициент нагрузки",
		Unit = "%",
		Value = 0,
		Default = 0,
		Max = 100,
		Format = "F2",
		IsResult = true
	};

	/// <summary>
	/// The entries from here on carry IsResult. Pool.Sensors holds them together with the inputs,
	/// so GetSensor, SetSensor and Reset reach them too.
	/// </summary>
	public static Param NagR = new()
	{
		Id = nameof(NagR),
		Name = "Нс",
		Desc = "Нагрузочная способность трансформатора",
		Unit = "%",
		Value = 0,
		Min = 0,
		Max = 100,
		IsResult = true
	};

	/// <summary>
	/// OverTmR is shown with F0, so a result of 12.6 hours displays as 13.
	/// </summary>
	public static Param OverTmR = new()
	{
		Id = nameof(OverTmR),
		Name = "Вдоп",
		Desc = "Допустимая продолжительность перегрузки",
		Unit = "час",
		Value = 0,
		Default = 0,
		Max = 1000,
		Format = "F0",
		IsResult = true
	};

	/// <summary>
	/// Запас по температуре закипания масла (Тзап)
	/// </summary>
	public static Param OilBoilResR = new()
	{
		Id = nameof(OilBoilResR),
		Name = "Тзап",
		Desc = "Запас по температуре закипания масла",
		Unit = "°С",
		Value = 0,
		Default = 0,
		Max = 400,
		IsResult = true
	};

	/// <summary>
	/// Температура конденсации влаги (Ткнд)
	/// </summary>
	public static Param DewpointR = new()
	{
		Id = nameof(DewpointR),
		Name = "Ткнд",
		Desc = "Температура конденсации влаги",
		Unit = "°С",
		Value = 0,
		Default = 0,
		Min = -40,
		Max = 400,
		IsResult = true
	};

	/// <summary>
	/// Температура образования пузырьков газа в масле (Тпуз)
	/// </summary>
	public static Param Tbubl = new()
	{
		Id = nameof(Tbubl),
		Name = "Тпуз",
		Desc = "Температура образования пузырьков газа в масле",
		Unit = "°C",
		Value = 0,
		Default = 0,
		Min = -20,
		Max = 200,
		IsResult = true,
		IsTemp = true
	};

	/// <summary>
	/// Абсолютное влагосодержание масла (Вабс)
	/// </summary>
	public static Param HabsR = new()
	{
		Id = nameof(HabsR),
		Name = "Вабс",
		Desc = "Абсолютное влагосодержание масла",
		Unit = "ppm",
		Value = 0,
		Max = 40,
		IsResult = true
	};

	/// <summary>
	/// Критическая температура
	/// </summary>
	public static Param TcrR = new()
	{
		Id = nameof(TcrR),
		Name = "Ткр",
		Desc = "Критическая температура",
		Unit = "°С",
		Value = 0,
		Default = 0,
		Min = -40,
		Max = 400,
		IsResult = true
	};

	/// <summary>
	/// Время достижения
	/// </summary>
	public static Param TimeCrR = new()
	{
		Id = nameof(TimeCrR),
		Name = "Вкр",
		Desc = "Время достижения",
		Unit = "мин",
		Value = 0,
		Default = 0,
		Min = 0,
		Max = 1000,
		Format = "F0",
		IsResult = true
	};
}
