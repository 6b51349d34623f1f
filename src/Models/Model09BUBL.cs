/*
 * Chains three Model.dll routines to get a gas-bubble temperature. M0_tnnt turns the Kn and Tvsm
 * readings and the elapsed seconds into a temperature and LifeLoss. M0_isol_moisture turns that
 * temperature and the Habs reading into a moisture value. M0_bubble_temp combines that moisture
 * with the Tenv and GasInOil readings and the configured height. Each intermediate result is
 * published to the Pool as TnntR, HwR and Tbubl before the next step runs. Risol is derived from
 * LifeLoss. Reset only reinitialises the temperature routine.
 */
using System.Runtime.InteropServices;

namespace ModelTester.Models;


public class Model09BUBL : IModel
{
    public string Name => "BUBL";
    public string Description => "Температура образования пузырьков газа в масле";
    public string ToolTip => "";
    public string Info { get; set; } = "";

    public string[] SensorIds { get; set; } = new[] { Sensor.Kn.Id, Sensor.TnntR.Id, Sensor.Tvsm.Id, Sensor.Tenv.Id, 
        Sensor.Habs.Id, Sensor.HwR.Id, Sensor.GasInOil.Id, Sensor.Tbubl.Id };
    public string[] KttsIds { get; set; } = new[] { Coeff.Ktts_none.Id };
    public string ModuleName => "M0";
    public string ModuleDescription => "M0 Главный модуль";
    public bool IsInfo => false;

    public bool IsActive { get; set; }
    public bool IsSamples { get; set; }
    public bool IsResource => true;
    public bool IsRepairTime => false;
    public int? ModelNumber => 9;

    public string[] SampleNames { get; set; } = Array.Empty<string>();
    public int SampleNumber { get; set; } = -1;

    public float Risol { get; set; } = -1;
    public float RepairTimeMonth { get; set; } = -1;


    /// <summary>
    /// Three in/out struct pairs are kept as fields and passed by ref, one pair per native routine.
    /// </summary>
    public stInM0_tnnt inTNNT;
    public stOutM0_tnnt outTNNT;

    public stInM0_isol_moisture inIsolM;
    public stOutM0_isol_moisture outIsolM;

    public stInM0_bubble_temp pSensors;
    public stOutM0_bubble_temp pResult;


    [DllImport("Model.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern float M0_tnnt_init(char IsTvsm);

    [DllImport("Model.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern float M0_tnnt(ref stInM0_tnnt pSensors, ref stOutM0_tnnt pResult);
    [DllImport("Model.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern float M0_isol_moisture(ref stInM0_isol_moisture pSensors, ref stOutM0_isol_moisture pResult);

    [DllImport("Model.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern float M0_bubble_temp(ref stInM0_bubble_temp pSensors, ref stOutM0_bubble_temp pResult);


    public void Calc(DeviceSettings settings, float seconds)
    {

        // Kn is multiplied by 100 for Ic, so Kn 0.5 becomes 50.
        inTNNT.Ic = Pool.GetValue("Kn") * 100;
        inTNNT.Tvsm = Pool.GetValue("Tvsm");
        inTNNT.pTimeInSec = seconds;

        // The returned temperature drives both later steps.
        var Tnnt = M0_tnnt(ref inTNNT, ref outTNNT);

        if (outTNNT.LifeLoss == 0)
        {
            Risol = 100;
        }
        else
        {
            // The constant is 15552000. LifeLoss 1555200 gives 10, and values under 155520 are
            // capped at 100. A zero LifeLoss never reaches this division.
            var value = 0.5f * 24 * 60 * 60 * 30 * 12 / outTNNT.LifeLoss;
            if (value > 100) value = 100;
            Risol = value;
        }

        Pool.SetSensor("TnntR", Tnnt);


        // The moisture step needs the temperature from the first call, and the bubble step needs
        // this step's result, so the order of the three calls cannot change.
        inIsolM.hotpoint_temp = Tnnt;
        inIsolM.oil_moisture = Pool.GetValue("Habs");

        var value5 = M0_isol_moisture(ref inIsolM, ref outIsolM);

        Pool.SetSensor("HwR", value5);

        // The moisture result is reused directly as the wp input of the bubble calculation.
        pSensors.wp = value5;
        pSensors.amb_temp = Pool.GetValue("Tenv");
        // Height comes from DeviceSettings, not from the Pool.
        pSensors.heignt = settings.Height;
        pSensors.vg = Pool.GetValue("GasInOil");
        // Oil pressure is passed as zero on every call.
        pSensors.oil_press = 0;

        // The bubble temperature is read from the return value; pResult is written by the native
        // side but left unread.
        var value6 = M0_bubble_temp(ref pSensors, ref pResult);

        Pool.SetSensor("Tbubl", value6);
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

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 4)]
    public struct stOutM0_bubble_temp
    {
        public float bubble_temp;
    }

    /// <summary>
    /// Layout follows declaration order, not the order Calc assigns fields in: wp, vg, oil_press,
    /// heignt, then amb_temp.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 4)]
    public struct stInM0_bubble_temp
    {
        public float wp;
        public float vg;
        public float oil_press;
        public float heignt;
        public float amb_temp;
    }
}
