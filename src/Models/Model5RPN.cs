using ModelTester.Services;
using System.Diagnostics.Metrics;
using System.Linq;
using System.Runtime.InteropServices;

namespace ModelTester.Models
{
    /// <summary>
    /// Класс описывает состояние РПН
    /// </summary>
    public class Model5RPN : IModel
    {

        #region  Информация о модуле

        /// <summary>
        /// The module reports a repair time, taken from the native contact life estimate in Calc.
        /// </summary>
        public string Name { get => "RPN"; }
        public string Description { get => "Cостояние РПН"; }
        public string ToolTip { get => ""; }
        public string ModuleName { get => "M5"; }
        public string ModuleDescription { get => "M5 Монитор РПН"; }
        public bool IsInfo { get => false; }
        public bool IsActive { get; set; }
        public bool IsSamples { get; set; }
        public bool IsResource { get => false; }
        public bool IsRepairTime { get => true; }
        public int? ModelNumber { get => null; }

        #endregion


        #region  Входящие и исходящие параметры

        public string Info { get; set; } = "";

        /// <summary>
        /// The order of these sensor ids sets the order in which the module's sensors are listed.
        /// </summary>
        public string[] SensorIds { get; set; } = [Sensor.dTp.Id, Sensor.Vbp.Id, Sensor.Pow.Id, Sensor.Pos.Id, Sensor.Cnt.Id];

        public string[] KttsIds { get; set; } = [Coeff.Ktts_cnt.Id, Coeff.Ktts_prv.Id, Coeff.Ktts_con.Id, Coeff.Ktts_vib.Id, Coeff.Ktts_sum.Id];

        public string[] SampleNames { get; set; } = [];
        public int SampleNumber { get; set; } = -1;

        public float Risol { get; set; } = -1;
        public float RepairTimeMonth { get; set; } = -1;

        #endregion


        /// <summary>
        /// Структура входящих параметров для Модели РПН.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct stInM5
        {
            /// <summary>
            /// Максимальная выработка контактов.
            /// </summary>
            public float MaxCountCommutation;

            /// <summary>
            /// Суммарная выработка контактов всех перекрывающих устройств.
            /// </summary>
            public float CountCommutationBefore;

            /// <summary>
            /// Количество позиций регулирования.
            /// </summary>
            public float NPos;

            /// <summary>
            /// Выработка контактов текущей позиции регулирования.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public float[] Count;

            /// <summary>
            /// Переключаемая мощность в % от номинальной мощности трансформатора
            /// </summary>
            public float PowerPercent;

            /// <summary>
            /// Разница температур между баком РПН и баком трансформатора 
            /// </summary>
            public float Temp_between;

            /// <summary>
            /// Виброускорение в % от максимально допустимого значения.
            /// </summary>
            public float VibroPercent;

            /// <summary>
            /// Defaults hold until the first Calc: 50000 commutations maximum and 10 tap positions.
            /// Count is allocated at its SizeConst length of 30 so the by-value array marshals into
            /// a matching buffer.
            /// </summary>
            public stInM5()
            {
                MaxCountCommutation = 50000.0f;
                CountCommutationBefore = 0;
                NPos = 10;
                PowerPercent = 0;
                Temp_between = 0.0f;
                VibroPercent = 0.0f;
                Count = new float[30];
            }
        }

        /// <summary>
        /// Структура исходящих параметров для вычислений по Модели РПН.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct stOutM5
        {
            /// <summary>
            /// Массив коэффициентов относительного износа контактной системы РПН.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
            public float[] K_LTC;

            /// <summary>
            /// Флаг достоверности исходных данных .
            /// </summary>
            public float IsValid;

            /// <summary>
            /// Оценка ожидаемой выработки контактной системы РПН в до наступления критической выработки в число переключений.
            /// </summary>
            public float LifeCount;

            public stOutM5()
            {
                IsValid = 0;
                LifeCount = 0;
                K_LTC = new float[30];
            }
        };

