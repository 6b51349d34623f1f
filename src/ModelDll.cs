/*
 * Declares the bridge to the native Model.dll. It holds array sizes in Const, the ModelArchive
 * struct whose fields mirror the native archive layout, and the DLL class of stdcall entry points.
 * The Sensors and Coeffs templates give each input and coefficient its name, unit, starting value
 * and range. Model allocates a buffer of Marshal.SizeOf(ModelArchive) bytes, get_model_archive
 * fills it, and PtrToStructure turns it back into a ModelArchive. Field order, types and array
 * sizes here must therefore match the native side exactly.
 */
using System.Runtime.InteropServices;

namespace ModelTester
{
    /// <summary>
    /// These are static fields, not const, so they cannot appear in attribute arguments. The
    /// MarshalAs SizeConst values below repeat them as literals and must be changed together with
    /// them.
    /// </summary>
    public static class Const
    {
        /// <summary>
        /// Length of the 10-entry archives, and the base of the cell offset in
        /// KttsWindow.DataFill10 (10 + 1 = 11).
        /// </summary>
        public static int WEEK_ARCHIVE_SIZE = 10;
        /// <summary>
        /// Length of the 14-entry archives; KttsWindow.DataFill14 starts writing at cell 14 - 6 =
        /// 8.
        /// </summary>
        public static int DAY_ARCHIVE_SIZE = 14;
        /// <summary>
        /// Length of the 24-entry archives and of every Ktts.Columns row in the window.
        /// </summary>
        public static int MINUTE_ARCHIVE_SIZE = 24;
        /// <summary>
        /// Together with PRPD_PHASE_SIZE this sizes PRPD: 50 × 72 = 3600 bytes.
        /// </summary>
        public static int PRPD_PERIODS = 50;
        public static int PRPD_PHASE_SIZE = 72;
    }

    /// <summary>
    /// A C# struct defaults to sequential layout, so the marshaler places fields in declaration
    /// order. Reordering, adding or retyping a field shifts every later offset, down to CRC at the
    /// end.
    /// </summary>
    public struct ModelArchive
    {
        /// <summary>
        /// KttsWindow reads Risol, dTpp and the four PD values from this nested struct.
        /// </summary>
        public ModelResult model_result = new ModelResult();
        /// <summary>
        /// Shown in the window as a whole percent, Ps × 100.
        /// </summary>
        public float Ps = 0;
        public float K1 = 0;
        public float K2 = 0;
        /// <summary>
        /// Each double occupies 8 bytes in the marshaled layout, so the count and type of these
        /// fields fix the offsets of everything after them.
        /// </summary>
        public double sum_x = 0;
        public double sum_x2 = 0;
        public double sum_y = 0;
        public double sum_xy = 0;
        public double sum_xx = 0;
        public double sum_x2y = 0;
        public double sum_x3 = 0;
        public double sum_x4 = 0;
        public uint count = 0;
        public ushort minute_index = 0;
        /// <summary>
        /// hour_index and week_index are printed in the window, and Tnar is formatted through
        /// Utils.GetTnarString.
        /// </summary>
        public ushort hour_index = 0;
        public ushort week_index = 0;
        public uint Tnar = 0;

        /// <summary>
        /// Each Defect carries a flag and a value; KttsWindow prints a defect line only when the
        /// flag is set.
        /// </summary>
        public Defect Kzw_def = new Defect();
        public Defect Kzs_def = new Defect();
        public Defect Keso_def = new Defect();
        public Defect Khumw_def = new Defect();

        /// <summary>
        /// ByValArray embeds the array inline with exactly SizeConst elements, so this literal must
        /// equal the native array length and the Const value it mirrors.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public float[] dTs = new float[Const.WEEK_ARCHIVE_SIZE];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public float[] dTb = new float[Const.MINUTE_ARCHIVE_SIZE];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public float[] Kzw = new float[Const.WEEK_ARCHIVE_SIZE];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public float[] Kzs = new float[Const.WEEK_ARCHIVE_SIZE];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public float[] Ktts_eso = new float[Const.WEEK_ARCHIVE_SIZE];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public float[] Ktts_ssi = new float[Const.MINUTE_ARCHIVE_SIZE];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
        public float[] Knrs = new float[Const.DAY_ARCHIVE_SIZE];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public float[] Ktts_hum = new float[Const.MINUTE_ARCHIVE_SIZE];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public float[] Hw = new float[Const.MINUTE_ARCHIVE_SIZE];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
        public float[] Ktts_humw = new float[Const.DAY_ARCHIVE_SIZE];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
        public float[] Khumw = new float[Const.DAY_ARCHIVE_SIZE];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public float[] PDIprps = new float[Const.MINUTE_ARCHIVE_SIZE];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public float[] Kint_kor = new float[Const.MINUTE_ARCHIVE_SIZE];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public float[] Kint_isol = new float[Const.MINUTE_ARCHIVE_SIZE];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public float[] Kint_pp = new float[Const.MINUTE_ARCHIVE_SIZE];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public float[] Ktts_pd = new float[Const.MINUTE_ARCHIVE_SIZE];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public float[] Kskz = new float[Const.MINUTE_ARCHIVE_SIZE];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public float[] Kckv = new float[Const.MINUTE_ARCHIVE_SIZE];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public float[] Kcwv = new float[Const.MINUTE_ARCHIVE_SIZE];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public float[] Ktts_vt = new float[Const.MINUTE_ARCHIVE_SIZE];
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public float[] Ktts_sum = new float[Const.MINUTE_ARCHIVE_SIZE];
        /// <summary>
        /// 3600 = PRPD_PERIODS × PRPD_PHASE_SIZE; as a byte array it adds 3600 bytes to the layout.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3600)]
        public byte[] PRPD = new byte[Const.PRPD_PERIODS * Const.PRPD_PHASE_SIZE];
        /// <summary>
        /// Last field, so its offset depends on the size of everything declared above it.
        /// </summary>
        public ushort CRC = 0;

