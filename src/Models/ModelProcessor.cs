/*
 * Keeps one shared instance of each model and lets callers list modules, list the models of one
 * module, switch models on or off by name, and reset the active ones. Each query scans the shared
 * list in its declared order. Switching a model on also resets it, so it starts from a reset
 * state.
 */
namespace ModelTester.Models
{
    /// <summary>
    /// Класс для обработки моделей
    /// </summary>
    public static class ModelProcessor
    {
        /// <summary>
        /// The order of this list sets the order of the entries returned by the methods below.
        /// </summary>
        public static List<IModel> models = new()
        {
            new Model01NNTOS(),
            new Model01NNTVS(),
            new Model02KNAGR(),
            new Model03NCAP(),
            new Model04NDOP(),
            new Model05OVER(),
            new Model07HW(),
            new Model08BOIL(),
            new Model09BUBL(),
            new Model010DEWP(),
            new Model011MOIS(),
            new Model012TIME(),
            new Model0GAZ(),
            new Model1ESO(),
            new Model3BSH(),
            new Model5RPN(),
            new Model7VIB(),
            new ModelT10(),
            new ModelT35(),
            new ModelT10S()
        };

        public static List<(string, string)> GetModuleNameDesc()
        {
            List<(string, string)> list = new();
            foreach (var model in models)
            {
                // Tuple equality removes repeats, so several models of one module give one entry;
                // the same module name with a different description would give two.
                if (!list.Contains((model.ModuleName, model.ModuleDescription)))
                    list.Add((model.ModuleName, model.ModuleDescription));
            }
            return list;
        }

        public static List<(string, string, string)> GetModelNameDescToolTip(string ModuleName)
        {
            List<(string, string, string)> list = new();
            foreach (var model in models)
            {
                // The string comparison is case-sensitive, and an unknown module name returns an
                // empty list.
                if (model.ModuleName.Equals(ModuleName))
                    list.Add((model.Name, model.FullDescription, model.ToolTip));
            }
            return list;
        }

        /// <summary>
        /// Метод, который подключает устройства моделей
        /// </summary>
        /// <param name="ModelName"> Имя модели </param>
        /// <param name="on"> Флаг </param>
        public static void SwitchOnModel(string ModelName, bool on)
        {
            foreach (var model in models)
            {
                // Every model with a matching Name is switched, not only the first; switching off
                // does not reset it.
                if (model.Name.Equals(ModelName))
                {
                    model.IsActive = on;
                    if (on) model.Reset();
                }
            }
        }

        /// <summary>
        /// Метод, который сбрасывает состояние моделей 
        /// </summary>
        public static void Reset()
        {
            // Inactive models are skipped, so they keep their state until they are switched on.
            foreach (var model in models)
                if (model.IsActive) model.Reset();
        }

    }
}
