/*
 * Start resets the pool, switches one model on, zeroes a shared clock and returns the model. Step
 * then calls Calc once a minute, passing that clock in seconds. Run joins the two, setting inputs
 * only after Start so that Pool.Reset cannot wipe them, and reads back one pool result. Most tests
 * compare runs that differ in a single input instead of checking exact values.
 */
using ModelTester.Models;
using Xunit;

namespace ModelTester.Tests;

/// <summary>
/// One test a model, driven as MainWindow drives it: switched on, inputs set in the pool, then Calc
/// once a simulated minute with the device settings and the seconds rising by 60.
/// </summary>
public class ModelsTests
{
    /// <summary>
    /// Passed to Calc and advanced by Step; only Start sets it back to 0.
    /// </summary>
    private static float s_seconds;

    internal static IModel Start(string name)
    {
        Pool.Reset();
        ModelProcessor.SwitchOnModel(name, true);
        s_seconds = 0;
        // The instance lives in a static list, so any state it keeps outlasts the test.
        return ModelProcessor.models.Find(x => x.Name == name)!;
    }

    internal static void Step(IModel model, int minutes, DeviceSettings? settings = null)
    {
        for (int i = 0; i < minutes; i++)
        {
            // Calc sees 0, 60, 120 seconds and so on. Null settings mean a fresh default for each
            // minute.
            model.Calc(settings ?? new DeviceSettings(), s_seconds);
            s_seconds += 60;
        }
    }

    /// <summary>Runs a model from its start with the inputs and returns one of its pool results.</summary>
    private static float Run(string name, string result, int minutes, DeviceSettings settings, params (string Id, float Value)[] inputs)
    {
        IModel model = Start(name);
        foreach (var (id, value) in inputs)
            Pool.SetSensor(id, value);
        Step(model, minutes, settings);
        return Pool.GetValue(result);
    }

    private static float Run(string name, string result, int minutes, params (string Id, float Value)[] inputs) =>
        Run(name, result, minutes, new DeviceSettings(), inputs);

    [Fact]
    public void NNTOS_AHigherLoadHeatsTheHotSpotAboveTheTopOil()
    {
        // Only Kn differs between the runs, and the heavier load must heat the hot spot by more
        // than 30 degrees extra.
        float low = Run("NNTOS", "TnntR", 30, ("Tenv", 20), ("Kn", 0.5f));
        float high = Run("NNTOS", "TnntR", 30, ("Tenv", 20), ("Kn", 1.5f));
        Assert.True(high > low + 30);
        // These checks read the heavier run, which was the last to write the pool.
        Assert.True(Pool.GetValue("TnntR") > Pool.GetValue("TvsmR"));
        Assert.True(Pool.GetValue("TvsmR") > 20);
    }

    [Fact]
    public void NNTVS_TheHotSpotRisesOverTheMeasuredTopOilWithTheLoad()
    {
        // Top oil is held at 60, so even a light load puts the hot spot above it.
        float low = Run("NNTVS", "TnntR", 30, ("Tvsm", 60), ("Kn", 0.5f));
        float high = Run("NNTVS", "TnntR", 30, ("Tvsm", 60), ("Kn", 1.2f));
        Assert.True(low > 60);
        Assert.True(high > low);
    }

    [Fact]
    public void KNAGR_PublishesTheLoadInPercentAndKnAsAFractionCappedAtItsMax()
    {
        // In 100 and Ic 150 give KnR 150, which is Ic as a percent of In, and Kn 1.5. At Ic 300,
        // KnR reads 300 while Kn stops at its Max.
        Assert.Equal(150, Run("KNAGR", "KnR", 1, ("In", 100), ("Ic", 150)), 3);
        Assert.Equal(1.5f, Pool.GetValue("Kn"), 3);

        Assert.Equal(300, Run("KNAGR", "KnR", 1, ("In", 100), ("Ic", 300)), 3);
        Assert.Equal(Sensor.Kn.Max, Pool.GetValue("Kn"));
    }

