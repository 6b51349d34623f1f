using System;
using System.Linq;

namespace ModelTester.Models;

/// <summary>
/// The arrays hold the same Param instances as the static fields in Sensor and Coeff, so a change
/// made through Pool shows up in Sensor.X as well. Sensors is always searched before Ktts.
/// </summary>
public static class Pool
{
	/// <summary>
	/// Коллекция датчиков
	/// </summary>
	public static Param[] Sensors = new Param[]
	{
		Sensor.Kn,
		Sensor.Tenv,
		Sensor.Hrel,
		Sensor.Habs,
		Sensor.Vb,
		Sensor.Pd,
		Sensor.Unb,
		Sensor.TgA,
		Sensor.TgB,
		Sensor.TgC,
		Sensor.Tvsm,
		Sensor.Pos,
		Sensor.Cnt,
		Sensor.Pow,
		Sensor.Vbp,
		Sensor.dTp,
		Sensor.Kch,
		Sensor.Knch,
		Sensor.In,
		Sensor.Ic,
		Sensor.H2, Sensor.CO, Sensor.CO2, Sensor.CH4, Sensor.C2H4, Sensor.C2H6, Sensor.C2H2,

		Sensor.GasInOil,

		Sensor.Tbubl,
		Sensor.TnntR,
		Sensor.TvsmR,
		Sensor.HwR,
		Sensor.KdopR,
		Sensor.ResR,
		Sensor.KnR,
		Sensor.NagR,
		Sensor.OverTmR,
		Sensor.OilBoilResR,
		Sensor.DewpointR,
		Sensor.HabsR,
		Sensor.TcrR,
		Sensor.TimeCrR,
	};
	
	/// <summary>
	/// Коллекция Коэффициентов технического состояния
	/// </summary>
	public static Param[] Ktts = new Param[]
	{
		Coeff.Ktts_sum, // Итоговый Кттс
		Coeff.Ktts_eso, // Кттс эффективности системы охлаждения
		Coeff.Ktts_ssi, // Кттс скорости старения изоляции
		Coeff.Ktts_hum, // Кттс влагосодержания в масле
		Coeff.Ktts_humw, // Кттс влагосодержания в изоляции
		Coeff.Ktts_pd, // Кттс изоляции по ЧР
		Coeff.Ktts_vt, // Кттс конструкции трасформатора
		Coeff.Ktts_none,
		Coeff.Ktts_gaz,
		Coeff.Ktts_unb,
		Coeff.Ktts_cnt,
		Coeff.Ktts_prv,
		Coeff.Ktts_con,
		Coeff.Ktts_vib,
		Coeff.Ktts_ckv,
		Coeff.Ktts_cww,
	};

	/// <summary>
	/// Поиск объекта по идентификатору
	/// </summary>
	/// <param name="Id"></param>
	/// <returns></returns>
	/// <exception cref="ArgumentException"></exception>
	public static Param GetSensor(string Id)
	{
		// Sensors holds input and result entries alike. Note that Sensor.Pd has Id "PD", not "Pd".
		var item = Sensors.FirstOrDefault(s => s.Id == Id);

		if (item == null)
			throw new ArgumentException($@"Не могу найти датчик {Id}");

		return item;
	}

	/// <summary>
	/// Поиск объекта по идентификатору
	/// </summary>
	/// <param name="Id"></param>
	/// <returns></returns>
	/// <exception cref="ArgumentException"></exception>
	public static Param GetKtts(string Id)
	{
		var item = Ktts.FirstOrDefault(s => s.Id == Id);

		if (item == null)
			throw new ArgumentException($@"Не могу найти КТТС {Id}");

		return item;
	}

