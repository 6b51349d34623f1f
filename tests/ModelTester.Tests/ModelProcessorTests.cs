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
}