        /// <summary>
        /// These are fields rather than properties so they can be passed by ref to the native call.
        /// They keep their values between cycles.
        /// </summary>
        public stInM5 pSensors = new();
        public stOutM5 pResult = new();

        /// <summary>
        /// Метод для вычисления моделей
        /// </summary>
        /// <param name="settings">Настройки подключения модуля</param>
        /// <param name="seconds">Длительность цикла</param>
        public void Calc(DeviceSettings settings, float seconds)
        {
            // The total before this run is sent as zero on every cycle. Only the per-position
            // counts in Count carry history into the native model.
            pSensors.CountCommutationBefore = 0;
            pSensors.MaxCountCommutation = settings.MaxCountCommutation;
            pSensors.NPos = settings.NPos;
            pSensors.PowerPercent = Pool.GetValue("Pow");
            pSensors.Temp_between = Pool.GetValue("dTp");
            pSensors.VibroPercent = Pool.GetValue("Vbp");
            // Copies the shared per-position counters into the marshalled array. CopyTo throws if
            // Utils.Count holds more than 30 items.
            Utils.Count.CopyTo(pSensors.Count, 0);

            // The native call fills pResult in place. Its return value is the summary coefficient
            // and is published under "Ktts".
            var ktts = M5_Ktts(ref pSensors, ref pResult);

            Pool.SetKtts("Ktts", ktts);
            // K_LTC holds the contacts, switching, contact and vibration coefficients in indices 0
            // to 3.
            Pool.SetKtts("Kcnt", pResult.K_LTC[0]);
            Pool.SetKtts("Kprv", pResult.K_LTC[1]);
            Pool.SetKtts("Kcon", pResult.K_LTC[2]);
            Pool.SetKtts("Kvib", pResult.K_LTC[3]);

            // LifeCount is divided by 43200 and rounded to whole units. For example, 86400 gives 2
            // and 64800 gives 2, because rounding goes to even.
            RepairTimeMonth = MathF.Round(pResult.LifeCount / 43200.0f, 0);
        }


        /// <summary>
        /// Метод для сброса состояния модулей
        /// </summary>
        public void Reset()
        {
            // The native model state is cleared before the sensor handlers are wired up.
            M5_Reset();

            // When the position sensor changes, the stored counter for that position is shown in
            // the Cnt sensor. The cast to int truncates, so a position of 3.9 selects slot 3. Only
            // the upper bound is checked.
            var pos = Pool.Sensors.FirstOrDefault(s => s.Id == "Pos");
            if (pos != null)
                pos.PropertyChanged += (s, e) =>
                {
                    var index = (int)Pool.GetValue("Pos");
                    if (index < pSensors.Count.Length) Pool.SetSensor("Cnt", Utils.Count[index]);
                };

            // When Cnt is edited, the value is written back into the slot of the current position.
            // This keeps per-position counters in Utils.Count, and the cast drops any fraction.
            var cnt = Pool.Sensors.FirstOrDefault(s => s.Id == "Cnt");
            if (cnt != null)
                cnt.PropertyChanged += (s, e) =>
                {
                    var index = (int)Pool.GetValue("Pos");
                    if (index < pSensors.Count.Length) Utils.Count[index] = (int)Pool.GetValue("Cnt");
                };
            // Counters are zeroed directly in the array. This raises no sensor change, so the Cnt
            // display keeps its old value until the position or the counter changes.
            Array.Fill(Utils.Count, 0);
        }

        /// <summary>
        /// Метод для сброса состояния модели РПН
        /// </summary>
        [DllImport("Model.dll")]
        public static extern void M5_Reset();

        /// <summary>
        /// Метод вычисления коэффициента технического состояния РПН
        /// </summary>
        /// <param name="pSensors">Входящие параметры</param>
        /// <param name="pResult">Полученные значения</param>
        /// <returns>Значение коэффициента</returns>
        [DllImport("Model.dll")]
        public static extern float M5_Ktts(ref stInM5 pSensors, ref stOutM5 pResult);

    }


}
