using System.Runtime.InteropServices;

namespace ModelTester
{
    public enum enDeviceType
    {
        DEVICE_T10,
        DEVICE_T35,
        DEVICE_T10S
    }
    
    /// <summary>
    /// The numeric values are explicit, with -1 meaning no time mode, and LabelFormat switches on
    /// them.
    /// </summary>
    public enum enTimeAccel //время в графиках store
    {
        TIME_NONE = -1,  //недоступное арифметическое выражение
        TIME_MIN = 0,    //выбор значений в минутах
        TIME_HOUR = 1,   //в часах
        TIME_DAY = 2,    //в днях
        TIME_WEEK = 3    //в неделях
    };

    //структура параметров модели
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct ModelResult
    {
        public float PD_noise;
        public float PD_corona;
        public float PD_isol;
        public float PD_pp;
        public float Risol;
        public float dTpp;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct Defect
    {
        /// <summary>
        /// The flag is marshalled as a single byte and not as the default four-byte BOOL, matching
        /// the byte fields that follow.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)] public bool flag;
        public byte state;
        public byte count;
        public byte reserved;
        public float prevTemp;
        public float value;
    }
}
