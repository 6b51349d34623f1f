/*
 * Chains two native routines in a fixed order. Calc first runs M0_tnnt on "Kn" scaled by 100,
 * "Tvsm" and the step length to get a hot-spot temperature. It publishes that temperature as
 * "TnntR", derives Risol from the life loss, then feeds the temperature to M0_load_capacity and
 * publishes the result as "NagR". The order matters because the second call's only input is the
 * first call's result. Reset calls M0_tnnt_init with flag 1, matching the Tvsm input used here.
 */
using System.Runtime.InteropServices;

namespace ModelTester.Models
{
    /// <summary>
    /// Модель NCAP - Нагрузочная способность трансформатора
    /// </summary>
    public class Model03NCAP : IModel
    {
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct stInM0_load_capacity
        {
            public float hotpoint_temp;
        }

        /// <summary>
        /// All four floats must keep this order for the native side, the same as the hot-spot input
        /// struct in the other models.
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
        public struct stOutM0_load_capacity
        {
            public float load_capacity;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct stOutM0_tnnt
        {
            public float Tnnt;
            public float Tvsm;
            public float LifeLoss;
        }

        /// <summary>
        /// There is one input/output pair per native call, and both pairs persist across Calc
        /// calls.
        /// </summary>
        public stInM0_load_capacity inCap;
        public stOutM0_load_capacity outCap;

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
        public static extern float M0_load_capacity(
            ref stInM0_load_capacity pSensors,
            ref stOutM0_load_capacity pResult
        );

        #region Реализация интерфейса

        public string Name { get { return "NCAP"; } }
        public string Description { get { return "Нагрузочная способность трансформатора"; } }
        public string ToolTip { get { return ""; } }
        public string ModuleName { get { return "M0"; } }
        public string ModuleDescription { get { return "M0 Главный модуль"; } }
        public string Info { get; set; } = "";
        public string[] SensorIds { get; set; } = new string[] { Sensor.Kn.Id, Sensor.TnntR.Id, Sensor.Tvsm.Id, Sensor.NagR.Id };
        public string[] KttsIds { get; set; } = new string[] { Coeff.Ktts_none.Id };
        public string[] SampleNames { get; set; } = { };
        public int SampleNumber { get; set; } = -1;
        public bool IsInfo { get { return false; } }
        public bool IsActive { get; set; }
        public bool IsSamples { get; set; }
        public bool IsResource { get { return true; } }
        public bool IsRepairTime { get { return false; } }
        public int? ModelNumber { get { return 3; } }
        public float Risol { get; set; } = -1;
        public float RepairTimeMonth { get; set; } = -1;

        public void Calc(DeviceSettings settings, float seconds)
        {
            // Kn is a ratio, so 1.1 is passed as 110.
            inTNNT.Ic = Pool.GetValue("Kn") * 100;
            inTNNT.Tvsm = Pool.GetValue("Tvsm");
            inTNNT.pTimeInSec = seconds;

            float temp = M0_tnnt(ref inTNNT, ref outTNNT);

            // Zero life loss is treated as full resource to avoid dividing by zero.
            if (outTNNT.LifeLoss == 0) Risol = 100;
            else
            {
                // Example: a LifeLoss of 77760000 gives 0.2, and values of 155520 or below are
                // capped to 100.
                float val = 15552000 / outTNNT.LifeLoss; //64800 *24*10 = 15552000 - ресурс в минутах за 10 лет
                if (val > 100) val = 100;
                Risol = val;
            }            

            Pool.SetSensor("TnntR", temp);

            // Uses the M0_tnnt return value directly, so the load capacity reflects this step's
            // hot spot, not the previous one.
            inCap.hotpoint_temp = temp;

            // temp is reused here, so from this point on it holds the load capacity, not the
            // hot-spot temperature.
            temp = M0_load_capacity(ref inCap, ref outCap);

            Pool.SetSensor("NagR", temp);
        }

        public void Reset()
        {
            M0_tnnt_init((char)1);
        }

        #endregion
    }
}
