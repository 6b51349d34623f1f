/*
 * Computes the load factor from two current readings. Calc passes "Ic" and "In" to the native
 * M0_load_factor, publishes the raw result as "KnR" and then stores it as a ratio in "Kn". That
 * conversion divides by 100 and clips to the upper limit of the Kn sensor. The hot-spot models
 * multiply Kn by 100 again before calling M0_tnnt. No state is kept, so Reset is empty.
 */
using System.Linq;
using System.Runtime.InteropServices;

namespace ModelTester.Models
{
    /// <summary>
    /// Модель KNAGR - Коэффициент нагрузки
    /// </summary>
    public class Model02KNAGR : IModel
    {
        /// <summary>
        /// The native layout fixes the field order as In then Ic, so declaration order matters even
        /// though Calc assigns them the other way round.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct stInM0_load_factor
        {
            public float In;
            public float Ic;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct stOutM0_load_factor
        {
            public float load_factor;
        }

        public stInM0_load_factor pSensors;
        public stOutM0_load_factor pResult;


        //Определения функций из DLL

        [DllImport("Model.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern float M0_load_factor(
            ref stInM0_load_factor pSensors,
            ref stOutM0_load_factor pResult
        );

        #region Реализация интерфейса

        public string Name { get { return "KNAGR"; } }
        public string Description { get { return "Коэффициент нагрузки"; } }
        public string ToolTip { get { return ""; } }
        public string ModuleName { get { return "M0"; } }
        public string ModuleDescription { get { return "M0 Главный модуль"; } }
        public string Info { get; set; } = "";
        public string[] SensorIds { get; set; } = new string[] { Sensor.KnR.Id, Sensor.In.Id, Sensor.Ic.Id };
        public string[] KttsIds { get; set; } = new string[] { Coeff.Ktts_none.Id };
        public string[] SampleNames { get; set; } = { };
        public int SampleNumber { get; set; } = -1;
        public bool IsInfo { get { return false; } }
        public bool IsActive { get; set; }
        public bool IsSamples { get; set; }
        public bool IsResource { get { return true; } }
        public bool IsRepairTime { get { return false; } }
        public int? ModelNumber { get { return 2; } }
        public float Risol { get; set; } = -1;
        public float RepairTimeMonth { get; set; } = -1;

        public void Calc(DeviceSettings settings, float seconds)
        {
            pSensors.Ic = Pool.GetValue("Ic");
            pSensors.In = Pool.GetValue("In");

            float temp = M0_load_factor(ref pSensors, ref pResult);

            // KnR keeps the unclipped value, so it can exceed what Kn ends up holding.
            Pool.SetSensor("KnR", temp);

            //Проверка на выход за диапазон измерения, влияет на расчет
            temp /= 100;
            // Example: a result of 250 becomes 2.5 and, if Kn.Max were 2, would be stored as 2.
            // Only the upper bound is enforced; there is no lower clamp.
            if (temp > Sensor.Kn.Max) temp = Sensor.Kn.Max;
            Pool.SetSensor("Kn", temp);
        }

        public void Reset()
        {
        }

        #endregion
    }
}
