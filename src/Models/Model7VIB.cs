using ModelTester.Services;
using System.Diagnostics.Metrics;
using System.Runtime.InteropServices;

namespace ModelTester.Models
{
    /// <summary>
    /// Класс описывает состояние конструкции по вибрации
    /// </summary>
    public class Model7VIB : IModel
    {
        #region  Информация о модуле

        /// <summary>
        /// The model has no resource or repair-time output, so Risol and RepairTimeMonth stay at
        /// -1.
        /// </summary>
        public string Name { get => "VIB"; }
        public string Description { get => "Состояние конструкции по вибрации"; }
        public string ToolTip { get => ""; }
        public string ModuleName { get => "M7"; }
        public string ModuleDescription { get => "M7 Монитор вибрации"; }
        public bool IsInfo { get => false; }
        public bool IsActive { get; set; }
        public bool IsSamples { get; set; }
        public bool IsResource { get => false; }
        public bool IsRepairTime { get => false; }

        public int? ModelNumber { get => null; }

        #endregion

        /// <summary>
        /// Структура входящих параметров для Модели вибрации.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct TInSensors
        {
            /// <summary>
            /// Вибрация, СКЗ ускорения, мм/с²
            /// </summary>
            public float levelVibr;

            /// <summary>
            /// Вибрация четных гармоник, СКЗ ускорения, м/с²
            /// </summary>
            public float evenLevelVibr;

            /// <summary>
            /// Вибрация нечетных гармоник, СКЗ ускорения, м/с²
            /// </summary>
            public float oddLevelVibr;
        }

        /// <summary>
        /// Структура исходящих параметров для вычислений по Модели вибрации.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct TOutResult
        {
            /// <summary>
            /// Коэффициент технического состояния конструкции по третьим гармоникам
            /// </summary>
            public float K_CKV;

            /// <summary>
            /// Коэффициент технического состояния конструкции по вариации уровня вибрации 
            /// </summary>
            public float K_CWV;

            /// <summary>
            /// Коэффициент технического состояния расположения конструкции - КТТС
            /// </summary>
            public float K_TTC_VT;
        }

        /// <summary>
        /// These are plain fields so they can be passed by ref. They stay zeroed until the first
        /// Calc.
        /// </summary>
        public TInSensors inM7;
        public TOutResult outM7;

        /// <summary>
        /// Метод для вычисления моделей
        /// </summary>
        /// <param name="settings">Настройки подключения модуля</param>
        /// <param name="seconds">Длительность цикла</param>
        public void Calc(DeviceSettings settings, float seconds)
        {
            // The pool ids Vb, Kch and Knch feed the total, even and odd harmonic levels in that
            // order, matching the struct's field order.
            inM7.levelVibr = Pool.GetValue("Vb");
            inM7.evenLevelVibr = Pool.GetValue("Kch");
            inM7.oddLevelVibr = Pool.GetValue("Knch");

            // The returned value is the overall structure coefficient and is published as "Kvt".
            // The two partial coefficients come from outM7, which the native call fills.
            var ktts = M7_Ktts(ref inM7, ref outM7);
            Pool.SetKtts("Kvt", ktts);
            Pool.SetKtts("Kckv", outM7.K_CKV);
            // The partial coefficient K_CWV is published under the key "Kcww".
            Pool.SetKtts("Kcww", outM7.K_CWV);
        }

        /// <summary>
        /// Метод для сброса состояния модулей
        /// </summary>
        public void Reset()
        {
            // Only the native state is reset. The input and output structs keep their last values
            // until the next Calc.
            Reset_M7();
        }

        /// <summary>
        /// Метод для сброса состояния модели вибрации
        /// </summary>
        [DllImport("Model.dll")]
        public static extern void Reset_M7();

        /// <summary>
        /// Метод вычисления коэффициента технического состояния по вибрации
        /// </summary>
        /// <param name="pInSens">Входящие параметры</param>
        /// <param name="pOutResult">Полученные значения</param>
        /// <returns>Значение коэффициента</returns>
        [DllImport("Model.dll")]
        public static extern float M7_Ktts(ref TInSensors pInSens, ref TOutResult pOutResult);

        #region Входящие и исходящие параметры

        public string Info { get; set; } = "";

        /// <summary>
        /// The order of these sensor ids sets the order in which the module's sensors are listed.
        /// </summary>
        public string[] SensorIds { get; set; } = 
            [
                Sensor.Vb.Id, 
                Sensor.Kch.Id, 
                Sensor.Knch.Id,
            ];

        public string[] KttsIds { get; set; } =
            [
                Coeff.Ktts_ckv.Id, 
                Coeff.Ktts_cww.Id, 
                Coeff.Ktts_vt.Id,
            ];

        public string[] SampleNames { get; set; } = [];
        public int SampleNumber { get; set; } = -1;

        public float Risol { get; set; } = -1;
        public float RepairTimeMonth { get; set; } = -1;

        #endregion
    }

}
