/*
 * Passes bushing-related readings (Unb, TgA to TgC, Tvsm, Hrel) and warning and alarm levels from
 * DeviceSettings to the native AddDataToM3Model routine. It publishes two coefficients as the Ktts
 * and Kunb Ktts, writes four influence terms into Info and derives RepairTimeMonth from AlarmTime.
 * The native routine returns nothing, so every result arrives through pResult3. Reset calls
 * M3ModelInit.
 */
using System.Runtime.InteropServices;

namespace ModelTester.Models;

public class Model3BSH : IModel
{
    public string Name => "BSH";
    public string Description => "Состояние высоковольтных вводов";
    public string ToolTip => "";
    public string Info { get; set; } = "";
    public string[] SensorIds { get; set; } = new[] { Sensor.Unb.Id, Sensor.TgA.Id, Sensor.TgB.Id, Sensor.TgC.Id, Sensor.Tvsm.Id, Sensor.Hrel.Id };
    public string[] KttsIds { get; set; } = new[] { Coeff.Ktts_unb.Id, Coeff.Ktts_sum.Id };
    public string ModuleName => "M3";
    public string ModuleDescription => "M3 Монитор вводов";
    public bool IsInfo => true;

    public bool IsActive { get; set; }
    public bool IsSamples { get; set; }
    public bool IsResource => false;
    public bool IsRepairTime => true;
    public int? ModelNumber => null;

    public string[] SampleNames { get; set; } = Array.Empty<string>();
    public int SampleNumber { get; set; } = -1;

    public float Risol { get; set; } = -1;
    public float RepairTimeMonth { get; set; } = -1;

    /// <summary>
    /// Must be created with new so the Tg array exists; pResult3 holds only floats and needs no
    /// constructor.
    /// </summary>
    public stInM3 pData = new stInM3();
    public stOutM3 pResult3;

    [DllImport("Model.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern void M3ModelInit();

    [DllImport("Model.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern void AddDataToM3Model(ref stInM3 pData, ref stOutM3 pResult);


    public void Calc(DeviceSettings settings, float seconds)
    {
        // Calc overwrites every input field before the native call, so the initial values in
        // stInM3 never reach the native side through Calc.
        pData.Unb_Warning_Level = settings.UnbWarning;
        pData.Unb_Alarm_Level = settings.UnbAlarm;
        pData.UnbAmpl = Pool.GetValue("Unb");
        pData.Temper = Pool.GetValue("Tvsm");
        pData.Hum = Pool.GetValue("Hrel");
        pData.Tg[0] = Pool.GetValue("TgA");
        pData.Tg[1] = Pool.GetValue("TgB");
        pData.Tg[2] = Pool.GetValue("TgC");

        AddDataToM3Model(ref pData, ref pResult3);

        // K_Bushings is stored under Ktts and K_Unb under Kunb.
        Pool.SetKtts("Ktts", pResult3.K_Bushings);
        Pool.SetKtts("Kunb", pResult3.K_Unb);


        Info = $"Влияние температуры: {pResult3.Delta_Temp}\n" +
            $"Влияние влажности: {pResult3.Delta_Hum}\n" +
            $"Влияние тренда: {pResult3.Delta_Trend}\n" +
            $"Влияние скачка небаланса: {pResult3.Delta_Spring}\n\n";

        // No rounding here, unlike the ESO model: AlarmTime 45 gives 1.5.
        RepairTimeMonth = pResult3.AlarmTime / 30;
    }

    public void Reset()
    {
        M3ModelInit();
    }

    /// <summary>
    /// Tg is marshalled inline as three floats between UnbAmpl and Temper. The array length must
    /// stay 3 and the field order must match the native struct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 4)]
    public struct stInM3
    {
        public float UnbAmpl = 0;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public float[] Tg = new float[3];

        public float Temper = 20;
        public float Hum = 0;

        public float Unb_Warning_Level = 10;
        public float Unb_Alarm_Level = 20;
        public stInM3() { }
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 4)]
    public struct stOutM3
    {
        public float K_Unb; // Коэф. небаланса
        public float Delta_Temp; // dТ - влияние температуры окружающей среды
        public float Delta_Hum; // dH - влиниие влажности окружающей среды
        public float Delta_Trend; // dTrend - влияние тренда
        public float Delta_Spring; // dUnb - влияние скачка небаланса
        public float K_Bushings; // Критич. коэф. состояния
        public float AlarmTime; // Время до поломки
    }

}
