/*
 * Shows the model archive in a window: a grid of named coefficient rows, each with 24 text cells,
 * and a text block of summary results. The constructor fixes the row order, and UpdateData fills
 * the rows in that same order by index. For each row it uses one of three fill helpers, chosen by
 * whether the source array holds 24, 10 or 14 values. Every fill first resets its row to "-". The
 * collection is then refreshed once so the grid rereads the cells, because writes to array
 * elements raise no change notifications of their own.
 */
using System.Windows;
using System.Windows.Controls;
using ModelTester.Services;

namespace ModelTester
{
    /// <summary>
    /// Interaction logic for KttsWindow.xaml
    /// </summary>
    public partial class KttsWindow : Window
    {
        /// <summary>
        /// Shared with the grid through DataContext; the constructor replaces its Param collection
        /// before binding it.
        /// </summary>
        public GridData data = new GridData();
        /// <summary>
        /// Сессия формы управление моделью
        /// </summary>
        public KttsWindow()
        {
            // InitializeComponent creates MyGrid and MyResult, so it has to run before either is
            // touched.
            InitializeComponent();
            // The position of each row here is the index UpdateData passes to the fill helpers, so
            // inserting or reordering rows needs the same change in UpdateData. For example,
            // "Knrs" is row 6 and is filled by the seventh call there.
            data.Param = new ObservableCollectionPropertyNotify<Ktts>()
            {
                new Ktts() {Name = "dTb", Comment = "Температура бака, °С"},
                new Ktts() {Name = "dTs", Comment = "Средняя температура перегрева бака за неделю, °С"},
                new Ktts() {Name = "Ktts_eso", Comment = "Коэффициент снижения эффективности работы системы охлаждения"},
                new Ktts() {Name = "Kzw", Comment = "Коэффициент замыкания в витках"},
                new Ktts() {Name = "Kzs", Comment = "Коэффициент замыкания в сердечнике"},
                new Ktts() {Name = "Ktts_ssi", Comment = "Коэффициент скорости старения изоляции"},
                new Ktts() {Name = "Knrs", Comment = "Коэффициент нагрузки за сутки"},
                new Ktts() {Name = "Ktts_hum", Comment = "Коэффициент влагосодержания в масле бака"},
                new Ktts() {Name = "Hw", Comment = "Влагосодержание в изоляции, %"},
                new Ktts() {Name = "Ktts_humw", Comment = "Коэффициент влагосодержания в изоляции"},
                new Ktts() {Name = "Khumw", Comment = "Степень развития дефекта \"увлажнение твердой изоляции\""},
                new Ktts() {Name = "Ktts_pd", Comment = "Частичные разряды"},
                new Ktts() {Name = "PDIprps", Comment = "Интенсивность ЧР"},
                new Ktts() {Name = "Kint_kor", Comment = "Дефект \"коронный разряд в изоляции\""},
                new Ktts() {Name = "Kint_isol", Comment = "Дефект \"разряд в изоляции\""},
                new Ktts() {Name = "Kint_pp", Comment = "Дефект \"плавающий потенциал\""},
                new Ktts() {Name = "Ktts_vt", Comment = "Коэффициент конструкции трасформатора"},
                new Ktts() {Name = "Kskz", Comment = "СКЗ виброскорости"},
                new Ktts() {Name = "Kckv", Comment = "Коэффициент наличия и ухудшения состояния конструкции трансформатора"},
                new Ktts() {Name = "Kcwv", Comment = "Коэффициент наличия и ухудшения прессовки обмоток трансформатора"},
                new Ktts() {Name = "Ktts_sum", Comment = "Итоговый коэффициент"},
            };
            // Bound after the collection is filled, so the grid receives all 21 rows at once.
            MyGrid.DataContext = data;

        }

        /// <summary>
        /// Заполнение коэффициентов для графика нет данных
        /// </summary>
        /// <param name="index"></param>
        private void FillEmpty(int index)
        {
            // Covers all 24 cells of the row, so cells that a shorter archive does not reach show
            // "-" instead of a value left from an earlier update.
            for (int i = 0; i < Const.MINUTE_ARCHIVE_SIZE; i++)
            {
                data.Param[index].Columns[i] = "-";
            }
        }

        /// <summary>
        /// The hourly history fills all 24 cells directly. When ktts is null every cell gets "-".
        /// </summary>
        private void DataFill24(int index, float[]? ktts)
        {
            FillEmpty(index);
            if(ktts != null)
            {
                for (int i = 0; i < Const.MINUTE_ARCHIVE_SIZE; i++)
                {
                    // "F1" keeps one decimal, e.g. 0.8734f becomes "0.9", with the decimal
                    // separator taken from the current culture.
                    data.Param[index].Columns[i] = ktts[i].ToString("F1");
                }
            }
        }

        /// <summary>
        /// Places a 10-value archive in cells 11..20. The offset is WEEK_ARCHIVE_SIZE + 1 = 11, so
        /// value 0 goes to cell 11 and value 9 to cell 20. Cells 0..10 and 21..23 stay "-", and a
        /// null array leaves the whole row "-".
        /// </summary>
        private void DataFill10(int index, float[]? ktts)
        {
            FillEmpty(index);
            if (ktts != null)
            {
                for (int i = 0; i < Const.WEEK_ARCHIVE_SIZE; i++)
                {
                    data.Param[index].Columns[i + Const.WEEK_ARCHIVE_SIZE + 1] = ktts[i].ToString("F1");
                }
            }
        }

