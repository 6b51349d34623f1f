/*
 * Declares what each model exposes: descriptive text, linked sensor and Ktts ids, sample, info,
 * resource and repair-time settings, and Calc and Reset; two default members are built from these.
 */
namespace ModelTester.Models;

public interface IModel
{
    string Name { get; }
    string Description { get; }
    string ToolTip { get; }

    int? ModelNumber { get; }
    /// <summary>
    /// Joins the module name and the description with ". " and adds " (№n)" only when ModelNumber
    /// has a value.
    /// </summary>
    public string FullDescription => ModuleName + ". " + Description + (!ModelNumber.HasValue ? "" : " (№" + ModelNumber.ToString() + ")");
    string ModuleName { get; }
    string ModuleDescription { get; }
    string[] SensorIds { get; set; }
    string[] KttsIds { get; set; }

    bool IsActive { get; set; }
    bool IsSamples { get; set; }
    string[] SampleNames { get; set; }
    int SampleNumber { get; set; }

    bool IsInfo { get; }
    string Info { get; set; }

    bool IsResource { get; }
    float Risol { get; set; }
    bool IsRepairTime { get; }
    float RepairTimeMonth { get; set; }

    void Calc(DeviceSettings settings, float seconds);
    void Reset();
    
    public float GetMinKtts()
    {
        // The result starts at 1, so values above 1 never win and an empty KttsIds gives 1. If the
        // Ktts_sum id is met, its value is returned at once and any later ids are ignored.
        float res = 1;
        foreach(var id in KttsIds)
        {
            var param = Pool.GetKtts(id);
            if (id == Coeff.Ktts_sum.Id)
                return param.Value;
            else if (param.Value < res)
                res = param.Value;
        }
        return res;
    }
}
