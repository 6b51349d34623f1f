/*
 * Computes the hot-spot temperature from a measured top-oil temperature. Calc feeds "Kn" scaled by
 * 100, "Tvsm" and the step length to the native M0_tnnt. It then publishes the result as "TnntR",
 * derives Risol from the life loss and rebuilds Info. Reset calls M0_tnnt_init with flag 1, which
 * matches the parameter name IsTvsm. Tokr is never assigned, so it keeps its default of zero.
 */
using System.Runtime.InteropServices;

namespace ModelTester.Models
{
    /// <summary>
    /// Модель NNTVS - Температура наиболее нагретой точки по Твсм
    /// </summary>
    public class Model01NNTVS : IModel
    {
        /// <summary>
        /// The four floats must stay in this order with 4-byte packing, because the native routine
        /// reads them by position.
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

        #region Реализация интерфейса

        public string Name { get { return "NNTVS"; } }
        public string Description { get { return "Температура наиболее нагретой точки по Твсм"; } }
        public string ToolTip { get { return "МЭК 60076-7-2018"; } }
        public string ModuleName { get { return "M0"; } }
        public string ModuleDescription { get { return "M0 Главный модуль"; } }
        public string Info { get; set; } = "";
        public string[] SensorIds { get; set; } = new string[] { Sensor.Kn.Id, Sensor.TnntR.Id, Sensor.Tvsm.Id };
        public string[] KttsIds { get; set; } = new string[] { Coeff.Ktts_none.Id };
        public string[] SampleNames { get; set; } = { };
        public int SampleNumber { get; set; } = -1;
        public bool IsInfo { get { return false; } }
        public bool IsActive { get; set; }
        public bool IsSamples { get; set; }
        public bool IsResource { get { return true; } }
        public bool IsRepairTime { get { return false; } }
        /// <summary>
        /// Shares model number 1 with the Tos variant; the two differ only in which temperature
        /// they feed to M0_tnnt.
        /// </summary>
        public int? ModelNumber { get { return 1; } }
        public float Risol { get; set; } = -1;
        public float RepairTimeMonth { get; set; } = -1;

        public void Calc(DeviceSettings settings, float seconds)
        {
            // Kn is a ratio, so a load of 0.85 is passed as 85.
            inTNNT.Ic = Pool.GetValue("Kn") * 100;
            inTNNT.Tvsm = Pool.GetValue("Tvsm");
            inTNNT.pTimeInSec = seconds;

            float res = M0_tnnt(ref inTNNT, ref outTNNT);

            // Guards the division below by showing zero loss as full resource 100.
            if (outTNNT.LifeLoss == 0) Risol = 100;
            else
            {
                // Example: a LifeLoss of 62208000 gives 0.25, and anything up to 155520 reaches
                // the 100 cap.
                float val = 15552000 / outTNNT.LifeLoss; //64800 *24*10 = 15552000 - ресурс в минутах за 10 лет
                if (val > 100) val = 100;
                Risol = val;
            }

            Pool.SetSensor("TnntR", res);

            // Info is rebuilt from empty on every Calc, so it reflects only the latest step.
            Info = "";
            Info += "Расчет температуры наиболее нагретой точки:\n";
            Info += "Температура верхних слоев масла: " + outTNNT.Tvsm.ToString() + "\n";
            Info += "Износ, мин: " + outTNNT.LifeLoss.ToString() + "\n\n";
        }

        public void Reset()
        {
            M0_tnnt_init((char)1);
        }

        #endregion
    }
}
