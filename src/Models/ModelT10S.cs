/*
 * Wraps a native model library for the TDM-10S device. Reset selects the device type inside the
 * library. Each Calc call advances a counter, and on every sixth call the current sensor values
 * are read from Pool, passed through the native calc functions, and the resulting coefficients are
 * written back to Pool. After that, the library's archive is copied into the managed ModelArchive
 * struct, and Risol and RepairTimeMonth are derived from it. The structs mirror the native memory
 * layout, so their field order and sizes must stay in step with the library.
 */
using System.Runtime.InteropServices;

namespace ModelTester.Models
{
    public class ModelT10S : IModel
    {
        #region enum
        /// <summary>
        /// Passed by value to model_init. Members take the implicit values 0 to 3 in declaration
        /// order, so reordering them changes which device the native library is initialised for.
        /// </summary>
        public enum enDeviceType
        {
            DEVICE_T10,
            DEVICE_T35,
            DEVICE_T10S,
            DEVICE_TDM
        }
        #endregion enum

        #region struct

        /// <summary>
        /// Pack = 1 removes padding, so the six floats occupy exactly 24 bytes and match the result
        /// block at the head of ModelArchive.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
        public struct ModelResult
        {
            public float PD_noise;
            public float PD_corona;
            public float PD_isol;
            public float PD_pp;
            public float Risol;
            public float dTpp;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
        public struct Defect
        {
            /// <summary>
            /// U1 marshals the bool as one byte instead of the default four-byte BOOL. With Pack =
            /// 1 the struct is then 1+1+1+1+4+4 = 12 bytes; a wider flag would shift prevTemp and
            /// value out of line with the native layout.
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
        /// Managed image of the archive that get_model_archive fills. Every field, including the
        /// fixed-length arrays, is laid out inline in declaration order, so inserting, removing or
        /// resizing a field misplaces everything after it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
        public struct ModelArchive
        {
            public ModelResult model_result;
            public float Ps;
            public float K1;
            public float K2;
            public double sum_x;
            public double sum_x2;
            public double sum_y;
            public double sum_xy;
            public double sum_xx;
            public double sum_x2y;
            public double sum_x3;
            public double sum_x4;

            public uint count;

            public ushort minute_index;
            public ushort hour_index;
            public ushort week_index;

            public uint Tnar;

            public Defect Kzw_def;
            public Defect Kzs_def;
            public Defect Keso_def;
            public Defect Khumw_def;

            /// <summary>
            /// SizeConst fixes how many elements are copied inline. Keep the Const sizes used in
            /// the constructor equal to these SizeConst values so the managed arrays match the
            /// marshaled blocks.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public float[] dTs;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            public float[] dTb;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public float[] Kzw;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public float[] Kzs;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public float[] Ktts_eso;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            public float[] Ktts_ssi;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
            public float[] Knrs;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            public float[] Ktts_hum;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            public float[] Hw;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
            public float[] Ktts_humw;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
            public float[] Khumw;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            public float[] PDIprps;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            public float[] Kint_kor;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            public float[] Kint_isol;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            public float[] Kint_pp;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            public float[] Ktts_pd;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            public float[] Kskz;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            public float[] Kckv;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            public float[] Kcwv;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            public float[] Ktts_vt;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            public float[] Ktts_sum;

            /// <summary>
            /// Flat byte buffer. The native layout reserves 3600 bytes here, and the constructor
            /// sizes it as PRPD_PERIODS * PRPD_PHASE_SIZE.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3600)]
            public byte[] PRPD;

            public ushort CRC;

            public ModelArchive()
            {
                // Zeroes every scalar and nested struct field first. After that only the arrays
                // below need explicit allocation, and the struct is fully assigned before the
                // constructor returns.
                this = default;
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
            }
        }
        #endregion struct

        /// <summary>
        /// All entry points resolve from Model.dll. The library keeps its own model state between
        /// calls: model_init resets that state and get_model_archive copies it out.
        /// </summary>
        [DllImport("Model.dll")]
        public static extern void model_init( enDeviceType type);
        [DllImport("Model.dll")]
        public static extern float calc_vibration(float Vrms, float Peve, float Podd, float Kn);
        [DllImport("Model.dll")]
        public static extern float calc_humidity_oil(float oil_temp, float oil_humidity, float oil_moisture, float Hmp, float Temin);
        /// <summary>
        /// Takes no inputs, so its result comes from state held inside the native library rather
        /// than from the current sensor values.
        /// </summary>
        [DllImport("Model.dll")]
        public static extern float calc_humidity_isol();
        [DllImport("Model.dll")]
        public static extern float calc_isol(float oil_temp, float Kn, int isol_class);
        [DllImport("Model.dll")]
        public static extern float calc_cooling(float oil_temp, float Tenv, float Kn);
        [DllImport("Model.dll")]
        public static extern float calc_pd(float pd_percent);
        [DllImport("Model.dll")]
        public static extern float calc_final10(float Ktts_ssi, float Ktts_hum, float Ktts_humw, float Ktts_pd, float Ktts_vt);
        [DllImport("Model.dll")]
        public static extern float calc_final(float Ktts_eso, float Ktts_ssi, float Ktts_hum, float Ktts_humw, float Ktts_pd, float Ktts_vt);
        [DllImport("Model.dll")]
        public static extern uint EncodeDateTime(ushort year, ushort month,ushort day,ushort hour,ushort minute,ushort second);
        [DllImport("Model.dll")]
        public static extern void get_model_archive(ref ModelArchive archive);

