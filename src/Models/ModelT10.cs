using ModelTester.Services;
using System.Runtime.InteropServices;

namespace ModelTester.Models
{
    /// <summary>
    /// Класс описывает состояние масляного трансформатора 6÷10 кВ
    /// </summary>
    public class ModelT10 : IModel
    {
        #region  Информация о модели

        public string Name { get => "T10"; }
        public string Description { get => "TDM-10"; }
        public string ToolTip { get => ""; }
        public string ModuleName { get => "TDM10"; }
        public string ModuleDescription { get => "TDM-10 Монитор масляных трансформаторов 6÷10кВ"; }
        public bool IsInfo { get => false; }
        public bool IsActive { get; set; }
        public bool IsSamples { get; set; }
        public bool IsResource { get => true; }
        public bool IsRepairTime { get => true; }

        public int? ModelNumber { get => null; }

        #endregion

        /// <summary>
        /// Типы устройств
        /// </summary>
        public enum enDeviceType
        {
            /// <summary>
            /// These values pass to model_init as 0 to 3, so their order must stay in step with the
            /// native library.
            /// </summary>
            DEVICE_T10, // TDM 6-10 кВ
            DEVICE_T35, // TDM 35 кВ
            DEVICE_T10S,// TDM 6-10 кВ с цифровой индукцией
            DEVICE_TDM, // TDM
        }

        /// <summary>
        /// Структура архива связанного с вычислением модели, вероятностью отказа, остаточным ресурсом и оценкой состояния изоляции
        /// </summary>
        public struct ModelResult
        {
            public float PD_noise;          // сигналы от помех
            public float PD_corona;         // сигналы от коронирования 
            public float PD_isol;           // сигналы ЧП в изоляции 
            public float PD_pp;             // сигналы ЧП поверхностного пробоя 
            public float Risol;             //вероятность двухфазного повреждения обмотки в результате ЧП в изоляции
            public float dTpp;				// остаточный ресурс в годах.
        }

        /// <summary>
        /// Структура архива для дефекта
        /// </summary>
        public struct Defect
        {
            /// <summary>
            /// U1 marshals the bool as one byte. The four single-byte fields then fill four bytes
            /// before the floats.
            /// </summary>
            [MarshalAs(UnmanagedType.U1)]
            public bool flag;
            public byte state;
            public byte count;
            public byte reserved;
            public float prevTemp;
            public float value;
        }

        /// <summary>
        /// Структура архива для Моделей
        /// </summary>
        public struct ModelArchive
        {
            /// <summary>
            /// The field order and types form the layout that get_model_archive writes into, so
            /// they must not be reordered.
            /// </summary>
            public ModelResult model_result;

            // Регрессия
            public float Ps;			// считанная с цифрового датчика скорость вращения
            public float K1;			// коэффициенты прямой аппроксимации
            public float K2;            // коэффициенты прямой аппроксимации

            /// <summary>
            /// сумма элементов массива X, в котором хранятся значения скорости вращения
            /// </summary>
            public double sum_x;
            /// <summary>
            /// сумма квадратов элементов массива X
            /// </summary>
            public double sum_x2;            
            /// <summary>
            /// сумма элементов массива Y, в котором хранятся значения температуры масла
            /// </summary>
            public double sum_y;           
            /// <summary>
            /// сумма элементов массива XY
            /// </summary>
            public double sum_xy;           
            /// <summary>
            /// сумма элементов массива X*X
            /// </summary>
            public double sum_xx;          
            /// <summary>
            /// сумма элементов массива X*X*Y
            /// </summary>
            public double sum_x2y;         
            /// <summary>
            /// сумма элементов массива X*X*X
            /// </summary>
            public double sum_x3;           
            /// <summary>
            /// сумма элементов массива X*X*X*X
            /// </summary>
            public double sum_x4;           
            /// <summary>
            /// количество элементов
            /// </summary>
            public uint count;

            /// <summary>
            /// индекс минутной записи
            /// </summary>
            public ushort minute_index;
            /// <summary>
            /// индекс часовой записи
            /// </summary>
            public ushort hour_index;
            /// <summary>
            /// индекс недельной записи
            /// </summary>
            public ushort week_index;

