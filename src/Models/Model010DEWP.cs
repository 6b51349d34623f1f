/*
 * Converts one pool reading into a dewpoint value through the native Model.dll routine. Calc
 * copies the "Habs" pool value into the input struct, calls M0_dewpoint_temp and writes the
 * function's float return value to the "DewpointR" sensor. The model keeps no state between calls,
 * so Reset has nothing to do and Calc can run in any order.
 */
using System.Runtime.InteropServices;

namespace ModelTester.Models
{
    /// <summary>
    /// Модель DEWP - Температура конденсации влаги
    /// </summary>
    public class Model010DEWP : IModel
    {
        /// <summary>
        /// Sequential layout with 4-byte packing keeps this single float laid out as the native
        /// input struct expects, so adding a field changes what the native side reads.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct stInM0_dewpoint_temp
        {
            public float oil_moisture;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct stOutM0_dewpoint_temp
        {
            public float dewpoint_temp;
        }

        /// <summary>
        /// These are kept as fields so each Calc reuses them, and both are passed by reference to
        /// the native call.
        /// </summary>
        public stInM0_dewpoint_temp pSensors;
        public stOutM0_dewpoint_temp pResult;

        //Определения функций из DLL

        [DllImport("Model.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern float M0_dewpoint_temp(
            ref stInM0_dewpoint_temp pSensors,
            ref stOutM0_dewpoint_temp pResult
        );

        #region Реализация интерфейса

        public string Name { get { return "DEWP"; } }
        public string Description { get { return "Температура конденсации влаги"; } }
        public string ToolTip { get { return ""; } }
        public string ModuleName { get { return "M0"; } }
        public string ModuleDescription { get { return "M0 Главный модуль"; } }
        public string Info { get; set; } = "";
        /// <summary>
        /// Lists the input Habs and the output DewpointR, which are the two pool keys Calc reads
        /// and writes.
        /// </summary>
        public string[] SensorIds { get; set; } = new string[] { Sensor.Habs.Id, Sensor.DewpointR.Id };
        public string[] KttsIds { get; set; } = new string[] { Coeff.Ktts_none.Id };
        public string[] SampleNames { get; set; } = { };
        public int SampleNumber { get; set; } = -1;
        public bool IsInfo { get { return false; } }
        public bool IsActive { get; set; }
        public bool IsSamples { get; set; }
        public bool IsResource { get { return true; } }
        public bool IsRepairTime { get { return false; } }
        public int? ModelNumber { get { return 10; } }
        public float Risol { get; set; } = -1;
        public float RepairTimeMonth { get; set; } = -1;

        public void Calc(DeviceSettings settings, float seconds)
        {
            pSensors.oil_moisture = Pool.GetValue("Habs");

            // The return value is what gets published as DewpointR, not a field of pResult.
            float temp = M0_dewpoint_temp(ref pSensors, ref pResult);

            Pool.SetSensor("DewpointR", temp);
        }

        public void Reset()
        {
        }

        #endregion
    }
}