    [Fact]
    public void NCAP_AHotterHotSpotLeavesLessLoadCapacity()
    {
        float low = Run("NCAP", "NagR", 5, ("Tvsm", 60), ("Kn", 0.5f));
        float high = Run("NCAP", "NagR", 5, ("Tvsm", 60), ("Kn", 1.6f));
        // A 0.5 load leaves the capacity at exactly 100.
        Assert.Equal(100, low);
        Assert.True(high < low);
    }

    [Fact]
    public void NDOP_ThePermissibleLoadFallsWithAmbientAndRisesInOverloadMode()
    {
        float cold = Run("NDOP", "KdopR", 1, ("Tenv", 0));
        float warm = Run("NDOP", "KdopR", 1, ("Tenv", 40));
        // Ambient 0 allows more than full load and ambient 40 allows less. Overload mode raises
        // the 40-degree result.
        float overload = Run("NDOP", "KdopR", 1, new DeviceSettings { LoadMode = LoadMode.Overload }, ("Tenv", 40));
        Assert.True(cold > 1 && warm < 1);
        Assert.True(overload > warm);
    }

    [Fact]
    public void OVER_AHeavierOverloadIsAllowedForLess()
    {
        float light = Run("OVER", "OverTmR", 1, ("Tenv", 20), ("Kn", 1.2f));
        float heavy = Run("OVER", "OverTmR", 1, ("Tenv", 20), ("Kn", 1.5f));
        Assert.True(heavy > 0 && heavy < light);
    }

    [Fact]
    public void HW_WetterOilWetsTheInsulation()
    {
        float dry = Run("HW", "HwR", 5, ("Tvsm", 60), ("Habs", 10));
        float wet = Run("HW", "HwR", 5, ("Tvsm", 60), ("Habs", 30));
        Assert.True(dry > 0 && wet > dry);
        Assert.Equal(100, ModelProcessor.models.Find(x => x.Name == "HW")!.Risol);
    }

    [Fact]
    public void BOIL_TheReserveIsTheBoilingPointLessTheHotSpot()
    {
        var settings = new DeviceSettings { OilBoilingPoint = 150 };
        float reserve = Run("BOIL", "OilBoilResR", 5, settings, ("Tvsm", 70), ("Kn", 1));
        // The reserve is the setting minus the hot spot written to the pool, so 150 minus 110
        // would give 40.
        Assert.Equal(150 - Pool.GetValue("TnntR"), reserve, 3);
        Assert.True(Run("BOIL", "OilBoilResR", 5, settings, ("Tvsm", 70), ("Kn", 1.5f)) < reserve);
    }

    [Fact]
    public void BUBL_WetterInsulationAndMoreGasFormBubblesSooner()
    {
        // Each run adds one change, more moisture and then also gas, and each change must lower
        // Tbubl.
        float dry = Run("BUBL", "Tbubl", 5, ("Tvsm", 60), ("Habs", 10));
        float wet = Run("BUBL", "Tbubl", 5, ("Tvsm", 60), ("Habs", 30));
        float gassy = Run("BUBL", "Tbubl", 5, ("Tvsm", 60), ("Habs", 30), ("GasInOil", 10));
        Assert.True(wet < dry);
        Assert.True(gassy < wet);
    }

    [Fact]
    public void DEWP_WetterOilCondensesAtAHigherTemperature()
    {
        Assert.True(Run("DEWP", "DewpointR", 1, ("Habs", 30)) > Run("DEWP", "DewpointR", 1, ("Habs", 10)));
    }

    [Fact]
    public void MOIS_TheRelativeHumidityGivesTheOilMoistureAtTheHotSpot()
    {
        float low = Run("MOIS", "HabsR", 5, ("Tvsm", 40), ("Hrel", 10));
        float high = Run("MOIS", "HabsR", 5, ("Tvsm", 40), ("Hrel", 30));
        // At the same oil temperature, tripling Hrel triples HabsR to one decimal, for example
        // from 0.5 to 1.5.
        Assert.Equal(3 * low, high, 1);
        Assert.True(Run("MOIS", "HabsR", 5, ("Tvsm", 60), ("Hrel", 10)) > low);
    }

