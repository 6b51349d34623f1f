namespace ModelTester.Models;

/// <summary>
/// Коэффициенты технического состояния
/// </summary>
public struct Coeff
{
	/// <summary>
	/// Итоговый Кттс
	/// </summary>
	public static Param Ktts_sum = new()
	{
		Id = "Ktts",
		Name = "Кттс",
		Desc = "Итоговый Кттс",
		Value = 1,
		Default = 1,
		Min = 0.6f,
		Max = 1
	};

	/// <summary>
	/// Кттс эффективности системы охлаждения
	/// </summary>
	public static Param Ktts_eso = new()
	{
		Id = "Keso",
		Name = "Кэсо",
		Desc = "Кттс эффективности системы охлаждения",
		Value = 1,
		Default = 1,
		Min = 0.6f,
		Max = 1
	};

	/// <summary>
	/// Кттс скорости старения изоляции
	/// </summary>
	public static Param Ktts_ssi = new()
	{
		Id = "Kssi",
		Name = "Ксси",
		Desc = "Кттс скорости старения изоляции",
		Value = 1,
		Default = 1,
		Min = 0.6f,
		Max = 1
	};
	
	/// <summary>
	/// Кттс влагосодержания в масле
	/// </summary>
	public static Param Ktts_hum = new()
	{
		Id = "Khm",
		Name = "Квлм",
		Desc = "Кттс влагосодержания в масле",
		Value = 1,
		Default = 1,
		Min = 0.6f,
		Max = 1
	};

	/// <summary>
	/// Кттс влагосодержания в изоляции
	/// </summary>
	public static Param Ktts_humw = new()
	{
		Id = "Khw",
		Name = "Квли",
		Desc = "Кттс влагосодержания в изоляции",
		Value = 1,
		Default = 1,
		Min = 0.6f,
		Max = 1
	};

	/// <summary>
	/// Кттс изоляции по ЧР
	/// </summary>
	public static Param Ktts_pd = new()
	{
		Id = "Kpd",
		Name = "Кчр",
		Desc = "Кттс изоляции по ЧР",
		Value = 1,
		Default = 1,
		Min = 0.6f,
		Max = 1
	};

	/// <summary>
	/// Повреждения, дефекты и ухудшение состояния конструкции трансформатора
	/// </summary>
	public static Param Ktts_vt = new()
	{
		Id = "Kvt",
		Name = "Ккнс",
		Desc = "Кттс конструкции трасформатора",
		Value = 1,
		Default = 1,
		Min = 0.6f,
		Max = 1
	};

	/// <summary>
	/// Ktts_none sits in Pool.Ktts with Id "-", so GetKtts("-") returns it and Reset sets it to 1
	/// like every other coefficient.
	/// </summary>
	public static Param Ktts_none = new()
	{
		Id = "-",
		Name = "",
		Desc = "",
		Value = 1,
		Default = 1,
		Min = 0.6f,
		Max = 1
	};

	/// <summary>
	/// Кттс влияния газов
	/// </summary>
	public static Param Ktts_gaz = new()
	{
		Id = "Kgaz",
		Name = "Кгаз",
		Desc = "Кттс влияния газов",
		Value = 1,
		Default = 1,
		Min = 0.6f,
		Max = 1
	};

	/// <summary>
	/// Кттс по небалансу
	/// </summary>
	public static Param Ktts_unb = new()
	{
		Id = "Kunb",
		Name = "Кнеб",
		Desc = "Кттс по небалансу",
		Value = 1,
		Default = 1,
		Min = 0.6f,
		Max = 1
	};

	/// <summary>
	/// Кттс коммутационного ресурса РПН
	/// </summary>
	public static Param Ktts_cnt = new()
	{
		Id = "Kcnt",
		Name = "Крес",
		Desc = "Кттс коммутационного ресурса РПН",
		Value = 1,
		Default = 1,
		Min = 0.6f,
		Max = 1
	};

	/// <summary>
	/// Like every coefficient here, this one has range 0.6..1 and default 1, and Pool.SetKtts
	/// clamps any value it sets into that range.
	/// </summary>
	public static Param Ktts_prv = new()
	{
		Id = "Kprv",
		Name = "Кпрв",
		Desc = "Кттс состояния привода",
		Value = 1,
		Default = 1,
		Min = 0.6f,
		Max = 1
	};

	/// <summary>
	/// Unlike Sensor, the Id values here are literal strings, not nameof. Lookups must pass "Kcon",
	/// not "Ktts_con".
	/// </summary>
	public static Param Ktts_con = new()
	{
		Id = "Kcon",
		Name = "Ккон",
		Desc = "Кттс состояния контактных соединений",
		Value = 1,
		Default = 1,
		Min = 0.6f,
		Max = 1
	};

	/// <summary>
	/// Квиб is a condition coefficient. It is separate from the sensor readings Vb and Vbp, and
	/// GetValueName matches it only by its exact Name.
	/// </summary>
	public static Param Ktts_vib = new()
	{
		Id = "Kvib",
		Name = "Квиб",
		Desc = "Кттс состояния по вибрационным параметрам",
		Value = 1,
		Default = 1,
		Min = 0.6f,
		Max = 1
	};

	/// <summary>
	/// Name "Ккнс" is also used by Ktts_vt. GetValueName("Ккнс") returns Ktts_vt, because it comes
	/// first in Pool.Ktts.
	/// </summary>
	public static Param Ktts_ckv = new()
	{
		Id = "Kckv",
		Name = "Ккнс",
		Desc = "Кттс ухудшения состояния конструкции",
		Value = 1,
		Default = 1,
		Min = 0.6f,
		Max = 1
	};

	/// <summary>
	/// Every coefficient here, this one included, has Default 1, so the hard-coded 1 in Pool.Reset
	/// gives the same result as using Default.
	/// </summary>
	public static Param Ktts_cww = new()
	{
		Id = "Kcww",
		Name = "Кобм",
		Desc = "Кттс ухудшения прессовки обмоток",
		Value = 1,
		Default = 1,
		Min = 0.6f,
		Max = 1
	};
}
