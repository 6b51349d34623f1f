/*
 * Drives the same native model library for the TDM-35 device, adding a cooling coefficient and an
 * oil moisture tooltip. Each Calc call advances a minutes counter. Every sixth call reads sensor
 * values from Pool, runs the native calc functions and writes the coefficients back. Every tenth
 * such pass also recomputes the cooling coefficient Keso, which is reused unchanged on the passes
 * in between. Reset clears both counters and initialises the library for DEVICE_T35. After each
 * pass the native archive is copied into ModelArchive, from which Risol and RepairTimeMonth are
 * derived.
 */
using System.Runtime.InteropServices;

namespace ModelTester.Models
{
    public class ModelT35 : IModel
    {
        #region enum
        /// <summary>
        /// Sent to model_init as its integer value, so DEVICE_T35 is 1 by declaration order.
        /// Reordering the members changes the device the library sets up.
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
        /// Packed with no padding: six floats in 24 bytes, read as the first member of
        /// ModelArchive.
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
            /// One-byte bool keeps Defect at 12 bytes. The default four-byte marshaling would push
            /// prevTemp and value three bytes further along.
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
        /// Sequential packed layout mirroring the native archive field for field. For example,
        /// sum_x starts at byte 36, after the 24-byte result and the three floats Ps, K1 and K2.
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

            /// <summary>
            /// With Pack = 1 there is no padding after the three ushort indices, so Tnar starts
            /// right after their six bytes.
            /// </summary>
            public ushort minute_index;
            public ushort hour_index;
            public ushort week_index;

            public uint Tnar;

            public Defect Kzw_def;
            public Defect Kzs_def;
            public Defect Keso_def;
            public Defect Khumw_def;

            /// <summary>
            /// ByValArray embeds each array inline, and SizeConst sets the element count marshaled.
            /// The Const sizes in the constructor have to stay equal to these.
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
            /// Inline 3600-byte block. The constructor builds it as one flat array of PRPD_PERIODS
            /// * PRPD_PHASE_SIZE bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3600)]
            public byte[] PRPD;

            public ushort CRC;

            public ModelArchive()
            {
                // Clears all value fields and nested structs before the arrays are allocated,
                // which also assigns every field as a struct constructor requires.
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
        /// Entry points into Model.dll. They share one model state inside the library: model_init
        /// starts it and get_model_archive reads it back in bulk.
        /// </summary>
        [DllImport("Model.dll")]
        public static extern void model_init(enDeviceType type);
        [DllImport("Model.dll")]
        public static extern float calc_vibration(float Vrms, float Peve, float Podd, float Kn);
        [DllImport("Model.dll")]
        public static extern float calc_humidity_oil(float oil_temp, float oil_humidity, float oil_moisture, float Hmp, float Temin);
        [DllImport("Model.dll")]
        public static extern float calc_humidity_isol();
        [DllImport("Model.dll")]
        public static extern float calc_isol(float oil_temp, float Kn, int isol_class);
        /// <summary>
        /// Called only on every tenth computing pass of Calc; its result is cached in Keso in
        /// between.
        /// </summary>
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

        [DllImport("Model.dll")]
        public static extern float hotpoint_temp(float oil_temp, float In, float Ic);
        [DllImport("Model.dll")]
        public static extern float oil_moisture(float oil_temp, float oil_humidity);
        [DllImport("Model.dll")]
        public static extern float isol_moisture(float oil_moisture, float hotpoint_temp);

        /// <summary>
        /// Holds default values with null arrays until the first get_model_archive call. Risol and
        /// RepairTimeMonth read only its model_result.
        /// </summary>
        public ModelArchive archive;
        public string Name => "T35";
        public string Description => "TDM-35";
        public string ToolTip => "";
        public string ModuleName => "TDM35";
        public string ModuleDescription => "TDM-35 Монитор масляных трансформаторов 10÷35кВ";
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
            Sensor.Hrel.Id,
            Sensor.Vb.Id,
            Sensor.Pd.Id,
        };

        public string[] KttsIds { get; set; } = new[]
        {
            Coeff.Ktts_eso.Id,
            Coeff.Ktts_ssi.Id,
            Coeff.Ktts_hum.Id,
            Coeff.Ktts_humw.Id,
            Coeff.Ktts_vt.Id,
            Coeff.Ktts_pd.Id,
            Coeff.Ktts_sum.Id
        };