    [Fact]
    public void TIME_AHigherCurrentReachesALowerCriticalTemperatureSooner()
    {
        float slow = Run("TIME", "TimeCrR", 1, ("Ic", 150), ("Tvsm", 60));
        // Read now because the second run overwrites TcrR.
        float slowCritical = Pool.GetValue("TcrR");
        float fast = Run("TIME", "TimeCrR", 1, ("Ic", 200), ("Tvsm", 60));
        Assert.True(fast > 0 && fast < slow);
        Assert.True(Pool.GetValue("TcrR") < slowCritical);
    }

    [Fact]
    public void GAZ_GasesOverTheirLimitsLowerKgazAndNameTheDefect()
    {
        // With the gases at their reset values, one step leaves Kgaz at 1 and Info empty.
        IModel model = Start("GAZ");
        Step(model, 1);
        Assert.Equal(1, Pool.GetKtts("Kgaz").Value);
        Assert.Equal("", model.Info);

        Pool.SetSensor("H2", 0.005f);
        Pool.SetSensor("CH4", 0.02f);
        Pool.SetSensor("C2H4", 0.02f);
        Pool.SetSensor("C2H6", 0.002f);
        Step(model, 1);
        Assert.True(Pool.GetKtts("Kgaz").Value < 1);
        Assert.StartsWith("Термический деффект >700°С", model.Info);
    }

    [Fact]
    public void ESO_OilHotterThanTheLoadExplainsLowersKesoAndCallsForRepair()
    {
        // Ambient 20 with top oil 42 keeps Keso at 1 and leaves repair time. Top oil 60 drops Keso
        // under 0.9 and the repair time to 0.
        IModel model = Start("ESO");
        Pool.SetSensor("Tenv", 20);
        Pool.SetSensor("Tvsm", 42);
        Step(model, 5);
        Assert.Equal(1, Pool.GetKtts("Keso").Value);
        Assert.True(model.RepairTimeMonth > 0);

        Pool.SetSensor("Tvsm", 60);
        Step(model, 1);
        Assert.True(Pool.GetKtts("Keso").Value < 0.9f);
        Assert.Equal(0, model.RepairTimeMonth);
    }

    [Fact]
    public void BSH_UnbalanceAndLossTangentsLowerTheirCoefficients()
    {
        IModel model = Start("BSH");
        Pool.SetSensor("Unb", 5);
        Step(model, 1);
        Assert.Equal(1, Pool.GetKtts("Kunb").Value);
        Assert.Equal(1, Pool.GetKtts("Ktts").Value);

        // Unb rises from 5 to 15, so the trend reads 10.
        Pool.SetSensor("Unb", 15);
        Pool.SetSensor("TgA", 2);
        Step(model, 1);
        Assert.True(Pool.GetKtts("Kunb").Value < 1);
        Assert.True(Pool.GetKtts("Ktts").Value < 1);
        Assert.Contains("Влияние тренда: 10", model.Info);
        Assert.True(model.RepairTimeMonth < 1);
    }

    [Fact]
    public void RPN_WornContactsLowerKcntUntilNoCommutationsAreLeft()
    {
        IModel model = Start("RPN");
        // Pos is set before Cnt, since a later change of Pos would swap the count out, as the
        // counter test shows.
        Pool.SetSensor("Pos", 3);
        Pool.SetSensor("Cnt", 25000);
        Step(model, 1);
        Assert.Equal(0.8f, Pool.GetKtts("Kcnt").Value, 3);
        Assert.Equal(0.8f, Pool.GetKtts("Ktts").Value, 3);
        Assert.True(model.RepairTimeMonth > 0);

        // 25000 gave Kcnt 0.8, and Ktts took the same value. 50000 gives 0.6, while dTp 2 lowers
        // Kcon and ends the repair time.
        Pool.SetSensor("Cnt", 50000);
        Pool.SetSensor("dTp", 2);
        Step(model, 1);
        Assert.Equal(0.6f, Pool.GetKtts("Kcnt").Value, 3);
        Assert.True(Pool.GetKtts("Kcon").Value < 1);
        Assert.Equal(0, model.RepairTimeMonth);
    }

