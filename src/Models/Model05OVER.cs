/*
 * Computes the permissible duration of a given overload. Calc gathers the "Tenv" and "Kn" pool
 * values together with the cooling type, power and lifetime from DeviceSettings. It passes them to
 * the native M0_overload_time and publishes the return value as "OverTmR". No state is carried
 * between calls, so Reset is empty and Risol keeps its initial -1.
 */
using System.Runtime.InteropServices;

namespace ModelTester.Models
{
    /// <summary>
    /// Модель OVER - Допустимая продолжительность заданной перегрузки
    /// </summary>
    public class Model05OVER : IModel
    {
        /// <summary>
        /// These five floats in this exact order form the native input, so reordering fields or
        /// changing a type would shift what the native routine reads.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct stInM0_overload_time
        {
            public float amb_temp;
            public float Kn;
            public float cool_type;
            public float power;
            public float lifetime;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct stOutM0_overload_time
        {
            public float overload_time;
        }

        public stInM0_overload_time pSensors;
        public stOutM0_overload_time pResult;


        //Определения функций из DLL

        [DllImport("Model.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern float M0_overload_time(
            ref stInM0_overload_time pSensors,
            ref stOutM0_overload_time pResult
        );

        #region Реализация интерфейса

        public string Name { get { return "OVER"; } }
        public string Description { get { return "Допустимая продолжительность заданной перегрузки"; } }
        public string ToolTip { get { return "Приказ Минэнерго РФ от 08.02.2019 N 81 Об утверждении требований к перегрузочной способности"; } }
        public string ModuleName { get { return "M0"; } }
        public string ModuleDescription { get { return "M0 Главный модуль"; } }
        public string Info { get; set; } = "";
        public string[] SensorIds { get; set; } = new string[] { Sensor.Kn.Id, Sensor.Tenv.Id, Sensor.OverTmR.Id };
        public string[] KttsIds { get; set; } = new string[] { Coeff.Ktts_none.Id };
        public string[] SampleNames { get; set; } = { };
        public int SampleNumber { get; set; } = -1;
        public bool IsInfo { get { return false; } }
        public bool IsActive { get; set; }
        public bool IsSamples { get; set; }
        public bool IsResource { get { return true; } }
        public bool IsRepairTime { get { return false; } }
        public int? ModelNumber { get { return 5; } }
        public float Risol { get; set; } = -1;
        public float RepairTimeMonth { get; set; } = -1;

        public void Calc(DeviceSettings settings, float seconds)
        {
            pSensors.amb_temp = Pool.GetValue("Tenv");
            // Kn goes in as the pool's ratio, unlike the hot-spot models, which multiply it by 100
            // first.
            pSensors.Kn = Pool.GetValue("Kn");
            // The transformer type enum is cast to int and then stored as a float, so 1 becomes
            // 1.0f.
            pSensors.cool_type = (int)settings.TransType;
            // Power and lifetime come straight from settings without any conversion or range
            // check.
            pSensors.power = settings.Power;
            pSensors.lifetime = settings.LifeTime;

            float temp = M0_overload_time(ref pSensors, ref pResult);
            
            Pool.SetSensor("OverTmR", temp);
        }

        public void Reset()
        {

        }

        #endregion
    }
}