        /// <summary>
        /// Places a 14-value archive in cells 8..21. The offset is DAY_ARCHIVE_SIZE - 6 = 8, so
        /// value 0 lands in cell 8 and value 13 in cell 21. Cells 0..7 and 22..23 stay "-", and
        /// changing either constant in Const moves these cells.
        /// </summary>
        private void DataFill14(int index, float[]? ktts)
        {
            FillEmpty(index);
            if (ktts != null)
            {
                for (int i = 0; i < Const.DAY_ARCHIVE_SIZE; i++)
                {
                    data.Param[index].Columns[i + Const.DAY_ARCHIVE_SIZE - 6] = ktts[i].ToString("F1");
                }
            }
        }


        /// <summary>
        /// Writes rows 0 through 20 in constructor order, pairing each array with the helper for
        /// its length in ModelArchive. DataFill24 on a 10-element array would throw
        /// IndexOutOfRangeException. A null Archive leaves every row "-" and the summary lines with
        /// empty values.
        /// </summary>
        public void UpdateData(ModelArchive? Archive)
        {
            int i = 0;
            DataFill24(i++, Archive?.dTb);
            DataFill10(i++, Archive?.dTs);
            DataFill10(i++, Archive?.Ktts_eso);
            DataFill10(i++, Archive?.Kzw);
            DataFill10(i++, Archive?.Kzs);
            DataFill24(i++, Archive?.Ktts_ssi);
            DataFill14(i++, Archive?.Knrs);
            DataFill24(i++, Archive?.Ktts_hum);
            DataFill24(i++, Archive?.Hw);
            DataFill14(i++, Archive?.Ktts_humw);
            DataFill14(i++, Archive?.Khumw);
            DataFill24(i++, Archive?.Ktts_pd);
            DataFill24(i++, Archive?.PDIprps);
            DataFill24(i++, Archive?.Kint_kor);

            DataFill24(i++, Archive?.Kint_isol);
            DataFill24(i++, Archive?.Kint_pp);
            DataFill24(i++, Archive?.Ktts_vt);
            DataFill24(i++, Archive?.Kskz);
            DataFill24(i++, Archive?.Kckv);
            DataFill24(i++, Archive?.Kcwv);
            DataFill24(i++, Archive?.Ktts_sum);

            // The cell writes above change array elements in place, which no binding notices; the
            // Reset events make the grid reread every row.
            data.Param.Refresh();


           
            // Each null-conditional chain yields null when Archive is null, and string
            // concatenation turns that null into an empty string. Fractions are shown as whole
            // percents: a Risol of 0.856 gives "86%".
            string s = "Ресурс изоляции: " + (Archive?.model_result.Risol * 100)?.ToString("F0") + "%\n";
            // dTpp is multiplied by 12 to show months, e.g. 1.5 becomes "18".
            s += "Время до ремонта: " + (Archive?.model_result.dTpp * 12)?.ToString("F0") + " мес.\n";
            // Unlike the other lines, a missing archive is passed on as Tnar 0 rather than left
            // empty.
            s += "Время наработки: " + Utils.GetTnarString(Archive.HasValue ? Archive.Value.Tnar : 0) + "\n";
            s += "Текущий индекс часов: " + Archive?.hour_index.ToString() + "\n";
            s += "Текущий индекс недель: " + Archive?.week_index.ToString() + "\n\n";
            s += "Перегрузочная способность: " + (Archive?.Ps * 100)?.ToString("F0") + "%\n";

            // A defect line appears only when its flag is set; "?? false" hides all four when
            // Archive is null.
            if (Archive?.Kzw_def.flag ?? false)
                s += "Дефект замыкание в обмотках: " + (Archive?.Kzw_def.value * 100)?.ToString("F0") + "%\n";
            if (Archive?.Kzs_def.flag ?? false)
                s += "Дефект замыкание в сердечинике: " + (Archive?.Kzs_def.value * 100)?.ToString("F0") + "%\n";
            if (Archive?.Keso_def.flag ?? false)
                s += "Дефект снижение эффективности охлаждения: " + (Archive?.Keso_def.value * 100)?.ToString("F0") + "%\n";
            if (Archive?.Khumw_def.flag ?? false)
                s += "Дефект по влагосодержанию в изоляции: " + (Archive?.Khumw_def.value * 100)?.ToString("F0") + "%\n";
            // These four partial-discharge lines are added whatever the defect flags are.
            s += "Диагностика по ЧР, шум: " + (Archive?.model_result.PD_noise * 100)?.ToString("F0") + "%\n";
            s += "Диагностика по ЧР, корона: " + (Archive?.model_result.PD_corona * 100)?.ToString("F0") + "%\n";
            s += "Диагностика по ЧР, дефект в изоляции: " + (Archive?.model_result.PD_isol * 100)?.ToString("F0") + "%\n";
            s += "Диагностика по ЧР, плавающий потенциял: " + (Archive?.model_result.PD_pp * 100)?.ToString("F0") + "%\n";

            MyResult.Text = s;
        }
    }
}
