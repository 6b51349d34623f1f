using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm;

namespace ModelTester.Models
{
    //Класс для обработки выпадающих списков
    public class ListItem
    {
        /// <summary>
        /// Id equals the item's index in ListItems; keep them aligned when adding entries.
        /// </summary>
        public int Id { get; set; }
        public string Name { get; set; } = "";
    }

    public class ViewModelTab : INotifyPropertyChanged
    {
        // массив строк, которые будут хранится в выпадающем списке (ComboBox)
        private ObservableCollection<ListItem> _ListItems = new ObservableCollection<ListItem>()
        {
            new ListItem{ Id = 0, Name = "1 минута"},
            new ListItem{ Id = 1, Name = "1 час"},
            new ListItem{ Id = 2, Name = "1 день"},
            new ListItem { Id = 3, Name = "1 неделя" },
        };
        // конструктор класса, определяющий выбранный элемент в ComboBox
        public ViewModelTab()
        {
            // Assigns the field directly, so no change event is raised here. It relies on the list
            // being non-empty; an empty list would throw.
            _ListItemSelected = _ListItems[0];
        }

        public ObservableCollection<ListItem> ListItems
        {
            get { return _ListItems; }
        }

        private ListItem _ListItemSelected;
        public ListItem ListItemSelected
        {
            get { return _ListItemSelected; }
            set
            {
                // Raises the event even when the same item is set again. A null from the ComboBox
                // is stored as is.
                _ListItemSelected = value;
        // генерируем событие об изменении свойства
                OnPropertyChanged("ListItemSelected");
            }
        }

        // ДЛЯ УПРАВЛЕНИЯ ПАРАМЕТРАМИ КНОПОК
        private bool _ButtonStep_IsEnabled = true;   
        public bool ButtonStep_IsEnabled
        {
            get
            {
                return _ButtonStep_IsEnabled;
            }
            set
            {
                _ButtonStep_IsEnabled = value;
                // Names are passed as literals, so renaming a property means updating its string
                // or bindings stop refreshing.
                OnPropertyChanged("ButtonStep_IsEnabled");
            }
        }

        private bool _ButtonReset_IsEnabled = true;
        public bool ButtonReset_IsEnabled
        {
            get
            {
                return _ButtonReset_IsEnabled;
            }
            set
            {
                _ButtonReset_IsEnabled = value;
                OnPropertyChanged("ButtonReset_IsEnabled");
            }
        }

        private String _ButtonStart_Content = "Старт";
        public String ButtonStart_Content
        {
            get
            {
                return _ButtonStart_Content;
            }
            set
            {
                _ButtonStart_Content = value;
                OnPropertyChanged("ButtonStart_Content");
            }
        }

        // ДЛЯ УПРАВЛЕНИЯ ПОТОКОМ В ЦИКЛЕ MAIN
        public bool Started { get; set; } = false;
        /// <summary>
        /// Run flags are plain auto-properties with no change event, so bound controls never see
        /// their updates.
        /// </summary>
        public bool Step { get; set; } = false;
        public bool Reset { get; set; } = false;

        public bool Changed { get; set; } = false;
    #region UpdateFormView
    public event PropertyChangedEventHandler? PropertyChanged;

        // метод, ответственный за передачу события PropertyChanged обработчикам
        // как было замечено, в классе, реализующем INotifyPropertyChanged 
        // удобно реализовать метод, ответственный за передачу событий
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            // если PropertyChanged не равен null, то вызываем PropertyChanged,
            // т.е. передаем событие об изменении свойства обработчикам
             PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    #endregion
    }
}
