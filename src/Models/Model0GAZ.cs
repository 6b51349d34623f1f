/*
 * Sends seven gas concentrations from the Pool to the native calcGazKtts routine. It stores the
 * returned coefficient as the Kgaz Ktts and turns the numeric codes written back into TOutGazParam
 * into lines of text in Info. The input and output structs are long-lived fields whose inline
 * arrays are created once and refilled each call. Reset calls the native resetGasModel and leaves
 * Info and the struct fields untouched.
 */
using System.Runtime.InteropServices;

namespace ModelTester.Models;


public class Model0GAZ : IModel
{
    public string Name => "GAZ";
    public string Description => "Анализ сочетания концентраций характерных газов";
    public string ToolTip => "СТО 34.01-23-003-2019";
    public string Info { get; set; } = "";
    public string[] SensorIds { get; set; } = new[] { Sensor.H2.Id, Sensor.CO.Id, Sensor.CO2.Id, Sensor.CH4.Id, Sensor.C2H4.Id, Sensor.C2H6.Id, Sensor.C2H2.Id };
    public string[] KttsIds { get; set; } = new[] { Coeff.Ktts_gaz.Id };
    public string ModuleName => "M0";
    public string ModuleDescription => "M0 Главный модуль";
    public bool IsInfo => true;

    public bool IsActive { get; set; }
    public bool IsSamples { get; set; }
    public bool IsResource => false;
    public bool IsRepairTime => false;
    public int? ModelNumber => null;

    public string[] SampleNames { get; set; } = new[] { "Чудо дефект" };
    public int SampleNumber { get; set; } = -1;

    public float Risol { get; set; } = -1;
    public float RepairTimeMonth { get; set; } = -1;

    /// <summary>
    /// Both structs must be built with new so their constructors allocate the gases and attribute
    /// arrays. A default instance would have null arrays, and the indexing in Calc would throw.
    /// </summary>
    public TInGazParam pInGazParam = new TInGazParam();
    public TOutGazParam pOutGazParam = new TOutGazParam();


    [DllImport("Model.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern float calcGazKtts(ref TInGazParam pInGazParam, ref TOutGazParam pOutGazParam);

    [DllImport("Model.dll", CallingConvention = CallingConvention.StdCall)]
    public static extern void resetGasModel();


    public void Calc(DeviceSettings settings, float seconds)
    {
        // Array position is the contract with the native side: index 0 is H2 through index 6 C2H2.
        // A different order would attribute concentrations to the wrong gases.
        pInGazParam.gases[0] = Pool.GetValue("H2");
        pInGazParam.gases[1] = Pool.GetValue("CO");
        pInGazParam.gases[2] = Pool.GetValue("CO2");
        pInGazParam.gases[3] = Pool.GetValue("CH4");
        pInGazParam.gases[4] = Pool.GetValue("C2H4");
        pInGazParam.gases[5] = Pool.GetValue("C2H6");
        pInGazParam.gases[6] = Pool.GetValue("C2H2");

        // The returned value becomes Kgaz; the K_TTC_KPG output field is not read here.
        var Kgaz = calcGazKtts(ref pInGazParam, ref pOutGazParam);

        Pool.SetKtts("Kgaz", Kgaz);

        // Info is cleared first so text from the previous call does not accumulate.
        Info = "";

        // number is a float compared with whole-number constants, so only exact values 1 through 7
        // add a line; 0, values above 7 and fractional values add nothing.
        switch (pOutGazParam.number)
        {
            case 1: Info += "ЧР, разряды в заполненных газом полостях\n"; break;
            case 2: Info += "Рязряды низкой энергии\n"; break;
            case 3: Info += "Разряды высокой энергии, дуга\n"; break;
            case 4: Info += "Термический деффект <300°С\n"; break;
            case 5: Info += "Термический деффект 300-700°С\n"; break;
            case 6: Info += "Термический деффект >700°С\n"; break;
            case 7: Info += "Деструкция целлюлозы\n"; break;
        }
        // Each of the four attribute slots adds at most one line, and only codes 1 through 6 are
        // recognised. With number 5 and attribute {1, 4, 0, 0}, Info ends with three lines.
        for (int i = 0; i < 4; i++)
        {
            switch (pOutGazParam.attribute[i])
            {
                case 1: Info += "ЧР, разряды в заполнгенных газом полостях\n"; break;
                case 2: Info += "Искровые рязряды низкой энергии\n"; break;
                case 3: Info += "Искровые разряды высокой энергии, дуга\n"; break;
                case 4: Info += "Термический деффект <300°С\n"; break;
                case 5: Info += "Термический деффект 300-700°С\n"; break;
                case 6: Info += "Термический деффект >700°С\n"; break;
            }
        }
    }

    public void Reset()
    {
        resetGasModel();
    }

    /// <summary>
    /// The gases array is marshalled inline as exactly seven floats after the six scalar fields, so
    /// its length must stay 7.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 4)]
    public struct TInGazParam
    {
        public float OldTrans = 0; //"Старый” трансформатор (истек период нормальной эксплуатации, до которого проводились стандартные анализы ХРГ)
        public float OldTransCO = 0; //"Старый" трансформатор по критерию "Соотношение концентраций оксида углерода"
        public float typetrans = 3; //1 - пропитанная кабельно-бумажная высоковольтная изоляция; 2 - пропитанная композитная (текстильно-слоистая) высоковольтная изоляция; 3 - трансформаторное масло
        public float typeOil = 0; //Битовый вектор с признаками, если все нули то масло стандартное
        public float typeRPN = 0;
        public float typePower = 0;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)] public float[] gases = new float[7];

        /// <summary>
        /// An explicit parameterless constructor is required for the field initialisers to run when
        /// the struct is created with new.
        /// </summary>
        public TInGazParam() { }
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 4)]
    public struct TOutGazParam
    {
        public float K_TTC_KPG = 0;
        public float number = 0; //Уст обнар
        /// <summary>
        /// Marshalled inline as four floats; the loop in Calc reads all four entries.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public float[] attribute = new float[4]; //Выявленные признаки уст обнарудения

        public TOutGazParam() { }
    }
}
