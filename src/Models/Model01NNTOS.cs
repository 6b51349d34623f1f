/*
 * Computes the hot-spot temperature from ambient temperature. Calc can first replay a built-in
 * sample of ambient and load values into the pool, then feeds "Kn" (scaled by 100), "Tenv" and the
 * step length to the native M0_tnnt. It publishes the hot-spot result as "TnntR" and the top-oil
 * value returned by the routine as "TvsmR", derives Risol from the life loss and writes Info.
 * Reset calls M0_tnnt_init with flag 0, which matches Calc filling Tokr rather than Tvsm.
 */
using System.Runtime.InteropServices;

namespace ModelTester.Models
{
    /// <summary>
    /// Модель NNTOS - Температура наиболее нагретой точки по Тос
    /// </summary>
    public class Model01NNTOS : IModel
    {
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

        /// <summary>
        /// Holds the position in the Tenv and Ic sample arrays and advances once per Calc while a
        /// sample is selected.
        /// </summary>
        private int SampleIndex = 0;

        #region Реализация интерфейса

        public string Name { get { return "NNTOS"; } }
        public string Description { get { return "Температура наиболее нагретой точки по Тос"; } }
        public string ToolTip { get { return "МЭК 60076-7-2018"; } }
        public string ModuleName { get { return "M0"; } }
        public string ModuleDescription { get { return "M0 Главный модуль"; } }
        public string Info { get; set; } = "";
        public string[] SensorIds { get; set; } = new string[] { Sensor.Kn.Id, Sensor.TnntR.Id, Sensor.TvsmR.Id, Sensor.Tenv.Id };
        public string[] KttsIds { get; set; } = new string[] { Coeff.Ktts_none.Id };

        /// <summary>
        /// Built-in ambient temperatures, one per Calc step. This array must match Ic in length
        /// (both hold 41 values) because one index reads both.
        /// </summary>
        public float[] Tenv = new float[] { 30.3f, 29.9f, 29.8f, 29.5f, 29.6f, 29.5f, 29.5f, 28.9f, 29.0f, 28.6f,
            28.0f, 28.7f, 27.8f, 28.1f, 27.9f, 27.1f, 26.9f, 26.7f, 27.2f, 26.7f,
            26.9f, 26.5f, 26.2f, 26.3f, 25.4f, 25.6f, 25.3f, 24.8f, 24.5f, 24.3f,
            24.1f, 24.3f, 24.1f, 23.4f, 23.6f, 23.8f, 23.1f, 23.3f, 23.1f, 23.3f, 22.2f };

        /// <summary>
        /// Built-in load values in percent, which Calc divides by 100 before storing them as Kn.
        /// </summary>
        public float[] Ic = new float[] { 81, 87, 88, 86, 90, 92, 95, 96, 97, 100,
            170, 170, 173, 172, 169, 168, 171, 169, 167, 168,
            163, 159, 153, 149, 141, 138, 132, 128, 121, 119,
            87, 88, 87, 86, 85, 87, 83, 86, 85, 82, 86 };

        public string[] SampleNames { get; set; } = { "Тестовые данные" };
        public int SampleNumber { get; set; } = -1;

        public bool IsInfo { get { return false; } }
        public bool IsActive { get; set; }
        public bool IsSamples { get; set; } = true;
        public bool IsResource { get { return false; } }
        public bool IsRepairTime { get { return false; } }
        public int? ModelNumber { get { return 1; } }
        public float Risol { get; set; } = -1;
        public float RepairTimeMonth { get; set; } = -1;

        public void Calc(DeviceSettings settings, float seconds)
        {
            // Any SampleNumber from 0 upward replays the sample. A value of -1 leaves the pool
            // values as they stand and rewinds SampleIndex, so the next selection starts from the
            // first value.
            if (SampleNumber > -1)
            {
                // After the 41st step the pool is no longer written here, so later steps use
                // whatever Tenv and Kn the pool already holds.
                if (SampleIndex < Tenv.Length)
                {
                    Pool.SetSensor("Tenv", Tenv[SampleIndex]);
                    // A float divided by an int gives a float, so 170 becomes 1.7, and the scaling
                    // below turns it back into 170.
                    Pool.SetSensor("Kn", Ic[SampleIndex] / 100);
                    SampleIndex++;
                }
            }
            else SampleIndex = 0;

            inTNNT.Ic = Pool.GetValue("Kn") * 100;
            inTNNT.Tokr = Pool.GetValue("Tenv");
            inTNNT.pTimeInSec = seconds;

            float res = M0_tnnt(ref inTNNT, ref outTNNT);

            // Uses the same resource rule as the other hot-spot models: zero loss gives 100,
            // otherwise the quotient is capped at 100.
            if (outTNNT.LifeLoss == 0) Risol = 100;
            else
            {
                float val = 15552000 / outTNNT.LifeLoss; //64800 *24*10 = 15552000 - ресурс в минутах за 10 лет
                if (val > 100) val = 100;
                Risol = val;
            }

            Pool.SetSensor("TnntR", res);
            Pool.SetSensor("TvsmR", outTNNT.Tvsm);

            // Info begins with the hot-spot value itself, followed by the top-oil temperature and
            // the life loss.
            Info = res.ToString() + ", ";
            Info += "Температура верхних слоев масла: " + outTNNT.Tvsm.ToString() + "\n";
            Info += "Износ, мин: " + outTNNT.LifeLoss.ToString() + "\n\n";
        }

        public void Reset()
        {
            M0_tnnt_init((char)0);
        }

        #endregion
    }
}
