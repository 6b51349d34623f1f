using System.Collections.ObjectModel;

namespace ModelTester
{
    /// <summary>
    /// One table row per coefficient. Columns has 24 slots, the largest history length
    /// (MINUTE_ARCHIVE_SIZE), so the 10-week and 14-day histories also fit in the same row.
    /// </summary>
    public class Ktts
    {
        public string Name { get; set; } = "";
        public string Comment { get; set; } = "";
        public string[] Columns { get; set; } = new string[Const.MINUTE_ARCHIVE_SIZE];
    }

    /// <summary>
    /// Ключевая часть: свойство INotifyCollectionChanged в CollectionView доспуно только для Get.
    /// Для обновления коллекции мы вносим намерянное изменение в саму коллекцию или заменяем объект
    /// Реализуем свой класс ObservableCollection, котоырй умеет INotifyCollectionChanged сигнализировать,
    /// но при этом UI интерфейс не осведомлен о том, это изменение или строки, поэтому мы вручную проходимся по
    /// каждой строке и обновляем
    /// </summary>
    /// <typeparam name="T">Тип выводимых строк</typeparam>
    public class ObservableCollectionPropertyNotify<T>: ObservableCollection<T>
    {
        /// <summary>
        /// Обноление коллекции и таблицы в UI
        /// </summary>
        public void Refresh()
        {
            // Ktts raises no property change events. A Reset event makes the bound DataGrid
            // re-read every row and pick up the rewritten Columns values.
            for(int i = 0; i < this.Count(); i++)        
                OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
        }
    }

    /// <summary>
    /// Данные таблицы коэффициентов окна KttsWindow
    /// </summary>
    public class GridData
    {
        public ObservableCollectionPropertyNotify<Ktts> Param { get; set; } = new();
    }
}