        /// <summary>
        /// A struct with field initializers needs an explicit constructor for them to run. new
        /// ModelArchive() goes through this one, so every array starts allocated at its Const
        /// length.
        /// </summary>
        public ModelArchive()
        {
        }
    }

    /// <summary>
    /// Each entry point is bound the first time it is called, so a missing Model.dll or export
    /// surfaces as an exception at that call, not at startup.
    /// </summary>
    internal class DLL
    {
        /// <summary>
        /// A bare file name, resolved by the platform's library search.
        /// </summary>
        const string path = @"Model.dll";

        [DllImport(path, CallingConvention = CallingConvention.StdCall)]
        public static extern float bubble_temp(float wp, float vg, float amb_temp, float oil_press, float sea_height);

        [DllImport(path, CallingConvention = CallingConvention.StdCall)]
        public static extern float hotpoint_temp(float oil_temp, float Kn, float Tnntn);

        [DllImport(path, CallingConvention = CallingConvention.StdCall)]
        public static extern float oil_moisture(float oil_temp, float oil_humidity);

        [DllImport(path, CallingConvention = CallingConvention.StdCall)]
        public static extern float isol_moisture(float oil_moisture, float hotpoint_temp);

        [DllImport(path, CallingConvention = CallingConvention.StdCall)]
        public static extern float dewpoint_temp(float oil_moisture);

        [DllImport(path, CallingConvention = CallingConvention.StdCall)]
        public static extern float load_capacity(float hotpoint_temp);

        /// <summary>
        /// With the default CharSet, a char argument is marshaled as a one-byte ANSI character.
        /// </summary>
        [DllImport(path, CallingConvention = CallingConvention.StdCall)]
        public static extern float load_capacity_stable(float hotpoint_temp, float amb_temp, char cool_type);

        [DllImport(path, CallingConvention = CallingConvention.StdCall)]
        public static extern float overload_time(float amb_temp, float Kn, char cool_type);

        /// <summary>
        /// Returns one result and writes a second through critical_temp.
        /// </summary>
        [DllImport(path, CallingConvention = CallingConvention.StdCall)]
        public static extern float time_critical(float Ic, float oil_temp, out float critical_temp);

        /// <summary>
        /// The enum is passed as its underlying integer value.
        /// </summary>
        [DllImport(path, CallingConvention = CallingConvention.StdCall)]
        public static extern void model_init(enDeviceType type);

        [DllImport(path, CallingConvention = CallingConvention.StdCall)]
        public static extern float calc_vibration(float Vrms, float Peve, float Podd, float Kn);

        [DllImport(path, CallingConvention = CallingConvention.StdCall)]
        public static extern float calc_humidity_oil(float oil_temp, float oil_humidity, float oil_moisture, float Hmp, float Temin);

        /// <summary>
        /// Takes no arguments; ModelCalc calls it right after calc_humidity_oil.
        /// </summary>
        [DllImport(path, CallingConvention = CallingConvention.StdCall)]
        public static extern float calc_humidity_isol();

        [DllImport(path, CallingConvention = CallingConvention.StdCall)]
        public static extern float calc_isol(float oil_temp, float Kn, int isol_class);

        [DllImport(path, CallingConvention = CallingConvention.StdCall)]
        public static extern float calc_cooling(float oil_temp, float Tenv, float Kn);

        /// <summary>
        /// Model passes (Pd + 70) / 0.7 here, which maps -70 dBm to 0.
        /// </summary>
        [DllImport(path, CallingConvention = CallingConvention.StdCall)]
        public static extern float calc_pd(float pd_percent);

        /// <summary>
        /// Five-coefficient variant used for DEVICE_T10; calc_final adds Ktts_eso for other types.
        /// </summary>
        [DllImport(path, CallingConvention = CallingConvention.StdCall)]
        public static extern float calc_final10(float Ktts_ssi, float Ktts_hum, float Ktts_humw, float Ktts_pd, float Ktts_vt);