        /// <summary>
        /// In Calc these three form a chain: the hotpoint_temp and oil_moisture results feed
        /// isol_moisture, whose result then goes into calc_humidity_oil.
        /// </summary>
        [DllImport("Model.dll")]
        public static extern float hotpoint_temp(float oil_temp, float In, float Ic);
        [DllImport("Model.dll")]
        public static extern float oil_moisture(float oil_temp, float oil_humidity);
        [DllImport("Model.dll")]
        public static extern float isol_moisture(float oil_moisture, float hotpoint_temp);

        /// <summary>
        /// Filled in place by get_model_archive on each computing pass. Until then it holds default
        /// values with null arrays, because a struct field is not initialised through the
        /// parameterless constructor.
        /// </summary>
        public ModelArchive archive;
        public string Name => "T10S";
        public string Description => "TDM-10S";
        public string ToolTip => "";
        public string ModuleName => "TDM10S";
        public string ModuleDescription => "TDM-10S Монитор сухих трансформаторов 6÷35кВ";
        public bool IsInfo => false;
        public bool IsActive { get; set; }
        public bool IsSamples { get; set; }
        public bool IsResource => true;
        public bool IsRepairTime => true;
        public int? ModelNumber => null;
        public string Info { get; set; } = "";

        public string[] SensorIds { get; set; } = new[] {
            Sensor.Kn.Id,
            Sensor.Tvsm.Id,
            Sensor.Tenv.Id,
            Sensor.Vb.Id,
            Sensor.Pd.Id,
        };

        public string[] KttsIds { get; set; } = new[]
        {
            Coeff.Ktts_ssi.Id,
            Coeff.Ktts_hum.Id,
            Coeff.Ktts_humw.Id,
            Coeff.Ktts_vt.Id,
            Coeff.Ktts_pd.Id,
            Coeff.Ktts_sum.Id
        };


        /// <summary>
        /// Counts Calc calls since the last computing pass. It reaches 6 on the computing call and
        /// is set back to 0 there.
        /// </summary>
        int minutes;

        public string[] SampleNames { get; set; } = Array.Empty<string>();

        public int SampleNumber { get; set; } = -1;

        public float Risol { get; set; } = -1;

        public float RepairTimeMonth { get; set; } = -1;

        /// <summary>
        /// Calls 1 to 5 after Reset only advance minutes. Call 6 resets the counter and runs the
        /// full model pass, then the cycle repeats.
        /// </summary>
        public void Calc(DeviceSettings settings, float seconds)
        {
            minutes++;
            if (minutes == 6)
            {
                minutes = 0;
                // Kn is read once and reused across several native calls, while Tvsm is looked up
                // by name for each call.
                var KnOld = Pool.GetValue("Kn");
                var Hrel = Pool.GetValue("Hrel");
                // In is Kn and Ic is fixed at 1, so the load reaches hotpoint_temp only through
                // Kn.
                var Tpoint = hotpoint_temp(Pool.GetValue("Tvsm"), KnOld * 1.0f, 1.0f);
                // The order matters: Hipp and Tpoint must exist before isol_moisture, and Hw
                // before calc_humidity_oil, because each step consumes the previous results.
                var Hipp = oil_moisture(Pool.GetValue("Tvsm"), Hrel);
                var Hw = isol_moisture(Hipp, Tpoint);
                var Ktts_isol = calc_isol(Pool.GetValue("Tvsm"), KnOld, (int)settings.IsolClass);
                // Peve and Podd are fixed at 100, so only Vb and Kn vary between passes.
                var Ktts_vibro = calc_vibration(Pool.GetValue("Vb"), 100.0f, 100.0f, KnOld);
                var Ktts_hum_oil = calc_humidity_oil(Pool.GetValue("Tvsm"), Hipp, Hw, settings.Hmp, settings.Temin);
                var Ktts_hum_isol = calc_humidity_isol();
                // Maps the PD reading onto the percent scale calc_pd takes, using (PD + 70) / 0.7
                // computed in double and cast to float. For example, -70 gives 0, -35 gives 50 and
                // 0 gives 100; readings above 0 exceed 100.
                var Ktts_pd = calc_pd((float)((Pool.GetValue("PD") + 70.0) / 0.7));

                Pool.SetKtts("Kssi", Ktts_isol);
                Pool.SetKtts("Kvt", Ktts_vibro);
                Pool.SetKtts("Khm", Ktts_hum_oil);
                Pool.SetKtts("Khw", Ktts_hum_isol);
                Pool.SetKtts("Kpd", Ktts_pd);
                // Ktts_eso is fixed at 1.0 for this device, so no cooling coefficient is computed
                // or written to Pool. Ktts_hum_isol fills the Ktts_humw slot.
                Pool.SetKtts("Ktts", calc_final(1.0f, Ktts_isol, Ktts_hum_oil, Ktts_hum_isol, Ktts_pd, Ktts_vibro));
                // Called after every calc function so the copied archive reflects this pass.
                get_model_archive(ref archive);

                // Scales the native results. For example, a Risol of 0.85 becomes 85, and a dTpp
                // of 1.5 becomes a RepairTimeMonth of 18. Both keep their initial -1 until the
                // first computing pass.
                Risol = archive.model_result.Risol * 100;
                RepairTimeMonth = archive.model_result.dTpp * 12;
            }
        }

        /// <summary>
        /// Restarts the six-call cycle and reinitialises the native model as DEVICE_T10S, so the
        /// next computing pass is the sixth Calc after this call.
        /// </summary>
        public void Reset()
        {
            minutes = 0;
            model_init(enDeviceType.DEVICE_T10S);
        }
    }
}