            /// <summary>
            /// средняя температура окружающей среды за перед записью
            /// </summary>
            public uint Tnar;

            /// <summary>
            /// дефект КТТС по СУ
            /// </summary>
            public Defect Kzw_def;
            /// <summary>
            /// дефект КТТС по ГС
            /// </summary>
            public Defect Kzs_def;
            /// <summary>
            /// дефект КТТС по ЭСО
            /// </summary>
            public Defect Keso_def;
            /// <summary>
            /// дефект КТТС по влагосодержанию в изоляции
            /// </summary>
            public Defect Khumw_def;

            // минутная регистрация

            /// <summary>
            /// текущая температура в минуту
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public float[] dTs;
            /// <summary>
            /// текущая вибрация в минуту
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            public float[] dTb;
            /// <summary>
            /// текущая КТТС по СУ в минуту
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public float[] Kzw;
            /// <summary>
            /// текущая КТТС по ГС в минуту
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public float[] Kzs;

            // минутная регистрация 

            /// <summary>
            /// КТТС по ЭСО
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public float[] Ktts_eso;
            /// <summary>
            /// КТТС по скорости старения изоляции
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            public float[] Ktts_ssi;
            /// <summary>
            /// КТТС по влажности в изоляции по нормированным датчикам
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
            public float[] Knrs;
            /// <summary>
            /// КТТС по влажности в изоляции
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            public float[] Ktts_hum;
            /// <summary>
            /// всплески влажности изоляции
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            public float[] Hw;
            /// <summary>
            /// подсечка влажности изоляции
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
            public float[] Ktts_humw;
            /// <summary>
            /// влажность в изоляции
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
            public float[] Khumw;
            /// <summary>
            /// последнее PD событие
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            public float[] PDIprps;
            /// <summary>
            /// счетчик событий Корона
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            public float[] Kint_kor;
            /// <summary>
            /// счетчик событий в изоляции
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            public float[] Kint_isol;
            /// <summary>
            /// счетчик событий поверхностного пробоя
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            public float[] Kint_pp;
            /// <summary>
            /// КТТС по вероятности PD событий
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            public float[] Ktts_pd;
            /// <summary>
            /// КТТС по скорости старения изоляции
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            public float[] Kskz;
            /// <summary>
            /// КТТС по вариации температуры корпуса трансформатора
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            public float[] Kckv;
            /// <summary>
            /// КТТС по вариации вибрации
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            public float[] Kcwv;
            /// <summary>
            /// КТТС по расположению
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            public float[] Ktts_vt;
            /// <summary>
            /// часовая КТТС - общий вывод с БИ
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            public float[] Ktts_sum;
            /// <summary>
            /// хранение разрядников заряда
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3600)]
            public byte[] PRPD;

            /// <summary>
            /// Контрольная сумма
            /// </summary>
            public ushort CRC;

