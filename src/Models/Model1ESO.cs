/*
 * Feeds the load current, nominal current and two temperatures to the native M1_Ktts routine. It
 * publishes the returned coefficient as Keso, converts the reported repair time into
 * RepairTimeMonth and writes the intermediate outputs into Info for display. Reset calls M1_reset
 * on the native side only.
 */
using System.Runtime.InteropServices;

namespace ModelTester.Models;


public class Model1ESO : IModel
{
    public string Name => "ESO";
    public string Description => "Эфективность системы охлаждения";
    public string ToolTip => "";
    public string Info { get; set; } = "";

    public string[] SensorIds { get; set; } = new[] { Sensor.Kn.Id, Sensor.Tvsm.Id, Sensor.Tenv.Id };
    public string[] KttsIds { get; set; } = new[] { Coeff.Ktts_eso.Id };
    public string ModuleName => "M1";
    public string ModuleDescription => "M1 Монитор температуры";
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

    public StInM1 inM1;
    public StOutM1 outM1;


    [DllImport("Model.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern void M1_reset();

    [DllImport("Model.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern float M1_Ktts(ref StInM1 pSensors, ref StOutM1 pResult);

    public void Calc(DeviceSettings settings, float seconds)
    {
        inM1.Inom = settings.Inom;
        // Load current is Kn scaled by the nominal current, so Kn 0.9 with Inom 1000 gives 900.
        inM1.Iload = Pool.GetValue("Kn") * settings.Inom;
        inM1.Tenv = Pool.GetValue("Tenv");
        inM1.Tvsm = Pool.GetValue("Tvsm");

        var Keso = M1_Ktts(ref inM1, ref outM1);

        // The division happens in float and Math.Round then rounds to even at midpoints: 64800
        // gives 1.5, which rounds to 2, and 108000 gives 2.5, which also rounds to 2.
        RepairTimeMonth = (float)Math.Round(outM1.rapair_time_min / 43200);

        Pool.SetKtts("Keso", Keso);


        // Info is rebuilt on each call rather than appended to.
        Info = $"Превышение Твсм над Токр.ср.расчетное: {outM1.CalcTvsmToEnv}\n" +
            $"Превышение Твсм над Токр.ср. измеренное: {outM1.MeasTvsmToEnv}\n" +
            $"Время до ремонта, мин: {outM1.rapair_time_min}\n" +
            $"Валидность: {outM1.IsValid}\n\n";
    }

    public void Reset()
    {
        M1_reset();
    }

    /// <summary>
    /// Sequential layout: Iload precedes Inom even though Calc assigns Inom first, and the native
    /// side reads by position.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 4)]
    public struct StInM1
    {
        public float Iload;
        public float Inom;
        public float Tvsm;
        public float Tenv;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 4)]
    public struct StOutM1
    {
        public float CalcTvsmToEnv;
        public float MeasTvsmToEnv;
        public float IsValid;
        public float rapair_time_min;
    }
}
