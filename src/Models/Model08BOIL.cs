/*
 * Computes a boiling-point reserve through two chained Model.dll routines. M0_tnnt turns the Kn
 * and Tvsm readings and the elapsed seconds into a temperature and a LifeLoss figure.
 * M0_oil_boiling_point_reserve then compares that temperature with the configured oil boiling
 * point from DeviceSettings. Calc reads the shared Pool, derives Risol from LifeLoss and publishes
 * TnntR and OilBoilResR. Reset only reinitialises the native temperature routine, passing 1 as
 * IsTvsm.
 */
using System.Runtime.InteropServices;

namespace ModelTester.Models;


public class Model08BOIL : IModel
{
    public string Name => "BOIL";
    public string Description => "Запас по температуре закипания масла";
    public string ToolTip => "";
    public string Info { get; set; } = "";

    public string[] SensorIds { get; set; } = new[] { Sensor.Kn.Id, Sensor.TnntR.Id, Sensor.Tvsm.Id, Sensor.Tenv.Id, Sensor.OilBoilResR.Id };
    public string[] KttsIds { get; set; } = new[] { Coeff.Ktts_none.Id };
    public string ModuleName => "M0";
    public string ModuleDescription => "M0 Главный модуль";
    public bool IsInfo => false;

    public bool IsActive { get; set; }
    public bool IsSamples { get; set; }
    public bool IsResource => true;
    public bool IsRepairTime => false;
    public int? ModelNumber => 8;

    public string[] SampleNames { get; set; } = Array.Empty<string>();
    public int SampleNumber { get; set; } = -1;

    public float Risol { get; set; } = -1;
    public float RepairTimeMonth { get; set; } = -1;

    /// <summary>
    /// These structs are nested in this class, so they are separate types from the identically
    /// laid-out copies in the other models. A layout change on the native side needs each copy
    /// updated.
    /// </summary>
    public stInM0_tnnt inTNNT;
    public stOutM0_tnnt outTNNT;

    public stInM0_oil_boiling_point_reserve pSensors;
    public stOutM0_oil_boiling_point_reserve pResult;


    [DllImport("Model.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern float M0_tnnt_init(char IsTvsm);

    [DllImport("Model.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern float M0_tnnt(ref stInM0_tnnt pSensors, ref stOutM0_tnnt pResult);
    [DllImport("Model.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern float M0_oil_boiling_point_reserve(ref stInM0_oil_boiling_point_reserve pSensors, ref stOutM0_oil_boiling_point_reserve pResult);


    public void Calc(DeviceSettings settings, float seconds)
    {
        // Ic receives Kn times 100, so Kn 1.2 enters as 120.
        inTNNT.Ic = Pool.GetValue("Kn") * 100;
        inTNNT.Tvsm = Pool.GetValue("Tvsm");
        inTNNT.pTimeInSec = seconds;

        // The return value is used as the temperature downstream; the Tnnt field written into
        // outTNNT is not read here.
        var Tnnt = M0_tnnt(ref inTNNT, ref outTNNT);

        if (outTNNT.LifeLoss == 0)
        {
            Risol = 100;
        }
        else
        {
            // The product is 15552000. LifeLoss 155520 gives exactly 100, LifeLoss 622080 gives
            // 25, and smaller positive LifeLoss values are clamped to 100.
            var value = 0.5f * 24 * 60 * 60 * 30 * 12 / outTNNT.LifeLoss;
            if (value > 100) value = 100;
            Risol = value;
        }

        Pool.SetSensor("TnntR", Tnnt);

        // The reserve routine receives the temperature just computed, so it must run after
        // M0_tnnt.
        pSensors.hotpoint_temp = Tnnt;
        // The boiling point comes from the device settings rather than the Pool, so it stays fixed
        // for each call unless the settings change.
        pSensors.oil_boiling_point = settings.OilBoilingPoint;

        // The reserve is taken from the return value; pResult is filled by the native call but not
        // read afterwards.
        var value5 = M0_oil_boiling_point_reserve(ref pSensors, ref pResult);

        Pool.SetSensor("OilBoilResR", value5);
    }

    public void Reset()
    {
        M0_tnnt_init('\u0001');
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 4)]
    public struct stOutM0_tnnt
    {
        public float Tnnt;
        public float Tvsm;
        public float LifeLoss;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 4)]
    public struct stInM0_tnnt
    {
        public float Tvsm;
        public float Tokr;
        public float Ic;
        public float pTimeInSec;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 4)]
    public struct stOutM0_oil_boiling_point_reserve
    {
        public float oil_boiling_point_reserve;
    }

    /// <summary>
    /// Field order must match the native struct: the temperature comes first, then the boiling
    /// point.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 4)]
    public struct stInM0_oil_boiling_point_reserve
    {
        public float hotpoint_temp;
        public float oil_boiling_point;
    }
}