        [DllImport(path, CallingConvention = CallingConvention.StdCall)]
        public static extern float calc_final(float Ktts_eso, float Ktts_ssi, float Ktts_hum, float Ktts_humw, float Ktts_pd, float Ktts_vt);

        /// <summary>
        /// Packs a date and time into the library's uint time format; GetTimeNow feeds it the local
        /// clock.
        /// </summary>
        [DllImport(path, CallingConvention = CallingConvention.StdCall)]
        public static extern uint EncodeDateTime(ushort year, ushort month, ushort day, ushort hour, ushort minute, ushort second);

        /// <summary>
        /// EntryPoint maps the managed name to the native export. The pointer must address a buffer
        /// of at least Marshal.SizeOf(ModelArchive) bytes, as Model allocates.
        /// </summary>
        [DllImport(path, EntryPoint = "get_model_archive", CallingConvention = CallingConvention.StdCall)]
        public static extern void GetModelArchive(IntPtr archive);

        /// <summary>
        /// Возвращает текущее время в формате библиотеки
        /// </summary>
        public static uint GetTimeNow()
        {
            // DateTime.Now gives local time; every component fits a ushort, the year being at most
            // 9999.
            DateTime dt = DateTime.Now;
            return EncodeDateTime((ushort)dt.Year, (ushort)dt.Month, (ushort)dt.Day, (ushort)dt.Hour, (ushort)dt.Minute, (ushort)dt.Second);
        }
    }


    /// <summary>
    /// Поля датчиков
    /// </summary>
    public struct Sensors
    {
        /// <summary>
        /// Templates for the six sensor inputs: Model builds its sensor Params from them, and
        /// SensReset restores Value from them. Properties not set here, such as Min on Kn, Hrel and
        /// Vb or Max on Pd, keep Param's defaults.
        /// </summary>
        public static Param Kn = new Param()
        {
            Name = "Kn", Desc = "Коэффициент нагрузки", 
            Unit = "ед.", Value = 0.5f, Max = 2
        };
        public static Param Tb = new Param()
        {
            Name = "Tb", Desc = "Температура бака", 
            Unit = "°C", Value = 20, Min = 0, Max = 100
        };
        public static Param Tenv = new Param()
        {
            Name = "Tenv", Desc = "Температура окружающей среды", 
            Unit = "°C", Value = 20, Min = -40, Max = 60
        };
        public static Param Hrel = new Param()
        {
            Name = "Hrel", Desc = "Относительная влажность масла",
            Unit = "%", Value = 0, Max = 40
        };
        public static Param Vb = new Param()
        {
            Name = "Vb",
            Desc = "Вибрация в баке трансформатора",
            Unit = "мм/c", Value = 0, Max = 100
        };
        /// <summary>
        /// The starting Value equals Min, -70 dBm, which ModelCalc's conversion turns into 0.
        /// </summary>
        public static Param Pd = new Param()
        {
            Name = "PD", Desc = "Уровень частичных разрядов",
            Unit = "дБм", Value = -70, Min = -70
        };
    };

    /// <summary>
    /// Every coefficient template starts at 1 within the range 0.6 to 1, the same 1.0 that
    /// SensReset assigns.
    /// </summary>
    public struct Coeffs
    {
        /// <summary>
        /// The Name strings here, such as "Ktts" and "Keso", differ from the field names Ktts_sum
        /// and Ktts_eso.
        /// </summary>
        public static Param Ktts_sum = new Param()
        {
            Name = "Ktts",
            Desc = "Итоговый Кттс",
            Value = 1, 
            Min = 0.6f,
            Max = 1
        };
        public static Param Ktts_eso = new Param()
        {
            Name = "Keso", 
            Desc = "Кттс эффективности системы охлаждения",
            Value = 1, 
            Min = 0.6f,
            Max = 1
        };
        public static Param Ktts_ssi = new Param()
        {
            Name = "Kssi", 
            Desc = "Кттс скорости старения изоляции",
            Value = 1, 
            Min = 0.6f,
            Max = 1
        };
        public static Param Ktts_hum = new Param()
        {
            Name = "Khm", 
            Desc = "Кттс влагосодержания в масле",
            Value = 1, 
            Min = 0.6f,
            Max = 1
        };
        public static Param Ktts_humw = new Param()
        {
            Name = "Khw",
            Desc = "Кттс влагосодержания в изоляции",
            Value = 1,
            Min = 0.6f,
            Max = 1
        };
        public static Param Ktts_pd = new Param()
        {
            Name = "Kpd",
            Desc = "Кттс изоляции по ЧР",
            Value = 1,
            Min = 0.6f,
            Max = 1
        };
        public static Param Ktts_vt = new Param()
        {
            Name = "Kvt",
            Desc = "Кттс конструкции трасформатора",
            Value = 1,
            Min = 0.6f,
            Max = 1
        };
    }
}
