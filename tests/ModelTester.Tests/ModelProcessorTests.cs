/*
 * Checks ModelProcessor's module and model tables, how Reset and switching on affect a model's
 * trend, which coefficient GetMinKtts picks, how a sample table feeds the pool, and how the tap
 * changer keeps counts per position.
 */
using ModelTester.Models;
using Xunit;

// Pool, the models and the native state are static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ModelTester.Tests;

public class ModelProcessorTests
{
    [Fact]
    public void ModuleAndModelListsAreTheOnesTheMainWindowShows()
    {
        var modules = ModelProcessor.GetModuleNameDesc();
        // The order is fixed, and Item2 is the label shown for each module.
        Assert.Equal(new[] { "M0", "M1", "M3", "M5", "M7", "TDM10", "TDM35", "TDM10S" }, modules.Select(m => m.Item1));
        Assert.Equal("M0 Главный модуль", modules[0].Item2);

        var m0 = ModelProcessor.GetModelNameDescToolTip("M0");
        Assert.Equal(new[] { "NNTOS", "NNTVS", "KNAGR", "NCAP", "NDOP", "OVER", "HW", "BOIL", "BUBL", "DEWP", "MOIS", "TIME", "GAZ" },
            m0.Select(m => m.Item1));
        Assert.Equal(("NNTOS", "M0. Температура наиболее нагретой точки по Тос (№1)", "МЭК 60076-7-2018"), m0[0]);
        // A model without a number has none in its description.
        Assert.Equal("M0. Анализ сочетания концентраций характерных газов", m0[^1].Item2);
        // Module names match case-sensitively.
        Assert.Empty(ModelProcessor.GetModelNameDescToolTip("m0"));
    }

    /// <summary>
    /// Steps one minute and returns the third line of Info, where BSH reports its trend.
    /// </summary>
    private static string Trend(IModel model)
    {
        ModelsTests.Step(model, 1);
        return model.Info.Split('\n')[2];
    }

    [Fact]
    public void SwitchingAModelOnResetsItAndResetTouchesOnlyActiveModels()
    {
        IModel bsh = ModelsTests.Start("BSH");
        Pool.SetSensor("Unb", 5);
        // Unb 5 is read here and 8 inside Trend, so the trend is 8 minus 5, which is 3.
        ModelsTests.Step(bsh, 1);
        Pool.SetSensor("Unb", 8);
        Assert.Equal("Влияние тренда: 3", Trend(bsh));

        ModelProcessor.Reset();
        Assert.Equal("Влияние тренда: 0", Trend(bsh));

        Pool.SetSensor("Unb", 11);
        // Switched off, the model is skipped by Reset and keeps its reading of 8. With Unb at 11
        // its trend is then 11 minus 8, which is 3.
        ModelProcessor.SwitchOnModel("BSH", false);
        Assert.False(bsh.IsActive);
        ModelProcessor.Reset();
        Assert.Equal("Влияние тренда: 3", Trend(bsh));

        ModelProcessor.SwitchOnModel("BSH", true);
        Assert.True(bsh.IsActive);
        Assert.Equal("Влияние тренда: 0", Trend(bsh));
    }

    [Fact]
    public void GetMinKttsTakesTheSummaryWhenListedOtherwiseTheLeast()
    {
        // The pool is reset first, so only the four coefficients set below differ from their reset
        // values.
        IModel bsh = ModelProcessor.models.Find(x => x.Name == "BSH")!;
        IModel vib = ModelProcessor.models.Find(x => x.Name == "VIB")!;
        IModel nntos = ModelProcessor.models.Find(x => x.Name == "NNTOS")!;
        Pool.Reset();
        Pool.SetKtts("Kunb", 0.7f);
        Pool.SetKtts("Ktts", 0.9f);
        Pool.SetKtts("Kckv", 0.8f);
        Pool.SetKtts("Kcww", 0.65f);
        // BSH gives Ktts's 0.9 even though Kunb's 0.7 is lower. VIB gives the smallest value,
        // Kcww's 0.65, and NNTOS is unaffected by all four.
        Assert.Equal(0.9f, bsh.GetMinKtts());
        Assert.Equal(0.65f, vib.GetMinKtts());
        Assert.Equal(1, nntos.GetMinKtts());
    }

    [Fact]
    public void TheNntosSampleFeedsAmbientAndLoadFromItsTableAndRewindsWhenCancelled()
    {
        var nntos = (Model01NNTOS)ModelsTests.Start("NNTOS");
        // MainWindow offers a model's samples only when it says it has them.
        Assert.True(nntos.IsSamples);
        // After two steps the pool holds the table's second entries, with the current divided by
        // 100, so 80 would become 0.8.
        nntos.SampleNumber = 0;
        ModelsTests.Step(nntos, 2);
        Assert.Equal(nntos.Tenv[1], Pool.GetValue("Tenv"));
        Assert.Equal(nntos.Ic[1] / 100, Pool.GetValue("Kn"));

        ModelsTests.Step(nntos, 60);
        Assert.Equal(nntos.Tenv[^1], Pool.GetValue("Tenv"));

        // Setting -1 cancels the sample, so a hand-set value survives a step. Choosing 0 again
        // restarts from the table's first entry.
        nntos.SampleNumber = -1;
        Pool.SetSensor("Tenv", 10);
        ModelsTests.Step(nntos, 1);
        Assert.Equal(10, Pool.GetValue("Tenv"));
        nntos.SampleNumber = 0;
        ModelsTests.Step(nntos, 1);
        Assert.Equal(nntos.Tenv[0], Pool.GetValue("Tenv"));
        // The model object is static, so the sample is cancelled before later tests use it.
        nntos.SampleNumber = -1;
    }

    [Fact]
    public void TheTapChangerKeepsACounterForEachPosition()
    {
        ModelsTests.Start("RPN");
        Pool.SetSensor("Pos", 3);
        Pool.SetSensor("Cnt", 1200);
        // Leaving position 3 stores its 1200. Position 4 has no count yet, so Cnt reads 0, and
        // each later move restores the count stored for the new position.
        Pool.SetSensor("Pos", 4);
        Assert.Equal(0, Pool.GetValue("Cnt"));
        Pool.SetSensor("Cnt", 700);
        Pool.SetSensor("Pos", 3);
        Assert.Equal(1200, Pool.GetValue("Cnt"));
        Pool.SetSensor("Pos", 4);
        Assert.Equal(700, Pool.GetValue("Cnt"));

        // Switching the model on again zeroes the counters.
        ModelsTests.Start("RPN");
        Pool.SetSensor("Pos", 3);
        Assert.Equal(0, Pool.GetValue("Cnt"));
    }
}
