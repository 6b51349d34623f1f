/*
 * Runs two native steps per Calc. First, M0_tnnt turns the load ratio "Kn" (scaled by 100), the
 * "Tvsm" reading and the step length into a hot-spot temperature and a life-loss figure. Then
 * oil_moisture combines that temperature with "Hrel". The hot-spot result goes to "TnntR" and the
 * moisture result goes to "HabsR", while the life loss drives Risol and the Info text. Reset calls
 * M0_tnnt_init with flag 1, which matches the parameter name IsTvsm and the fact that Calc fills
 * Tvsm rather than Tokr.
 */
using System.Runtime.InteropServices;

namespace ModelTester.Models
{
    /// <summary>
    /// Модель MOIS - Абсолютное влагосодержание масла
    /// </summary>
    public class Model011MOIS : IModel
    {
        /// <summary>
        /// Field order and 4-byte packing must stay as they are, because the native routine reads
        /// the struct by position.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct stInM0_tnnt
        {
            public float Tvsm;
            public float Tokr;
            public float Ic;
            public float pTimeInSec;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct stOutM0_tnnt
        {
            public float Tnnt;
            public float Tvsm;
            public float LifeLoss;
        }

        public stInM0_tnnt inTNNT;
        public stOutM0_tnnt outTNNT;

        //Определения функций из DLL

        [DllImport("Model.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern float M0_tnnt_init(char IsTvsm);

        [DllImport("Model.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern float M0_tnnt(
            ref stInM0_tnnt pSensors,
            ref stOutM0_tnnt pResult
        );

        [DllImport("Model.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern float oil_moisture(
            float oil_temp,
            float oil_humidity
        );

        #region Реализация интерфейса

        public string Name { get { return "MOIS"; } }
        public string Description { get { return "Абсолютное влагосодержание масла"; } }
        public string ToolTip { get { return ""; } }
        public string ModuleName { get { return "M0"; } }
        public string ModuleDescription { get { return "M0 Главный модуль"; } }
        public string Info { get; set; } = "";
        public string[] SensorIds { get; set; } = new string[] { Sensor.Kn.Id, Sensor.TnntR.Id, Sensor.Tvsm.Id, Sensor.Hrel.Id, Sensor.HabsR.Id };
        public string[] KttsIds { get; set; } = new string[] { Coeff.Ktts_none.Id };
        public string[] SampleNames { get; set; } = { };
        public int SampleNumber { get; set; } = -1;
        public bool IsInfo { get { return false; } }
        public bool IsActive { get; set; }
        public bool IsSamples { get; set; }
        public bool IsResource { get { return true; } }
        public bool IsRepairTime { get { return false; } }
        public int? ModelNumber { get { return 11; } }
        public float Risol { get; set; } = -1;
        public float RepairTimeMonth { get; set; } = -1;

        public void Calc(DeviceSettings settings, float seconds)
        {
            // Kn is stored as a ratio, so a value of 1.7 becomes 170 here.
            inTNNT.Ic = Pool.GetValue("Kn") * 100;
            inTNNT.Tvsm = Pool.GetValue("Tvsm");
            // seconds is the step length passed in by the caller, and the native routine receives
            // it unchanged.
            inTNNT.pTimeInSec = seconds;

            float res = M0_tnnt(ref inTNNT, ref outTNNT);

            // Zero life loss would divide by zero below, so it is reported as full resource 100.
            if (outTNNT.LifeLoss == 0) Risol = 100;
            else
            {
                // Example: a LifeLoss of 31104000 gives 0.5, and any loss of 155520 or less gives
                // 100 or more, which is then capped.
                float val = 15552000 / outTNNT.LifeLoss; //64800 *24*10 = 15552000 - ресурс в минутах за 10 лет
                if (val > 100) val = 100;
                Risol = val;
            }

            Pool.SetSensor("TnntR", res);

            Info = "";
            Info += "Расчет температуры наиболее нагретой точки:\n";
            Info += "Температура верхних слоев масла: " + outTNNT.Tvsm.ToString() + "\n";
            Info += "Износ, мин: " + outTNNT.LifeLoss.ToString() + "\n\n";

            // The first argument is the hot-spot temperature just computed, not a measured oil
            // temperature, so this call must come after M0_tnnt.
            res = oil_moisture(res, Pool.GetValue("Hrel"));

            Pool.SetSensor("HabsR", res);
        }

        public void Reset()
        {
            M0_tnnt_init((char)1);
        }

        #endregion
    }
}