	/// <summary>
	/// Поиск объекта по идентификатору
	/// </summary>
	/// <param name="Id"></param>
	/// <returns></returns>
	/// <exception cref="ArgumentException"></exception>
	public static Param GetParam(string Id)
	{
		// If an Id exists in both arrays, the sensor wins.
		var item = Sensors.FirstOrDefault(s => s.Id == Id);

		if (item == null)
		{
			item = Ktts.FirstOrDefault(s => s.Id == Id);

			if (item == null)
				throw new ArgumentException($@"Не могу найти параметр {Id}");
		}

		return item;
	}

	/// <summary>
	/// Поиск значения параметра по идентификатору
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	/// <exception cref="ArgumentException"></exception>
	public static float GetValue(string id)
	{
		// Works like GetParam but returns only the value. An unknown id throws instead of
		// returning 0.
		var item = Sensors.FirstOrDefault(x => x.Id == id);

		if (item == null)
			item = Ktts.FirstOrDefault(x => x.Id == id);

		if (item != null)
			return item.Value;

		throw new ArgumentException($@"Не могу найти параметр {id}");
	}

	/// <summary>
	/// Поиск значения и видимоcти параметра по его имени
	/// </summary>
	/// <exception cref="ArgumentException"></exception>
	/// <param name="name"></param>
	/// <returns></returns>
	public static float GetValueName(string name, out bool visible)
	{
		// Several names repeat: Кн (Kn and KnR), Твсм (Tvsm and TvsmR), Вабс (Habs and HabsR),
		// Вибр (Vb and Vbp). The first match in array order wins, so the input reading is
		// returned, never the result.
		var item = Sensors.FirstOrDefault(x => x.Name == name);

		if (item == null)
			item = Ktts.FirstOrDefault(x => x.Name == name);

		if (item != null)
		{
			visible = item.Visible;

			return item.Value;
		}

		throw new ArgumentException($@"Не могу найти параметр {name}");
	}

	/// <summary>
	/// Сброс всех датчиков к значениям по умолчанию
	/// </summary>
	public static void Reset()
	{
		// Entries without an explicit Default fall back to whatever Param initialises Default to.
		foreach (var s in Sensors)
			s.Value = s.Default;

		foreach (var s in Ktts)
			s.Value = 1;
	}

	/// <summary>
	/// Установка значения для КТТС
	/// </summary>
	/// <param name="id"></param>
	/// <param name="value"></param>
	/// <returns></returns>
	/// <exception cref="ArgumentException"></exception>
	public static bool SetKtts(string id, float value)
	{
		// Only Ktts is searched. A sensor Id throws even though it exists in Sensors.
		var item = Ktts.FirstOrDefault(x => x.Id == id);

		if (item != null)
		{
			// Clamps to the coefficient range: 0.2 becomes 0.6 and 1.3 becomes 1. The method never
			// returns false; an unknown id throws instead.
			if (value < 0.6f)
				value = 0.6f;

			if (value > 1)
				value = 1f;

			item.Value = value;

			return true;
		}

		throw new ArgumentException($@"Не могу найти КТТС {id}");
	}

	/// <summary>
	/// Установка значения для сенсора
	/// </summary>
	/// <param name="id"></param>
	/// <param name="value"></param>
	/// <exception cref="ArgumentException"></exception>
	public static void SetSensor(string id, float value)
	{
		// No clamping is done here. Min and Max are not applied, so a value such as 5 for Kn (Max
		// 2) is stored as given.
		var item = Sensors.FirstOrDefault(x => x.Id == id);

		if (item != null)
		{
			item.Value = value;
			return;
		}

		throw new ArgumentException($@"Не могу установить параметр {id}");
	}

	/// <summary>
	/// Установка подсказки для сенсоров
	/// </summary>
	/// <param name="id"></param>
	/// <param name="s"></param>
	/// <exception cref="ArgumentException"></exception>
	public static void SetSensorToolTip(string id, string s)
	{
		var item = Sensors.FirstOrDefault(x => x.Id == id);

		if (item != null)
		{
			item.ToolTip = s;
			return;
		}

		throw new ArgumentException($@"Не могу установить параметр {id}");
	}
}