        /// <summary>
        /// minutes counts Calc calls within the six-call cycle.
        /// </summary>
        int minutes;
        /// <summary>
        /// hours counts computing passes within the ten-pass cooling cycle, so cooling is
        /// recomputed once per 60 Calc calls.
        /// </summary>
        int hours;

        /// <summary>
        /// Last cooling coefficient, starting at 1.0 until the first calc_cooling. Reset does not
        /// change it, so the last computed value carries over.
        /// </summary>
        float Keso = 1.0f;

        public string[] SampleNames { get; set; } = Array.Empty<string>();

        public int SampleNumber { get; set; } = -1;



        public float Risol { get; set; } = -1;

        public float RepairTimeMonth { get; set; } = -1;

        /// <summary>
        /// Trace from Reset: calls 1 to 5 only increment minutes. Call 6 runs the first pass with
        /// hours = 1 and Keso still 1.0. Call 60 is the tenth pass, where hours returns to 0 and
        /// Keso is recomputed before use.
        /// </summary>
        public void Calc(DeviceSettings settings, float seconds)
        {
            minutes++;
            if (minutes == 6)
            {
                minutes = 0;
                var KnOld = Pool.GetValue("Kn");
                var Hrel = Pool.GetValue("Hrel");
                // Hh repeats the oil_moisture call later made for Hipp, with the same inputs, and
                // is only formatted for the Hrel tooltip. F1 rounds to one decimal under the
                // current culture, so 12.34 shows as "12.3 ppm".
                var Hh = oil_moisture(Pool.GetValue("Tvsm"), Hrel);
                Pool.SetSensorToolTip("Hrel", Hh.ToString("F1")+" ppm");
                hours++;
                // Keso is refreshed before calc_final, so on the tenth pass the new cooling value
                // already enters that pass's total.
                if (hours == 10)
                {
                    hours = 0;
                    Keso = calc_cooling(Pool.GetValue("Tvsm"), Pool.GetValue("Tenv"), KnOld);
                }
                // Same chain as in ModelT10S: the hotpoint_temp and oil_moisture results feed
                // isol_moisture, and its Hw goes into calc_humidity_oil.
                var Tpoint = hotpoint_temp(Pool.GetValue("Tvsm"), KnOld * 1.0f, 1.0f);
                var Hipp = oil_moisture(Pool.GetValue("Tvsm"), Hrel);
                var Hw = isol_moisture(Hipp, Tpoint);
                var Ktts_isol = calc_isol(Pool.GetValue("Tvsm"), KnOld, (int)settings.IsolClass);
                // Peve and Podd are fixed at 100, so only Vb and Kn change the vibration result.
                var Ktts_vibro = calc_vibration(Pool.GetValue("Vb"), 100.0f, 100.0f, KnOld);
                var Ktts_hum_oil = calc_humidity_oil(Pool.GetValue("Tvsm"), Hipp, Hw, settings.Hmp, settings.Temin);
                var Ktts_hum_isol = calc_humidity_isol();
                // PD is rescaled to a percent for calc_pd using (PD + 70) / 0.7. For example, -70
                // maps to 0 and 0 maps to 100.
                var Ktts_pd = calc_pd((float)((Pool.GetValue("PD")+70.0)/0.7));

                // Keso is written to Pool on every pass, including the nine where it was not
                // recomputed, so Pool shows the cached value.
                Pool.SetKtts("Keso", Keso);
                Pool.SetKtts("Kssi", Ktts_isol);
                Pool.SetKtts("Kvt", Ktts_vibro);
                Pool.SetKtts("Khm", Ktts_hum_oil);
                Pool.SetKtts("Khw", Ktts_hum_isol);
                Pool.SetKtts("Kpd", Ktts_pd);
                // The first argument is the cached Keso, where ModelT10S passes a fixed 1.0.
                Pool.SetKtts("Ktts", calc_final(Keso, Ktts_isol, Ktts_hum_oil, Ktts_hum_isol, Ktts_pd, Ktts_vibro));
                get_model_archive(ref archive);

                // Risol is scaled by 100 and dTpp by 12. For example, 0.9 gives 90 and 2.0 gives
                // 24; both remain -1 before the first pass.
                Risol = archive.model_result.Risol * 100;
                RepairTimeMonth = archive.model_result.dTpp * 12;
            }
        }

        /// <summary>
        /// Clears both counters so the six-call and ten-pass cycles restart together, then
        /// reinitialises the native model as DEVICE_T35.
        /// </summary>
        public void Reset()
        {
            hours = 0;
            minutes = 0;
            model_init(enDeviceType.DEVICE_T35);
        }
    }

}