            /// <summary>
            /// Every array is allocated at exactly its SizeConst length so the by-value arrays
            /// marshal into matching buffers. An array of the wrong size would break the by-ref
            /// call.
            /// </summary>
            public ModelArchive()
            {
                model_result = new ModelResult();
                Ps = 0;
                K1 = 0;
                K2 = 0;
                sum_x = 0;
                sum_x2 = 0;
                sum_y = 0;
                sum_xy = 0;
                sum_xx = 0;
                sum_x2y = 0;
                sum_x3 = 0;
                sum_x4 = 0;
                count = 0;
                minute_index = 0;
                hour_index = 0;
                week_index = 0;
                Tnar = 0;
                Kzw_def = new Defect();
                Kzs_def = new Defect();
                Keso_def = new Defect();
                Khumw_def = new Defect();
                dTs = new float[Const.WEEK_ARCHIVE_SIZE];
                dTb = new float[Const.MINUTE_ARCHIVE_SIZE];
                Kzw = new float[Const.WEEK_ARCHIVE_SIZE];
                Kzs = new float[Const.WEEK_ARCHIVE_SIZE];
                Ktts_eso = new float[Const.WEEK_ARCHIVE_SIZE];
                Ktts_ssi = new float[Const.MINUTE_ARCHIVE_SIZE];
                Knrs = new float[Const.DAY_ARCHIVE_SIZE];
                Ktts_hum = new float[Const.MINUTE_ARCHIVE_SIZE];
                Hw = new float[Const.MINUTE_ARCHIVE_SIZE];
                Ktts_humw = new float[Const.DAY_ARCHIVE_SIZE];
                Khumw = new float[Const.DAY_ARCHIVE_SIZE];
                PDIprps = new float[Const.MINUTE_ARCHIVE_SIZE];
                Kint_kor = new float[Const.MINUTE_ARCHIVE_SIZE];
                Kint_isol = new float[Const.MINUTE_ARCHIVE_SIZE];
                Kint_pp = new float[Const.MINUTE_ARCHIVE_SIZE];
                Ktts_pd = new float[Const.MINUTE_ARCHIVE_SIZE];
                Kskz = new float[Const.MINUTE_ARCHIVE_SIZE];
                Kckv = new float[Const.MINUTE_ARCHIVE_SIZE];
                Kcwv = new float[Const.MINUTE_ARCHIVE_SIZE];
                Ktts_vt = new float[Const.MINUTE_ARCHIVE_SIZE];
                Ktts_sum = new float[Const.MINUTE_ARCHIVE_SIZE];
                PRPD = new byte[Const.PRPD_PERIODS * Const.PRPD_PHASE_SIZE];
                CRC = 0;
            }
        }

        #region Методы для работы с внешней моделью

        /// <summary>
        /// Метод для инициализации модели
        /// </summary>
        /// <param name="type">тип устройства</param>
        [DllImport("Model.dll")]
        public static extern void model_init(enDeviceType type);

        /// <summary>
        /// Метод вычисления коэффициента технического состояния по вибрации
        /// </summary>
        /// <param name="Vrms">вибрация (среднеквадратичное ускорение)</param>
        /// <param name="Peve">среднеквадратичный уровень чётных гармоник</param>
        /// <param name="Podd">среднеквадратичный уровень нечётных гармоник</param>
        /// <param name="Kn">Коэффициент для устройства ТДМ с цифровой индукцией. Для остальных устройств значение должно быть 1. </param>
        /// <returns>Значение коэффициента</returns>
        [DllImport("Model.dll")]
        public static extern float calc_vibration(float Vrms, float Peve, float Podd, float Kn);

        /// <summary>
        /// Метод для вычисления коэффициента технического состояния изоляции
        /// </summary>
        /// <param name="oil_temp">Температура масла</param>
        /// <param name="oil_humidity">ВЛагосодержание</param>
        /// <param name="oil_moisture">Влагосодержание масла</param>
        /// <param name="Hmp"> Влагсодержание материалов (ТАВОТ) </param>
        /// <param name="Temin"> Температура останова </param>
        /// <returns>Значение коэффициента</returns>
        [DllImport("Model.dll")]
        public static extern float calc_humidity_oil(float oil_temp, float oil_humidity, float oil_moisture, float Hmp, float Temin);

        /// <summary>
        /// Метод для вычисления коэффициента влажности для TDM-35
        /// </summary>
        /// <returns>Значение коэффициента</returns>
        [DllImport("Model.dll")]
        public static extern float calc_humidity_isol();

        /// <summary>
        /// Метод для вычисления коэффициента влажнисти изоляции
        /// </summary>
        /// <param name="oil_temp">Температура масла</param>
        /// <param name="Kn">Коэффициент</param>
        /// <param name="isol_class">Класс изоляции</param>
        /// <returns>Значение коэффициента</returns>
        [DllImport("Model.dll")]
        public static extern float calc_isol(float oil_temp, float Kn, int isol_class);

        /// <summary>
        /// Метод для вычисления коэффициента охлаждения
        /// </summary>
        /// <param name="oil_temp">Температура масла</param>
        /// <param name="Tenv">Темература в комнате со счетчиком</param>
        /// <param name="Kn">Коэффициент</param>
        /// <returns>Значение коэффициента</returns>
        [DllImport("Model.dll")]
        public static extern float calc_cooling(float oil_temp, float Tenv, float Kn);

        /// <summary>
        /// Метод для вычисления КТТС (коэффициента технического состояния)
        /// </summary>
        /// <param name="pd_percent">ЧП в процентах</param>
        /// <returns>Значение КТТС</returns>
        [DllImport("Model.dll")]
        public static extern float calc_pd(float pd_percent);

        /// <summary>
        /// Метод для вычисления КТТС (коэффициента технического состояния)
        /// </summary>
        /// <param name="Ktts_ssi">КТТС по скорости старения изоляции</param>
        /// <param name="Ktts_hum">КТТС по влагосодержанию масла</param>
        /// <param name="Ktts_humw">КТТС по влажности в изоляции</param>
        /// <param name="Ktts_pd">КТТС по вероятности PD событий</param>
        /// <param name="Ktts_vt">КТТС по вибрации</param>
        /// <returns>Значение КТТС</returns>
        [DllImport("Model.dll")]
        public static extern float calc_final10(float Ktts_ssi, float Ktts_hum, float Ktts_humw, float Ktts_pd, float Ktts_vt);

        /// <summary>
        /// Метод для вычисления КТТС (коэффициента технического состояния)
        /// </summary>
        /// <param name="Ktts_eso">КТТС по ЭСО</param>
        /// <param name="Ktts_ssi">КТТС по скорости старения изоляции</param>
        /// <param name="Ktts_hum">КТТС по влагосодержанию масла</param>
        /// <param name="Ktts_humw">КТТС по влажности в изоляции</param>
        /// <param name="Ktts_pd">КТТС по вероятности PD событий</param>
        /// <param name="Ktts_vt">КТТС по вибрации</param>
        /// <returns>Значение КТТС</returns>
        [DllImport("Model.dll")]
        public static extern float calc_final(float Ktts_eso, float Ktts_ssi, float Ktts_hum, float Ktts_humw, float Ktts_pd, float Ktts_vt);

        [DllImport("Model.dll")]
        public static extern uint EncodeDateTime(ushort year, ushort month, ushort day, ushort hour, ushort minute, ushort second);
        [DllImport("Model.dll")]
        public static extern void get_model_archive(ref ModelArchive archive);

        /// <summary>
        /// Метод для вычисления температуры горячей точки
        /// </summary>
        /// <param name="oil_temp">Температура масла</param>
        /// <param name="In">Номинальный входной ток</param>
        /// <param name="Ic">Число витков обмотки низкого напряжения</param>
        /// <returns>Значение температуры горячей точки</returns>
        [DllImport("Model.dll")]
        public static extern float hotpoint_temp(float oil_temp, float In, float Ic);

        /// <summary>
        /// Метод для вычисления влажности масла
        /// </summary>
        /// <param name="oil_temp">Температура масла</param>
        /// <param name="oil_humidity">Влагосодержание</param>
        /// <returns>Значение влажнсоти масла</returns>
        [DllImport("Model.dll")]
        public static extern float oil_moisture(float oil_temp, float oil_humidity);

        /// <summary>
        /// Метод для вычисления влажности изоляции
        /// </summary>
        /// <param name="oil_moisture">Влажность масла</param>
        /// <param name="hotpoint_temp">Температура горячей точки</param>
        /// <returns>Значение влажности изоляции</returns>
        [DllImport("Model.dll")]
        public static extern float isol_moisture(float oil_moisture, float hotpoint_temp);

        #endregion

        // для расчетов раз в час
        private int minutes;

        /// <summary>
        /// Переменная для хранения архива
        /// </summary>
        public ModelArchive archive;

        /// <summary>
        /// Метод для вычисления модели
        /// </summary>
        /// <param name="settings">Настройки устройства</param>
        /// <param name="seconds">Длительность цикла</param>
        public void Calc(DeviceSettings settings, float seconds)
        {
            // Расчеты коэффициентов состояния проводим раз в час
            if (++minutes == 6)
            {
                // The counter is cleared here, so the calculations run on every sixth call to
                // Calc. The other calls return with nothing done, and seconds is not used.
                minutes = 0;

                // A factor of 1 is passed as Kn. The calc_vibration documentation requires 1 for
                // devices without digital induction.
                float K1TP = 1.0f;

                float Hrel = Pool.GetValue("Hrel");

                // Both current arguments are fixed at 1, so the hot point depends only on the oil
                // temperature.
                float Hotpoint = hotpoint_temp(Pool.GetValue("Tvsm"), 1.0f, 1.0f);

                float Hum1 = oil_moisture(Pool.GetValue("Tvsm"), Hrel);
                // The tooltip shows the moisture with one decimal. For example, 12.34 becomes
                // "12.3 ppm".
                Pool.SetSensorToolTip("Hrel", Hum1.ToString("F1") + " ppm");

                float HumOil = oil_moisture(Pool.GetValue("Tvsm"), Hrel);

                float HumIsol = isol_moisture(HumOil, Hotpoint);

                float Ktts_isol = calc_isol(Pool.GetValue("Tvsm"), K1TP, (int)settings.IsolClass);

                // The even and odd harmonic levels are fixed at 100. Only the overall level Vb
                // varies.
                float vibr = calc_vibration(Pool.GetValue("Vb"), 100.0f, 100.0f, K1TP);

                float Ktts_hum_oil = calc_humidity_oil(Pool.GetValue("Tvsm"), HumOil, HumIsol, settings.Hmp, settings.Temin);

                // This call takes no arguments. Its result comes from state held inside the native
                // library.
                float Ktts_hum_isol = calc_humidity_isol();

                // The PD value is shifted and scaled to a percentage. For example, -70 gives 0,
                // -35 gives 50 and 0 gives 100.
                float pd = calc_pd((float)((Pool.GetValue("PD") + 70.0) / 0.7));

                Pool.SetKtts("Kssi", Ktts_isol);
                Pool.SetKtts("Kvt", vibr);
                Pool.SetKtts("Khm", Ktts_hum_oil);
                Pool.SetKtts("Khw", Ktts_hum_isol);
                Pool.SetKtts("Kpd", pd);
                // The summary is computed from the same values just published, so the listed
                // coefficients and Ktts stay consistent.
                Pool.SetKtts("Ktts", calc_final10(Ktts_isol, Ktts_hum_oil, Ktts_hum_isol, pd, vibr));

                // The archive is read after all calculations, so it reflects this run's results.
                get_model_archive(ref archive);
                
                // Risol is scaled by 100, so 0.25 becomes 25.
                Risol = archive.model_result.Risol * 100;
                RepairTimeMonth = archive.model_result.dTpp * 12;
            }
        }

        /// <summary>
        /// Метод для сброса состояния моделей
        /// </summary>
        public void Reset()
        {
            // Clearing the counter means the first calculation after a reset happens on the sixth
            // call.
            minutes = 0;
            // The native model is initialised for the 6 to 10 kV device type.
            model_init(enDeviceType.DEVICE_T10);
        }

        #region  Входящие и исходящие параметры

        public string Info { get; set; } = "";

        /// <summary>
        /// The order of these sensor ids sets the order in which the module's sensors are listed.
        /// </summary>
        public string[] SensorIds { get; set; } =
            [   Sensor.Tvsm.Id, 
                Sensor.Hrel.Id, 
                Sensor.Vb.Id, 
                Sensor.Pd.Id
            ];

        /// <summary>
        /// Ktts_sum comes last and is published under "Ktts" by calc_final10.
        /// </summary>
        public string[] KttsIds { get; set; } =
            [
                Coeff.Ktts_ssi.Id, 
                Coeff.Ktts_hum.Id, 
                Coeff.Ktts_humw.Id, 
                Coeff.Ktts_vt.Id, 
                Coeff.Ktts_pd.Id, 
                Coeff.Ktts_sum.Id
            ];

        public string[] SampleNames { get; set; } = [];
        public int SampleNumber { get; set; } = -1;

        public float Risol { get; set; } = -1;
        public float  RepairTimeMonth { get; set; } = -1;

        #endregion
    }
}
