/*
 * Estimates the time to reach a critical temperature. Calc passes the "Ic" and "Tvsm" pool values
 * to the native time_critical function. It publishes the return value as "TimeCrR" and the
 * critical temperature returned through an out parameter as "TcrR". Unlike the hot-spot models, Ic
 * is passed as read, without scaling. No state is kept, so Reset is empty.
 */
namespace ModelTester.Models
{
    /// <summary>
    /// Модель TIME - Время достижения критической температуры
    /// </summary>
    public class Model012TIME : IModel
    {
        /// <summary>
        /// The attribute uses fully qualified names because this file has no using directive for
        /// System.Runtime.InteropServices.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Model.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        public static extern float time_critical(float Ic, float oil_temp, out float critical_temp, out bool start_flag);

        #region Реализация интерфейса

        public string Name { get { return "TIME"; } }
        public string Description { get { return "Время достижения критической температуры"; } }
        public string ToolTip { get { return ""; } }
        public string ModuleName { get { return "M0"; } }
        public string ModuleDescription { get { return "M0 Главный модуль"; } }

        public string Info { get; set; } = "";
        public string[] SensorIds { get; set; } = new string[] { Sensor.Ic.Id, Sensor.Tvsm.Id, Sensor.TcrR.Id, Sensor.TimeCrR.Id };
        public string[] KttsIds { get; set; } = new string[] { Coeff.Ktts_none.Id };
        public string[] SampleNames { get; set; } = { };
        public int SampleNumber { get; set; } = -1;

        public bool IsInfo { get { return false; } }
        public bool IsActive { get; set; }
        public bool IsSamples { get; set; }
        /// <summary>
        /// Calc never sets Risol, so it stays at its initial -1.
        /// </summary>
        public bool IsResource { get { return false; } }
        public bool IsRepairTime { get { return false; } }
        public int? ModelNumber { get { return 12; } }
        public float Risol { get; set; } = -1;
        public float RepairTimeMonth { get; set; } = -1;

        public void Calc(DeviceSettings settings, float seconds)
        {
            bool start_flag = false;
            float critical_temp = 0;

            float val = time_critical(Pool.GetValue("Ic"), Pool.GetValue("Tvsm"), out critical_temp, out start_flag);

            Pool.SetSensor("TimeCrR", val);
            Pool.SetSensor("TcrR", critical_temp);
        }

        public void Reset()
        {
        }

        #endregion
    }
}