    [Fact]
    public void VIB_OddHarmonicsAndAChangingLevelLowerTheCoefficients()
    {
        IModel model = Start("VIB");
        Pool.SetSensor("Vb", 5);
        Step(model, 1);
        Assert.Equal(1, Pool.GetKtts("Kvt").Value);

        // Knch 90 and Kch 10, with Vb rising from 5 to 15, lower both coefficients.
        Pool.SetSensor("Knch", 90);
        Pool.SetSensor("Kch", 10);
        Pool.SetSensor("Vb", 15);
        Step(model, 1);
        Assert.True(Pool.GetKtts("Kckv").Value < 1);
        Assert.True(Pool.GetKtts("Kcww").Value < 1);
        Assert.Equal(Math.Min(Pool.GetKtts("Kckv").Value, Pool.GetKtts("Kcww").Value), Pool.GetKtts("Kvt").Value);
    }

    [Fact]
    public void T10_EverySixthMinuteHotWetDischargingOilLowersKttsAndUsesUpResource()
    {
        IModel model = Start("T10");
        Pool.SetSensor("Tvsm", 120);
        Pool.SetSensor("Hrel", 30);
        Pool.SetSensor("PD", -10);
        // The steps at 0 to 240 seconds judge nothing: Ktts stays 1 and Risol reads -1.
        Step(model, 5);
        Assert.Equal(1, Pool.GetKtts("Ktts").Value);
        Assert.Equal(-1, model.Risol);

        // The sixth step, at 300 seconds, makes the judgement: three coefficients fall, Ktts
        // becomes 0.6 and Risol drops just under 100.
        Step(model, 1);
        Assert.True(Pool.GetKtts("Kssi").Value < 1);
        Assert.True(Pool.GetKtts("Khm").Value < 1);
        Assert.True(Pool.GetKtts("Kpd").Value < 1);
        Assert.Equal(0.6f, Pool.GetKtts("Ktts").Value);
        Assert.True(model.Risol < 100 && model.Risol > 99);
        Assert.True(model.RepairTimeMonth > 0);
        // The archive gives the residual resource in years.
        Assert.Equal(12 * ((ModelT10)model).archive.model_result.dTpp, model.RepairTimeMonth);
        // The model also rewrites the Hrel tooltip.
        Assert.EndsWith(" ppm", Pool.GetSensor("Hrel").ToolTip);
    }

    [Fact]
    public void T35_CoolingIsJudgedEveryTenthCycle()
    {
        IModel model = Start("T35");
        Pool.SetSensor("Tenv", 20);
        Pool.SetSensor("Tvsm", 80);
        // 54 steps, up to 3180 seconds, leave Keso and Ktts at 1.
        Step(model, 54);
        Assert.Equal(1, Pool.GetKtts("Keso").Value);
        Assert.Equal(1, Pool.GetKtts("Ktts").Value);

        // Six more steps, up to 3540 seconds, bring the first judgement. Ktts then follows Keso,
        // and Risol is 100 to two places.
        Step(model, 6);
        Assert.True(Pool.GetKtts("Keso").Value < 1);
        Assert.Equal(Pool.GetKtts("Keso").Value, Pool.GetKtts("Ktts").Value);
        Assert.Equal(100, model.Risol, 2);
    }

    [Fact]
    public void T10S_TheLoadAgesTheInsulation()
    {
        // Starts the model afresh at top oil 80, steps six minutes and returns Kssi; only the load
        // differs between the two calls.
        float Kssi(float kn)
        {
            IModel model = Start("T10S");
            Pool.SetSensor("Tvsm", 80);
            Pool.SetSensor("Kn", kn);
            Step(model, 6);
            return Pool.GetKtts("Kssi").Value;
        }
        Assert.Equal(1, Kssi(0.5f));
        Assert.True(Kssi(1.5f) < 1);
    }
}
