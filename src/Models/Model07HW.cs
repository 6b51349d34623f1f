/*
 * Runs two chained native routines from Model.dll for one model. M0_tnnt turns the Kn and Tvsm
 * readings and the elapsed seconds into a temperature and a LifeLoss figure. That temperature,
 * with the Habs reading, then feeds M0_isol_moisture. Calc reads the shared Pool, reuses the
 * interop structs held in fields, derives Risol from LifeLoss and publishes TnntR and HwR back to
 * the Pool. Reset only reinitialises the native temperature routine; Risol and the struct fields
 * keep their last values.
 */
using System.Runtime.InteropServices;

namespace ModelTester.Models;


public class Model07HW : IModel
{
    public string Name => "HW";
    public string Description => "Влагосодержание в твердой изоляции";
    public string ToolTip => "";
    public string Info { get; set; } = "";
    public string[] SensorIds { get; set; } = new[] { Sensor.Kn.Id, Sensor.TnntR.Id, Sensor.Tvsm.Id, Sensor.Habs.Id, Sensor.HwR.Id };
    public string[] KttsIds { get; set; } = new[] { Coeff.Ktts_none.Id };
    public string ModuleName => "M0";
    public string ModuleDescription => "M0 Главный модуль";
    public bool IsInfo => false;

    public bool IsActive { get; set; }
    public bool IsSamples { get; set; }
    public bool IsResource => true;
    public bool IsRepairTime => false;
    public int? ModelNumber => 7;

    public string[] SampleNames { get; set; } = Array.Empty<string>();
    public int SampleNumber { get; set; } = -1;

    public float Risol { get; set; } = -1;
    public float RepairTimeMonth { get; set; } = -1;


    /// <summary>
    /// Kept as fields so the same structs are refilled and passed by ref on every Calc; the native
    /// call writes its results into the out struct.
    /// </summary>
    public stInM0_tnnt inTNNT;
    public stOutM0_tnnt outTNNT;

    public stInM0_isol_moisture inIsolM;
    public stOutM0_isol_moisture outIsolM;


    [DllImport("Model.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern float M0_tnnt_init(char IsTvsm);

    [DllImport("Model.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern float M0_tnnt(ref stInM0_tnnt pSensors, ref stOutM0_tnnt pResult);
    [DllImport("Model.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern float M0_isol_moisture(ref stInM0_isol_moisture pSensors, ref stOutM0_isol_moisture pResult);


    public void Calc(DeviceSettings settings, float seconds)
    {

        // Kn is scaled by 100 before it goes in as Ic, so Kn 0.8 becomes 80.
        inTNNT.Ic = Pool.GetValue("Kn") * 100;
        inTNNT.Tvsm = Pool.GetValue("Tvsm");
        inTNNT.pTimeInSec = seconds;

        // The returned value, not outTNNT.Tnnt, is what gets published as TnntR and fed to the
        // moisture step.
        var Tnnt = M0_tnnt(ref inTNNT, ref outTNNT);

        // Zero LifeLoss goes straight to 100 instead of dividing by zero.
        if (outTNNT.LifeLoss == 0)
        {
            Risol = 100;
        }
        else
        {
            // The constant evaluates exactly to 15552000 in float. LifeLoss 311040 gives 50, and
            // any LifeLoss below 155520 gives more than 100 and is clamped. Only the upper bound
            // is clamped, so a negative LifeLoss gives a negative Risol.
            var value = 0.5f * 24 * 60 * 60 * 30 * 12 / outTNNT.LifeLoss;
            if (value > 100) value = 100;
            Risol = value;
        }

        Pool.SetSensor("TnntR", Tnnt);


        // The moisture step takes the temperature computed above, so the two native calls must
        // stay in this order.
        inIsolM.hotpoint_temp = Tnnt;
        inIsolM.oil_moisture = Pool.GetValue("Habs");

        var value5 = M0_isol_moisture(ref inIsolM, ref outIsolM);

        Pool.SetSensor("HwR", value5);
    }

    public void Reset()
    {
        M0_tnnt_init('\u0001');
    }


    /// <summary>
    /// Sequential layout with Pack = 4 fixes the memory the native side reads and writes. Every
    /// field is a float, so reordering or inserting a field shifts each later value.
    /// </summary>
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
    public struct stOutM0_isol_moisture
    {
        public float isol_moisture;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 4)]
    public struct stInM0_isol_moisture
    {
        public float oil_moisture;
        public float hotpoint_temp;
    }
}
