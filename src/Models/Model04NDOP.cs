/*
 * Computes a permissible long-term overload factor. Calc passes the "Tenv" ambient reading and the
 * configured load mode to the native M0_load_capacity_stable and publishes its return value as
 * "KdopR". Everything comes from the pool and DeviceSettings on each call, so there is no state to
 * reset. Risol is never assigned here and keeps its initial -1.
 */
using System.Runtime.InteropServices;

namespace ModelTester.Models
{
    /// <summary>
    /// Модель NDOP - Коэффициент допустимой длительной перегрузки
    /// </summary>
    public class Model04NDOP : IModel
    {
        /// <summary>
        /// Both fields are floats, so the load mode reaches native code as a floating-point number.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct stInM0_load_capacity_stable
        {
            public float amb_temp;
            public float load_mode;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct stOutM0_load_capacity_stable
        {
            public float load_capacity_stable;
        }

        /// <summary>
        /// These are held as fields and passed by reference to the native routine on every Calc.
        /// </summary>
        public stInM0_load_capacity_stable inCap;
        public stOutM0_load_capacity_stable outCap;


        //Определения функций из DLL

        [DllImport("Model.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern float M0_load_capacity_stable(
            ref stInM0_load_capacity_stable pSensors,
            ref stOutM0_load_capacity_stable pResult
        );

        #region Реализация интерфейса

        public string Name { get { return "NDOP"; } }
        public string Description { get { return "Коэффициент допустимой длительной перегрузки"; } }
        public string ToolTip { get { return "Приказ Минэнерго РФ от 08.02.2019 N 81 Об утверждении требований к перегрузочной способности"; } }
        public string ModuleName { get { return "M0"; } }
        public string ModuleDescription { get { return "M0 Главный модуль"; } }
        public string Info { get; set; } = "";
        public string[] SensorIds { get; set; } = new string[] { Sensor.Tenv.Id, Sensor.KdopR.Id };
        public string[] KttsIds { get; set; } = new string[] { Coeff.Ktts_none.Id };
        public string[] SampleNames { get; set; } = { };
        public int SampleNumber { get; set; } = -1;
        public bool IsInfo { get { return false; } }
        public bool IsActive { get; set; }
        public bool IsSamples { get; set; }
        public bool IsResource { get { return true; } }
        public bool IsRepairTime { get { return false; } }
        public int? ModelNumber { get { return 4; } }
        public float Risol { get; set; } = -1;
        public float RepairTimeMonth { get; set; } = -1;

        public void Calc(DeviceSettings settings, float seconds)
        {
            inCap.amb_temp = Pool.GetValue("Tenv");
            // The mode is cast to int first and then widened to float, so an enum value of 2 is
            // sent as 2.0f.
            inCap.load_mode = (int)settings.LoadMode;

            float temp = M0_load_capacity_stable(ref inCap, ref outCap);
            
            // Only the return value is published; outCap is not read here.
            Pool.SetSensor("KdopR", temp);
        }

        public void Reset()
        {

        }

        #endregion
    }
}
