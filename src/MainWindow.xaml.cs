/*
 * Builds the main simulation window: for each model reported by ModelProcessor it creates a pair
 * of tabs, one with sensor sliders and a chart and one with coefficient bars, a chart and status
 * LEDs, and then drives the models from a 100 ms System.Timers.Timer. Each tick is marshalled onto
 * the dispatcher, where it lines up the two panels of the selected pair, acts on the Changed,
 * Reset and Step flags of the shared ViewTab, and keeps the cursor of both charts in step. While
 * ViewTab.Started is set, Step_Models runs once every eleventh tick. Reset_Models and Step_Models
 * walk the tabs through ForEachTabModels and ForEachTabKtts, and they scroll the chart series
 * through Shift_Model. Model tabs and Ktts tabs are added in the same order, so index i in one tab
 * control is the partner of index i in the other; SetTabsVisible depends on this. Ticking a model
 * in the list goes through ControlTDM_ModelsChanged, which keeps some model names mutually
 * exclusive.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Linq;
using System.Timers;
using System.Threading;
using LiveChartsCore;
using LiveChartsCore.Defaults;
using LiveChartsCore.Drawing;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Drawing;
using ModelTester.Models;
using static ModelTester.Models.Pool;

namespace ModelTester
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Serves as the DataContext of the SETTINGS panel, and the same instance is passed to
        /// every model.Calc call in Step_Models.
        /// </summary>
        DeviceSettings Device_Settings = new DeviceSettings();
        /// <summary>
        /// Image sources for the three LEDs. uri_o is the "off" image; Reset_Models and Step_Models
        /// assign it to each LED that should be dark.
        /// </summary>
        Uri uri_r = new("led-r.svg", UriKind.Relative);
        Uri uri_y = new("led-y.svg", UriKind.Relative);
        Uri uri_g = new("led-g.svg", UriKind.Relative);
        Uri uri_o = new("led-off.svg", UriKind.Relative);
        /// <summary>
        /// Simulated time in minutes. Step_Models advances it by stepTime after all model tabs have
        /// been calculated, a full reset sets it back to zero, and the Ktts tab shows it divided by
        /// coeff.
        /// </summary>
        float GlobalTimeMin = 0;
        /// <summary>
        /// Created at the end of the constructor. ControlTDM_ModelsChanged stops and restarts it
        /// around its work, and the Closing handler stops it.
        /// </summary>
        System.Timers.Timer MainTimer;
        /// <summary>
        /// Counts timer ticks while ViewTab.Started is set; Timer_Elapsed resets it after each
        /// automatic step.
        /// </summary>
        int timer = 0;
        /// <summary>
        /// Separate tooltip instances: MyTooltipK is drawn on the Ktts chart and MyTooltipS on the
        /// sensor chart of the selected pair.
        /// </summary>
        CustomTooltip MyTooltipK = new CustomTooltip();
        CustomTooltip MyTooltipS = new CustomTooltip();
        /// <summary>
        /// The model tab that was selected last. Reset_Gear hides the cursor and tooltip on this
        /// tab's chart after the selection moves away from it.
        /// </summary>
        TabItem? oldTabItem = null;
        /// <summary>
        /// The shared DataContext of every UserControlKtts. Its buttons set flags on it, and
        /// Timer_Elapsed reads and clears those flags.
        /// </summary>
        ViewModelTab ViewTab = new ViewModelTab();

        public MainWindow()
        {
            InitializeComponent();

            try
            {
                // Window position and size are restored only when this flag is true, while the
                // Closing handler below always writes them back.
                if (Properties.Settings.Default.IsSynchronized)
                {
                    Left = Properties.Settings.Default.X;
                    Top = Properties.Settings.Default.Y;
                    Width = Properties.Settings.Default.W;
                    Height = Properties.Settings.Default.H;
                }
                Closing += (s, e) =>
                {
                    Properties.Settings.Default.X = Left;
                    Properties.Settings.Default.Y = Top;
                    Properties.Settings.Default.W = Width;
                    Properties.Settings.Default.H = Height;
                    Properties.Settings.Default.Save();

                    // Stopping the timer on close prevents any further Elapsed callbacks from
                    // calling Dispatcher.Invoke on a window that is closing.
                    MainTimer?.Stop();
                };
                SETTINGS.DataContext = Device_Settings;

                // Model list check changes and model tab selection are both handled in this class;
                // the Ktts tab selection follows from the model tab selection.
                ControlTDM.ModelsChanged += ControlTDM_ModelsChanged;
                ControlTDM.TabControlModel.SelectionChanged += ModelTabControl_SelectionChanged;

                // Only the first model across all modules starts selected and active. Every later
                // model starts unticked and inactive, with its tabs collapsed. Each module item,
                // by contrast, is added already selected.
                bool is_first = true;
                foreach ((string mod_n, string mod_d) in ModelProcessor.GetModuleNameDesc())
                {
                    ControlTDM.ListBoxModules.Items.Add(new ListBoxItem{ Name = mod_n, IsSelected = true, Content = mod_d });
                    List<(string tmod_n, string tmod_d, string tooltip)> toolTips = ModelProcessor.GetModelNameDescToolTip(mod_n);
                    foreach ((string tmod_n, string tmod_d, string tooltip) in toolTips)
                    {
                        // An empty tooltip string becomes null, so such items show no tooltip at
                        // all.
                        ControlTDM.ListBoxModels.Items.Add(new ListBoxItem { Name = tmod_n, IsSelected = is_first, Content = tmod_d, ToolTip = tooltip == "" ? null : tooltip });
                        // When no model carries this name, the list item is still added but no
                        // tabs are built for it.
                        IModel? model = ModelProcessor.models.Find(x => x.Name == tmod_n);
                        if (model != null)
                        {
                            model.IsActive = is_first;
                            AddModelKttsTab(ControlTDM, model);
                        }
                        is_first = false;
                    }
                }
                // Runs after all tabs exist and each model's IsActive flag has been set from
                // is_first.
                ModelProcessor.Reset();

                // Elapsed fires on a thread-pool thread every 100 ms, which is why Timer_Elapsed
                // wraps its UI work in Dispatcher.Invoke.
                MainTimer = new System.Timers.Timer();
                MainTimer.Interval = 100;
                MainTimer.Elapsed += Timer_Elapsed;
                MainTimer.Start();
            }
            catch (Exception ex)
            {
                // Any exception during construction shows the full exception text and closes the
                // window.
                MessageBox.Show("MainWindow " + ex.ToString(), "Ошибка!", MessageBoxButton.OK, MessageBoxImage.Error);
                Close();
            }
        }

        /// <summary>
        /// Adds the UI for one sensor Param. Input params (IsResult false) get a vertical slider
        /// column in StackPanelSensors. Every param gets a row with a checkbox, a text box and two
        /// labels, placed in SensorName for inputs or SensorNameResult for results. The column's
        /// visibility is bound to sensor.Visible, and for result params the column is added but
        /// left empty.
        /// </summary>
        private void Add_Sensor(UserControlTDM control, UserControlModel user, Param sensor)
        {
            DockPanel panel = new DockPanel { LastChildFill = true, };
            // BooleanToVisibilityConverter maps false to Collapsed, so unticking the row's
            // checkbox removes the column from the layout.
            panel.SetBinding(VisibilityProperty, new Binding { Source = sensor, Path = new PropertyPath("Visible"), Converter = new BooleanToVisibilityConverter() });
            if (sensor.IsResult == false)
            {
                Label LabelName = new Label { Content = sensor.Name, HorizontalAlignment = HorizontalAlignment.Center, Margin = new Thickness { Left = 0, Right = 0, Top = -6, Bottom = -6 } };
                DockPanel.SetDock(LabelName, Dock.Top);
                Label LabelUnit = new Label { Content = sensor.Unit, HorizontalAlignment = HorizontalAlignment.Center, Margin = new Thickness { Left = 0, Right = 0, Top = -6, Bottom = -6 } };
                DockPanel.SetDock(LabelUnit, Dock.Top);
                // The docking order puts name, unit, max at the top and min at the bottom.
                Label LabelMax = new Label { Content = sensor.Max, HorizontalAlignment = HorizontalAlignment.Center, Margin = new Thickness { Left = 0, Right = 0, Top = 2, Bottom = -6 } };
                DockPanel.SetDock(LabelMax, Dock.Top);
                Label LabelMin = new Label { Content = sensor.Min, HorizontalAlignment = HorizontalAlignment.Center, Margin = new Thickness { Left = 0, Right = 0, Top = -6, Bottom = -6 } };
                DockPanel.SetDock(LabelMin, Dock.Bottom);

                // TickFrequency is sensor.Step when it is positive, otherwise a tenth of the
                // range; for example Min 0, Max 50 and Step 0 give ticks every 5. The slider snaps
                // to ticks only for integer sensors.
                Slider slider = new()
                {
                    Orientation = Orientation.Vertical,
					HorizontalAlignment = HorizontalAlignment.Center,
					TickPlacement = TickPlacement.BottomRight,
                    Minimum = sensor.Min,
                    Maximum = sensor.Max,
                    Value = sensor.Default,
                    TickFrequency = (sensor.Step > 0 ? sensor.Step : (sensor.Max - sensor.Min) / 10),
                    IsSnapToTickEnabled = sensor.IsInt,
                };
                // Slider.Value binds two-way by default, so moving the slider writes sensor.Value,
                // and the text box in the row follows through its own binding.
                slider.SetBinding(RangeBase.ValueProperty, new Binding { Source = sensor, Path = new PropertyPath("Value") });

                panel.Children.Add(LabelName);
                panel.Children.Add(LabelUnit);
                panel.Children.Add(LabelMax);
                panel.Children.Add(LabelMin);
                panel.Children.Add(slider);
            }
            user.StackPanelSensors.Children.Add(panel);

            StackPanel AllCheckBoxes = new() { Orientation = Orientation.Horizontal, Margin = new Thickness { Left = 0, Right = 0, Top = -4, Bottom = -4 } };
            CheckBox checkBox = new() { VerticalAlignment = VerticalAlignment.Center };
            // IsChecked binds two-way by default, so this checkbox both shows and sets
            // sensor.Visible, which also drives the column visibility, the text box enablement and
            // which series Shift_Model shows.
            checkBox.SetBinding(CheckBox.IsCheckedProperty, new Binding { Source = sensor, Path = new PropertyPath("Visible") });

            TextBox textBox = new TextBox { Width = 45, Height = 20, Margin = new Thickness(6, 0, 6, 0), TextAlignment = TextAlignment.Center, Background = Brushes.AliceBlue };
            textBox.SetBinding(IsEnabledProperty, new Binding { Source = sensor, Path = new PropertyPath("Visible") });
            // The text is formatted with the sensor's own format string, and typed text is written
            // back to sensor.Value.
            textBox.SetBinding(TextBox.TextProperty, new Binding { Source = sensor, Path = new PropertyPath("Value"), StringFormat = sensor.Format });
            // ExceptionValidationRule turns exceptions from converting or setting the typed value
            // into a validation error on the text box.
            BindingOperations.GetBinding(textBox, TextBox.TextProperty).ValidationRules.Add(new ExceptionValidationRule());
            // Key handling for the text box is delegated to the owning UserControlTDM.
            textBox.KeyDown += control.TextBox_KeyDown;

            Label label1 = new Label { Content = sensor.Name, Width = 50 };
            Label label2 = new Label { Content = sensor.FullDesc };
            label2.SetBinding(ToolTipProperty, new Binding { Source = sensor, Path = new PropertyPath("ToolTip") });
            AllCheckBoxes.Children.Add(checkBox);
            AllCheckBoxes.Children.Add(textBox);
            AllCheckBoxes.Children.Add(label1);
            AllCheckBoxes.Children.Add(label2);
            if (sensor.IsResult == false)
                user.SensorName.Children.Add(AllCheckBoxes);
            else
                user.SensorNameResult.Children.Add(AllCheckBoxes);
        }

		/// <summary>
		/// Adds the display for one coefficient Param to a Ktts tab. It is a read-only column in
		/// which a UserControlSlider scale and a slider styled with SliderStyle1 share one Grid
		/// cell, plus a row in StackPanelKttsNames with a visibility checkbox, a read-only value
		/// box and labels.
		/// </summary>
		private void Add_Ktts(UserControlKtts ktts, Param sensor)
        {
            DockPanel panel = new DockPanel { LastChildFill = true, Width = 45 };
            panel.SetBinding(VisibilityProperty, new Binding { Source = sensor, Path = new PropertyPath("Visible"), Converter = new BooleanToVisibilityConverter() });
            Label LabelName = new Label { Content = sensor.Name, HorizontalAlignment = HorizontalAlignment.Center, Margin = new Thickness { Left = 0, Right = 0, Top = -6, Bottom = 6 } };
            DockPanel.SetDock(LabelName, Dock.Top);
            panel.Children.Add(LabelName);

            Grid grid = new();
            UserControlSlider scale = new() { Width = 12, Margin = new Thickness { Left = 0, Right = 0, Top = 0, Bottom = 46 } };
            grid.Children.Add(scale);
            // IsHitTestVisible false lets the slider show sensor.Value without the user being able
            // to drag it.
            Slider slider = new()
            {
                Orientation = Orientation.Vertical,
                IsHitTestVisible = false,
                HorizontalAlignment = HorizontalAlignment.Center,
                Minimum = sensor.Min,
                Maximum = sensor.Max,
                Value = sensor.Default,
                Margin = new Thickness { Left = 0, Right = 0, Top = -6, Bottom = 40 },
                Style = (Style)FindResource("SliderStyle1"),
            };
            grid.Children.Add(slider);

            slider.SetBinding(RangeBase.ValueProperty, new Binding { Source = sensor, Path = new PropertyPath("Value") });
            panel.Children.Add(grid);
            ktts.StackPanelKtts.Children.Add(panel);

            StackPanel AllCheckBoxes = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness { Left = 0, Right = 0, Top = -4, Bottom = -4 } };
            CheckBox checkBox = new CheckBox { VerticalAlignment = VerticalAlignment.Center };
            checkBox.SetBinding(CheckBox.IsCheckedProperty, new Binding { Source = sensor, Path = new PropertyPath("Visible") });
            TextBox textBox = new TextBox { IsReadOnly = true, SelectionOpacity = 0, Width = 40, Height = 20, Margin = new Thickness(6, 0, 6, 0), TextAlignment = TextAlignment.Center, Background = Brushes.AliceBlue };
            // Values are always shown with one decimal place, whatever the param's own format is.
            textBox.SetBinding(TextBox.TextProperty, new Binding { Source = sensor, Path = new PropertyPath("Value"), StringFormat = "F1" });
            Label label1 = new Label { Content = sensor.Name, Width = 50 };
            Label label2 = new Label { Content = sensor.Desc };
            AllCheckBoxes.Children.Add(checkBox);
            AllCheckBoxes.Children.Add(textBox);
            AllCheckBoxes.Children.Add(label1);
            AllCheckBoxes.Children.Add(label2);
            ktts.StackPanelKttsNames.Children.Add(AllCheckBoxes);
        }

        /// <summary>
        /// Adds one sensor column and row per id in SensorIds, in order, resolving each id through
        /// Pool.GetSensor.
        /// </summary>
        private void Add_Model(UserControlTDM control, UserControlModel user, IModel model)
        {
            foreach (string sensor_id in model.SensorIds)
            {
                Add_Sensor(control, user, GetSensor(sensor_id));
            }
            if (model.IsInfo)
            {
                // The info box is 20 px tall per sensor id, so five ids give 100 px. It is a
                // direct child of SensorNameResult while the sensor rows are StackPanels, and that
                // lets SetInfo find it as the first direct TextBox child.
                TextBox LabelInfo = new TextBox { Name = "Info", FontSize = 14, IsReadOnly = true, Height = model.SensorIds.Length * 20 };
                user.SensorNameResult.Children.Add(LabelInfo);
            }
        }

        /// <summary>
        /// Handed to each UserControlKtts as a delegate, so that control can lock or unlock both
        /// the module list and the model list.
        /// </summary>
        private void SetNewModelEnable(bool enable)
        {
            ControlTDM.ListBoxModules.IsEnabled = ControlTDM.ListBoxModels.IsEnabled = enable;
        }
        /// <summary>
        /// Creates the two tabs for one model, both named model.Name: a visible-header tab in
        /// TabControlModel and a tab in TabControlKtts. Because both are appended here in the same
        /// call, their indexes match.
        /// </summary>
        private void AddModelKttsTab(UserControlTDM control, IModel model)
        {
            TabItem tabModel = new TabItem { Name = model.Name };
            TextBlock description = new TextBlock { Text = model.Description, FontSize = 12 };
            if (model.IsSamples)
            {
                ContextMenu menu = new();
                for (int i = 0; i < model.SampleNames.Length; i++)
                {
                    // A for-loop variable is shared by all closures, so each menu item captures
                    // its own copy; otherwise every item would set the final value of i.
                    int sampleIndex = i;
                    MenuItem item = new() { Header = model.SampleNames[i] };
                    item.Click += (s, e) => { model.SampleNumber = sampleIndex; };
                    menu.Items.Add(item);
                }
                menu.Items.Add(new Separator());
                MenuItem undo_item = new() { Header = "Отмена" };
                // The last menu entry, after the separator, sets SampleNumber to -1.
                undo_item.Click += (s, e) => { model.SampleNumber = -1; };
                menu.Items.Add(undo_item);

                StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
                Button btn = new Button { Content = " … ", Margin = new(6, 1, 0, 0), Padding = new(0, -4, 0, 0) };
                // The context menu is opened programmatically and placed at the button, so a left
                // click shows it.
                btn.Click += (s, e) => { menu.PlacementTarget = btn; menu.IsOpen = true; };
                panel.Children.Add(description);
                panel.Children.Add(btn);
                tabModel.Header = panel;
            }
            else
            {
                tabModel.Header = description;
            }
            // Inactive models get collapsed tabs; SetTabsVisible shows them later when the model
            // is ticked.
            tabModel.Visibility = model.IsActive ? Visibility.Visible : Visibility.Collapsed;
            // Tag carries the model so that GetCurrentControl, Reset_Models and Step_Models can
            // get back to it from the tab content.
            UserControlModel user = new UserControlModel { Name = "ControlModel", Tag = model };
            // The chart's ViewModel is built from the same SensorIds, and Shift_Model later reads
            // its series by name from Pool.
            user.ChartSensors.DataContext = new ViewModel(model.SensorIds);
            tabModel.Content = user;
            Add_Model(control, user, model);

            control.TabControlModel.Items.Add(tabModel);

            // An empty ControlTemplate draws nothing for this tab's header, so the Ktts tab is
            // selected only in code, following the model tab.
            TabItem tab = new TabItem { Name = model.Name, Visibility = model.IsActive ? Visibility.Visible : Visibility.Collapsed, Template = new ControlTemplate() };
            UserControlKtts ktts = new UserControlKtts { Name = "ControlKtts" };
            ktts.SetNewModelEnable = SetNewModelEnable;
            ktts.Tag = model;
            ktts.ChartKtts.DataContext = new ViewModel(model.KttsIds);
            // Every Ktts control shares the single ViewTab, so a Start, Step or Reset pressed on
            // any tab acts on all models.
            ktts.DataContext = ViewTab;
            tab.Content = ktts;
            foreach (string ktts_id in model.KttsIds)
            {
                Add_Ktts(ktts, GetKtts(ktts_id));
            }
            control.TabControlKtts.Items.Add(tab);
        }

        private void ModelTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
			// When the removed item is not a TabItem, oldTabItem becomes null and Reset_Gear skips
			// the previous chart.
			if (e.RemovedItems.Count > 0)
			{
				oldTabItem = e.RemovedItems[0] as TabItem;
			}

			if (e.AddedItems.Count > 0)
            {
                TabItem? tab = e.AddedItems[0] as TabItem;
                if (tab != null)
                {
					// Clears the cursor on the tab being left and on the Ktts tab that is still
					// selected, before the selection moves on.
					Reset_Gear();
					// Selects the Ktts tab with the same Name as the new model tab, keeping the
					// pair in step.
					foreach (object subitem in ControlTDM.TabControlKtts.Items)
                    {
                        TabItem? subtab = subitem as TabItem;
                        if (subtab != null)
                            subtab.IsSelected = subtab.Name == tab.Name;
                    }
                }
            }
        }


        private void ControlTDM_ModelsChanged(object sender, System.EventArgs e)
        {
			// Work is deferred to the dispatcher at Render priority, and the timer is stopped
			// until the end, so no tick runs while models and tabs are being switched.
			Dispatcher.BeginInvoke(new Action(() =>
			{
				MainTimer?.Stop();
                Thread.Sleep(1);
				RoutedEventArgs? args = e as RoutedEventArgs;
				if (args != null)
				{
					CheckBox? checkBox = args.Source as CheckBox;
					if (checkBox != null)
                    {
						ListBoxItem? lbi = checkBox.TemplatedParent as ListBoxItem;
						if (lbi != null)
                        {
							UserControlTDM? c = sender as UserControlTDM;
							if (c != null)
                            {
								// The model counts as switched on only when its checkbox is ticked
								// and the box is actually visible.
								bool on = checkBox.IsChecked.GetValueOrDefault() && checkBox.IsVisible == true;
								// The handler is detached while partner models are unticked in
								// code, so those programmatic changes do not re-enter it.
								ControlTDM.ModelsChanged -= ControlTDM_ModelsChanged;
								// NNTOS and NNTVS exclude each other, and T10, T10S and T35 form a
								// group in which ticking one unticks, switches off and hides the
								// other two.
								if (lbi.Name == "NNTOS")
                                {
									ControlTDM.Model_Uncheck("NNTVS");
									ModelProcessor.SwitchOnModel("NNTVS", false);
									SetTabsVisible(c, "NNTVS", false);
								}
								if (lbi.Name == "NNTVS")
								{
									ControlTDM.Model_Uncheck("NNTOS");
									ModelProcessor.SwitchOnModel("NNTOS", false);
									SetTabsVisible(c, "NNTOS", false);
								}
								if (lbi.Name == "T10")
								{
									ControlTDM.Model_Uncheck("T10S");
									ModelProcessor.SwitchOnModel("T10S", false);
									SetTabsVisible(c, "T10S", false);
									ControlTDM.Model_Uncheck("T35");
									ModelProcessor.SwitchOnModel("T35", false);
									SetTabsVisible(c, "T35", false);
								}
								if (lbi.Name == "T10S")
								{
									ControlTDM.Model_Uncheck("T10");
									ModelProcessor.SwitchOnModel("T10", false);
									SetTabsVisible(c, "T10", false);
									ControlTDM.Model_Uncheck("T35");
									ModelProcessor.SwitchOnModel("T35", false);
									SetTabsVisible(c, "T35", false);
								}
								if (lbi.Name == "T35")
								{
									ControlTDM.Model_Uncheck("T10");
									ModelProcessor.SwitchOnModel("T10", false);
									SetTabsVisible(c, "T10", false);
									ControlTDM.Model_Uncheck("T10S");
									ModelProcessor.SwitchOnModel("T10S", false);
									SetTabsVisible(c, "T10S", false);
								}
								ControlTDM.ModelsChanged += ControlTDM_ModelsChanged;

								// When the last ticked model has just been unticked, it is ticked
								// again with the handler detached. SwitchOnModel is then not
								// called, so the model stays on and at least one model remains
								// selected.
								if (ControlTDM.Models_Selected() == 0 && on == false)
								{
									ControlTDM.ModelsChanged -= ControlTDM_ModelsChanged;
									ControlTDM.Model_Check(lbi.Name);
									ControlTDM.ModelsChanged += ControlTDM_ModelsChanged;
								}
                                else
                                {
                                    // In the normal case the processor state and the pair of tabs
                                    // follow the checkbox.
                                    ModelProcessor.SwitchOnModel(lbi.Name, on);
                                    SetTabsVisible(c, lbi.Name, on);
                                }
                            }
                        }
					}
				}
                // The timer is restarted on every path, including events that did not come from a
                // list checkbox.
                MainTimer?.Start();
            }), System.Windows.Threading.DispatcherPriority.Render);
        }

        /// <summary>
        /// Calls howtodo on the UserControlModel content of each model tab, in tab order, skipping
        /// items of any other type. It stops and returns false as soon as a callback returns false,
        /// and otherwise returns true, including when there are no tabs.
        /// </summary>
        private bool ForEachTabModels(Func<UserControlModel, bool> howtodo)
        {
            foreach (object subitem in ControlTDM.TabControlModel.Items)
            {
                TabItem? tab = subitem as TabItem;
                if (tab != null)
                {
                    UserControlModel? control = tab.Content as UserControlModel;
                    if (control != null)
                    {
                        if (!howtodo(control)) return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same walk as ForEachTabModels, but over the UserControlKtts contents of TabControlKtts.
        /// </summary>
        private bool ForEachTabKtts(Func<UserControlKtts, bool> howtodo)
        {
            foreach (object subitem in ControlTDM.TabControlKtts.Items)
            {
                TabItem? tab = subitem as TabItem;
                if (tab != null)
                {
                    UserControlKtts? control = tab.Content as UserControlKtts;
                    if (control != null)
                    {
                        if (!howtodo(control)) return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true only when the selected model tab holds a UserControlModel whose Tag is an
        /// IModel and the selected Ktts tab holds a UserControlKtts. On false, user and model may
        /// already be set while ktts is null.
        /// </summary>
        private bool GetCurrentControl(out UserControlKtts? ktts, out UserControlModel? user, out IModel? model)
        {
            ktts = null;
            user = null;
            model = null;
            TabItem? tab = ControlTDM.TabControlModel.SelectedItem as TabItem;
            if (tab != null)
            {
                UserControlModel? subUser = tab.Content as UserControlModel;
                if (subUser != null)
                {
                    user = subUser;
                    IModel? subModel = subUser.Tag as IModel;
                    if (subModel != null)
                    {
                        model = subModel;
                        tab = ControlTDM.TabControlKtts.SelectedItem as TabItem;
                        if (tab != null)
                        {
                            UserControlKtts? subKttsTab = tab.Content as UserControlKtts;
                            if (subKttsTab != null)
                            {
                                ktts = subKttsTab;
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the first model tab named Name and uses the same index in TabControlKtts as its
        /// partner. Both tabs and their contents are then shown or collapsed. Showing selects the
        /// pair; hiding moves the selection to the first model tab that is still visible and to the
        /// Ktts tab at the same index.
        /// </summary>
        private void SetTabsVisible(UserControlTDM control, string Name, bool on)
        {
            for (int i = 0; i < control.TabControlModel.Items.Count; i++)
            {
                TabItem? tabControlModel = control.TabControlModel.Items[i] as TabItem;
                if (tabControlModel != null)
                {
                    if (tabControlModel.Name == Name)
                    {
                        TabItem? tabControlKtts = control.TabControlKtts.Items[i] as TabItem;
                        if (tabControlKtts == null)
                            break;
                        // The tab item and its content are both set, so a collapsed pair takes no
                        // space even while it is selected.
                        var visibilityTab = on ? Visibility.Visible : Visibility.Collapsed;
                        tabControlModel.Visibility = visibilityTab;
                        tabControlKtts.Visibility = visibilityTab;

                        UserControlModel? tabModel = tabControlModel.Content as UserControlModel; 
                        if (tabModel != null)
                            tabModel.Visibility = visibilityTab;
                        UserControlKtts? tabKtts = tabControlKtts.Content as UserControlKtts;
                        if (tabKtts != null)
                            tabKtts.Visibility = visibilityTab;
                        if (on)
                        {
                            tabControlModel.IsSelected = true;
                            tabControlKtts.IsSelected = true;
                        }
                        else
                        {
                            // The pair was collapsed just above, so this search cannot select it
                            // again. When no tab is visible, nothing is selected.
                            foreach (object subitem in control.TabControlModel.Items)
                            {
                                TabItem? subtab = subitem as TabItem;
                                if (subtab != null)
                                {
                                    if (subtab.Visibility == Visibility.Visible)
                                    {
                                        // Selecting the model tab also raises SelectionChanged,
                                        // which selects the Ktts tab by name; the explicit
                                        // selection by index below does the same by position.
                                        subtab.IsSelected = true;
                                        TabItem? tab = control.TabControlKtts.Items[control.TabControlModel.SelectedIndex] as TabItem;
                                        if (tab == null)
                                            break;
                                        tab.IsSelected = true;
                                        return;
                                    }
                                }
                            }
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes text into the first direct TextBox child, which is the info box added by
        /// Add_Model. Models without IsInfo have no such child, so nothing happens.
        /// </summary>
        private void SetInfo(UserControlModel user, string text)
        {
            foreach (UIElement item in user.SensorNameResult.Children)
            {
                TextBox? tbInfo = item as TextBox;
                if (tbInfo != null)
                {
                    tbInfo.Text = text;
                    break;
                }
            }

        }

        /// <summary>
        /// Removes the cursor from the charts. It clears the previously selected model chart and
        /// the selected Ktts chart by setting X to 0 and Points to default, hides their tooltips
        /// and redraws them. Timer_Elapsed draws the cursor only when X is above 0. Exceptions are
        /// ignored, and the Gear marker is collapsed in every case.
        /// </summary>
        private void Reset_Gear()
        {
			try
			{
				// Datatip, если был
				TabItem? oldTab = oldTabItem;
				if (oldTab != null)
                {
					UserControlModel? control = oldTab.Content as UserControlModel;
					if (control != null)
					{
						Chart<SkiaSharpDrawingContext>? cartesianChart = control.ChartSensors.CoreChart as Chart<SkiaSharpDrawingContext>;
						if (cartesianChart != null)
						{
							ViewModel? viewModel = control.ChartSensors.DataContext as ViewModel;
							if (viewModel != null)
							{
								viewModel.X = 0;
								viewModel.Points = default;
							}
							MyTooltipS.Hide(cartesianChart);
							cartesianChart.Canvas.Invalidate();
						}
					}
				}
				TabItem? tab = ControlTDM.TabControlKtts.SelectedItem as TabItem;
				if (tab != null)
                {
					UserControlKtts? control = tab.Content as UserControlKtts;
					if (control != null)
					{
						Chart<SkiaSharpDrawingContext>? cartesianChart = control.ChartKtts.CoreChart as Chart<SkiaSharpDrawingContext>;
						if (cartesianChart != null)
						{
							ViewModel? viewModel = control.ChartKtts.DataContext as ViewModel;
							if (viewModel != null)
							{
								viewModel.X = 0;
								viewModel.Points = default;
							}
							MyTooltipK.Hide(cartesianChart);
							cartesianChart.Canvas.Invalidate();
						}
					}
				}
			}
			catch (Exception) { }

            ControlTDM.Gear.Visibility = Visibility.Collapsed;
		}

        /// <summary>
        /// With model_reset false, only the cursor is cleared. With true, Pool and ModelProcessor
        /// are reset, simulated time is set back to zero, and every active model tab is redrawn as
        /// flat lines at the current values. Every active Ktts tab gets default readouts and dark
        /// LEDs.
        /// </summary>
        private void Reset_Models(bool model_reset)
        {
            try
            {
				Reset_Gear();

                if (model_reset)
                {
                    Pool.Reset();
                    ModelProcessor.Reset();
                    GlobalTimeMin = 0;
                    ForEachTabModels(user =>
                    {
                        try
                        {
                            IModel? model = user.Tag as IModel;
                            if (model != null && model.IsActive)
                            {
                                Chart<SkiaSharpDrawingContext> cartesianChart = (Chart<SkiaSharpDrawingContext>)user.ChartSensors.CoreChart;
                                ViewModel? viewModel = user.ChartSensors.DataContext as ViewModel;

                                // reset true fills every series with a flat line at the current
                                // value, starting the chart over.
                                Shift_Model(viewModel, model, model_reset);

                                SetInfo(user, "");
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Reset_Model1 " + ex.Message, "Ошибка!", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        return true;
                    });
                    ForEachTabKtts(ktts =>
                    {
                        try
                        {
                            IModel? model = ktts.Tag as IModel;
                            if (model != null && model.IsActive)
                            {
                                // Resource starts at "100" for models that track it, and "-"
                                // otherwise; repair time starts at ">12" or "-".
                                ktts.TextBoxRes.Text = model.IsResource ? "100" : "-";
                                ktts.TextBoxTRep.Text = model.IsRepairTime ? ">12" : "-";
                                ktts.TextBoxTNar.Text = "0";
                                ktts.ComboBoxAccelerator.SelectedIndex = 0;
                                ktts.LedRed.Source = uri_o;
                                ktts.LedYellow.Source = uri_o;
                                ktts.LedGreen.Source = uri_o;
                                ktts.ResetButtons();
                                // -1 matches none of the states 0 to 2 used in Step_Models, so the
                                // first step after a reset always sets the LED images.
                                ktts.LedState = -1;

                                ViewModel? viewModel = ktts.ChartKtts.DataContext as ViewModel;

                                Shift_Model(viewModel, model, model_reset);
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Reset_Model2 " + ex.Message, "Ошибка!", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        return true;
                    });
                }
            }
            catch (ArgumentException ex)
            {
                MessageBox.Show("Reset_Model " + ex.Message, "Ошибка!", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Advances every active model by one step of simulated time. Sensor charts are scrolled
        /// before the calculation, so each new chart point holds the value from before this step,
        /// while Ktts charts are scrolled after all models have been calculated. Each per-tab
        /// exception is reported separately and the other tabs carry on.
        /// </summary>
        private void Step_Models()
        {
            try
            {
                // stepTime stays 0 when no model tab is active, and then GlobalTimeMin does not
                // move. coeff divides minutes into the displayed unit, so 60 gives hours.
                int stepTime = 0;
                string timeUnit = "час.";
                float coeff = 60;    // Переход из минут в часы
				ForEachTabModels(user =>
                {
                    try
                    {
                        IModel? model = user.Tag as IModel;
                        if (model != null && model.IsActive)
                        {
                            Chart<SkiaSharpDrawingContext> cartesianChart = (Chart<SkiaSharpDrawingContext>)user.ChartSensors.CoreChart;
                            ViewModel? viewModel = user.ChartSensors.DataContext as ViewModel;

                            Shift_Model(viewModel, model, false);

                            // stepTime and coeff are shared across all model tabs; the last active
                            // model's accelerator wins.
                            switch (viewModel.TimeAccelerator)
                            {
                                case Models.enTimeAccel.TIME_MIN:
                                    stepTime = 1; break;
                                case Models.enTimeAccel.TIME_HOUR:
                                    stepTime = 60; timeUnit = "час."; break;
                                case Models.enTimeAccel.TIME_DAY:
                                    stepTime = 1440; timeUnit = "дн."; coeff = 60 * 24; break;
                                case Models.enTimeAccel.TIME_WEEK:
                                    stepTime = 10080; timeUnit = "нед."; coeff = 60 * 168; break;
                            }
                            // Calc is called once per simulated minute, with the time in seconds.
                            // With TIME_HOUR and GlobalTimeMin 120, it receives 7200, 7260, …
                            // 10740, which is 60 calls. Every model starts from the same
                            // GlobalTimeMin, because the global value advances only after the
                            // walk.
                            float curTime = GlobalTimeMin;
                            for (int i = 0; i < stepTime; i++)
                            {
                                model.Calc(Device_Settings, curTime * 60);
                                curTime += 1;
                            }

                            SetInfo(user, model.Info);
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Step_Models1 " + ex.Message, "Ошибка!", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    return true;
                });
                // Time advances once per step for all models together, by the stepTime of the last
                // active model.
                GlobalTimeMin += stepTime;
                ForEachTabKtts(ktts =>
                {
                    try
                    {
                        IModel? model = ktts.Tag as IModel;
                        if (model != null && model.IsActive)
                        {
                            Chart<SkiaSharpDrawingContext> cartesianChart = (Chart<SkiaSharpDrawingContext>)ktts.ChartKtts.CoreChart;
                            ViewModel? viewModel = ktts.ChartKtts.DataContext as ViewModel;
                            Shift_Model(viewModel, model, false);
                            if (model.IsResource)
                            {
                                ktts.TextBoxRes.Text = model.Risol > -1 ? model.Risol.ToString("F0") : "-";
                            }
                            if (model.IsRepairTime)
                            {
                                ktts.TextBoxTRep.Text = model.RepairTimeMonth > -1 ? model.RepairTimeMonth.ToString("F0") : "-";
                            }
                            // Run time in the chosen unit, for example GlobalTimeMin 2880 with
                            // TIME_DAY (coeff 1440) shows "2".
                            ktts.TextBoxTNar.Text = (GlobalTimeMin / coeff).ToString("F0");
                            ktts.LabelTNar.Content = "Время наработки, " + timeUnit;

                            // LED bands by the lowest coefficient: green at 0.9 and above, yellow
                            // above 0.75 and below 0.9, red at 0.75 or below. Comparing with
                            // LedState skips assigning the same images again on every step.
                            float val = model.GetMinKtts();
                            // A model whose only coefficient is Ktts_none (its Id is listed) has no
                            // status light; all three LEDs are switched off.
                            if (model.KttsIds.Length == 1 && model.KttsIds[0] == Coeff.Ktts_none.Id)
                            {
                                if (ktts.LedState != 0)
                                {
                                    ktts.LedRed.Source = uri_o;
                                    ktts.LedYellow.Source = uri_o;
                                    ktts.LedGreen.Source = uri_o;
                                    ktts.LedState = 0;
                                }
                            }
                            else if (val >= 0.9)
                            {
                                if (ktts.LedState != 0)
                                {
                                    ktts.LedRed.Source = uri_o;
                                    ktts.LedYellow.Source = uri_o;
                                    ktts.LedGreen.Source = uri_g;
                                    ktts.LedState = 0;
                                }
                            }
                            else if (val > 0.75f)
                            {
                                if (ktts.LedState != 1)
                                {
                                    ktts.LedRed.Source = uri_o;
                                    ktts.LedGreen.Source = uri_o;
                                    ktts.LedYellow.Source = uri_y;
                                    ktts.LedState = 1;
                                }
                            }
                            else
                            {
                                if (ktts.LedState != 2)
                                {
                                    ktts.LedRed.Source = uri_r;
                                    ktts.LedYellow.Source = uri_o;
                                    ktts.LedGreen.Source = uri_o;
                                    ktts.LedState = 2;
                                }
                            }
                            // A repair time of exactly 0 forces the yellow LED, whatever band was
                            // chosen above, and halts automatic running by clearing Started and
                            // enabling the Step button again.
                            if (model.RepairTimeMonth == 0f)
                            {
                                ktts.LedRed.Source = uri_o;
                                ktts.LedGreen.Source = uri_o;
                                ktts.LedYellow.Source = uri_y;
                                ktts.LedState = 1;
                                ViewTab.Started = false; ViewTab.ButtonStart_Content = "Старт"; ViewTab.ButtonStep_IsEnabled = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Step_Models2 " + ex.Message, "Ошибка!", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    return true;
                });
            }
            catch (ArgumentException ex)
            {
                MessageBox.Show("Step_Models " + ex.Message, "Ошибка!", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Updates one chart ViewModel. For each line series it reads the current value and
        /// visibility flag from Pool by the series name. reset refills the series as a flat line;
        /// otherwise it scrolls the series left by one point and appends the new value. The Y axis
        /// tagged with the same name is shown only while its series is visible.
        /// </summary>
        private void Shift_Model(ViewModel? view, IModel model, bool reset)
        {
            bool saveState = false;
            bool label_visible = false;
            if (view == null)
                return;

            // Values and Series are indexed with the same j, so the two must line up series by
            // series.
            for (int j = 0; j < view.Values!.Length; j++)
            {
                var series = view.Series[j];
                LineSeries<ObservablePoint>? line_series = series as LineSeries<ObservablePoint>;
                if (line_series != null)
                {
                    int cnt = view.Values[j].Count;
                    double sensorValue = GetValueName(line_series.Name!, out saveState);
                    if (reset)
                    {
                        for (int i = 0; i < cnt; i++)
                        {
                            view.Values[j][i].X = i;
                            view.Values[j][i].Y = sensorValue;
                        }
                    }
                    else
                    {
                        // Shifting copies point i into i-1 but never changes the last point, so
                        // its old X is still there to increment: X values 5, 6, 7 become 6, 7, 8.
                        for (int i = 1; i < cnt; i++)
                        {
                            view.Values![j][i - 1].X = view.Values![j][i].X;
                            view.Values![j][i - 1].Y = view.Values![j][i].Y;
                        }
                        view.Values![j][cnt - 1].X = view.Values![j][cnt - 1].X + 1;
                        view.Values![j][cnt - 1].Y = sensorValue;
                    }
                    line_series.IsVisible = saveState;
                    Axis? axis = view.YAxes!.FirstOrDefault(x => (string)x.Tag == line_series.Name!);
                    if (axis != null)
                    {
                        if (saveState)
                        {
                            // Only the first visible axis draws separator lines, so the grids of
                            // several axes are not stacked on top of each other.
                            if (!label_visible)
                            {
                                axis.ShowSeparatorLines = true;
                                label_visible = true;
                            }
                            else
                                axis.ShowSeparatorLines = false;
                            axis.IsVisible = true;
                        }
                        else
                        {
                            axis.ShowSeparatorLines = false;
                            axis.IsVisible = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread and blocks in Dispatcher.Invoke until the UI work is
        /// finished. On the UI thread it sizes and aligns the selected pair, handles the ViewTab
        /// flags, keeps the cursors of the two charts in step and places the Gear marker. Every
        /// exception in that block is ignored. The automatic step count is kept outside the Invoke.
        /// </summary>
        private void Timer_Elapsed(object? sender, ElapsedEventArgs e)
        {
            Dispatcher.Invoke(new Action(delegate
            {
				try
				{
					UserControlKtts? ktts;
					UserControlModel? user;
					IModel? model;
					if (GetCurrentControl(out ktts, out user, out model))
					{
						// Расчёт ширин, чтоб на глаз было одинаково
						ControlTDM.Gear.Height = ControlTDM.ActualHeight - user.SensorName.ActualHeight - 90;
						double tabKttsWidth = ktts.StackPanelKtts.ActualWidth;
						double tabSensorsWidth = user.StackPanelSensors.ActualWidth;
						Point ptKtts = ktts.StackPanelKtts.PointToScreen(new Point(0, 0));
						Point ptSensor = user.StackPanelSensors.PointToScreen(new Point(0, 0));
						// shift is the on-screen X offset of the sensor panel from the Ktts panel,
						// plus 3. The wider panel sets the other: sensor width 300, Ktts width 200
						// and shift 10 set the Ktts panel to 310.
						int shift = (int)(ptSensor.X - ptKtts.X) + 3;
						if (tabSensorsWidth > tabKttsWidth)
							ktts.StackPanelKtts.Width = tabSensorsWidth + shift;
						else
							user.StackPanelSensors.Width = tabKttsWidth - shift;
						CorrectMarginAndTime(ktts, user);

						var chartKtts = (Chart<SkiaSharpDrawingContext>)ktts.ChartKtts.CoreChart;
						var cartesianChart = (Chart<SkiaSharpDrawingContext>)user.ChartSensors.CoreChart;
						ViewModel? viewModelKtts = ktts.ChartKtts.DataContext as ViewModel;
						ViewModel? viewModel = user.ChartSensors.DataContext as ViewModel;
						// Flags are handled in the order Changed, Reset, Step. The 100 ms sleeps
						// block the UI thread before the matching button is enabled again.
						if (ViewTab.Changed)
						{
							Reset_Models(false);
							ViewTab.Changed = false;
						}
						if (ViewTab.Reset)
						{
							Reset_Models(true);
							Thread.Sleep(100);
							ViewTab.ButtonReset_IsEnabled = true;
							ViewTab.Reset = false;
						}
						if (ViewTab.Step)
						{
							Step_Models();
							Thread.Sleep(100);
							ViewTab.ButtonStep_IsEnabled = true;
							ViewTab.Step = false;
						}
						// распространение сообщений о нажатии графиков
						if (viewModelKtts != null && viewModel != null)
						{
							// A click on either chart copies its X to the other chart. When both
							// are clicked in the same tick, the sensor X is first overwritten with
							// the Ktts X and then copied back, so both end at the Ktts X.
							if (viewModelKtts.Pressed)
							{
								viewModelKtts.Pressed = false;
								viewModel.X = viewModelKtts.X;
							}
							if (viewModel.Pressed)
							{
								viewModel.Pressed = false;
								viewModelKtts.X = viewModel.X;
							}
							if (viewModelKtts.X > 0 || viewModel.X > 0)
							{
								// The cursor X is converted to pixels on the Ktts chart. The
								// marker and tooltips appear only once that point lies beyond the
								// first Y axis plus the tooltip width; closer in, Reset_Gear
								// clears them.
								var location = ktts.ChartKtts.ScaleDataToPixels(new LvcPointD(viewModelKtts.X, 0));
								if (location.X > ktts.ChartKtts.YAxes.First().Size.Width + MyTooltipK.Size.Width)
								{
									ControlTDM.Gear.Visibility = Visibility.Visible;
									Canvas.SetLeft(ControlTDM.Gear, ktts.StackPanelKtts.ActualWidth + (20 + shift) + ktts.ChartKtts.Margin.Left + location.X);

									viewModelKtts.Points = ktts.ChartKtts.GetPointsAt(new LvcPoint(location.X, location.Y), LiveChartsCore.Measure.TooltipFindingStrategy.CompareOnlyXTakeClosest);
									// The sensor chart is offset by the Ktts chart's left margin,
									// which CorrectMarginAndTime set so that the two plot areas
									// start at the same X.
									viewModel.Points = user.ChartSensors.GetPointsAt(new LvcPoint(location.X + ktts.ChartKtts.Margin.Left, location.Y), LiveChartsCore.Measure.TooltipFindingStrategy.CompareOnlyXTakeClosest);
									MyTooltipK.Show(viewModelKtts.Points, chartKtts!, location.X - MyTooltipK.Size.Width);
									MyTooltipS.Show(viewModel.Points, cartesianChart!, location.X - MyTooltipS.Size.Width + ktts.ChartKtts.Margin.Left);
									chartKtts!.Canvas.Invalidate();
									cartesianChart!.Canvas.Invalidate();
								}
								else
									Reset_Gear();
							}
						}
					}
				}
				catch (Exception) { }
			}));
            if (ViewTab.Started)
            {
                // The value is compared before it is incremented, so a step runs on every eleventh
                // tick while Started, about every 1.1 s. The count stays where it is while
                // stopped.
                if (timer++ == 10)
                {
                    timer = 0;
                    Dispatcher.Invoke(new Action(delegate
                    {
                        Step_Models();
                    }));
                }
            }
        }

        /// <summary>
        /// Lines up the plot areas of the selected pair and copies the accelerator choice into both
        /// of its ViewModels. Only the selected pair is updated on each tick.
        /// </summary>
        private void CorrectMarginAndTime(UserControlKtts ktts, UserControlModel user)
        {
            try
            {
                double width = 0;
                // The Ktts chart's left margin is the summed width of the visible sensor Y axes
                // minus the Ktts chart's own first axis. Axes of 40 and 35 against a 40 px axis
                // give a margin of 35.
                var YAxesVisible = user.ChartSensors.YAxes.Where(x => x.IsVisible == true);
                foreach (var XY in YAxesVisible)
                {
                    width += XY.Size.Width;
                }
                Thickness marginKtts = ktts.ChartKtts.Margin;
                marginKtts.Left = width - ktts.ChartKtts.YAxes.First().Size.Width;
                ktts.ChartKtts.Margin = marginKtts;

                ViewModel? viewKtts = ktts.ChartKtts.DataContext as ViewModel;
                if (viewKtts != null)
                    viewKtts.TimeAccelerator = (Models.enTimeAccel)ktts.ComboBoxAccelerator.SelectedIndex;
                ViewModel? viewSensor = user.ChartSensors.DataContext as ViewModel;
                if (viewSensor != null)
                    viewSensor.TimeAccelerator = (Models.enTimeAccel)ktts.ComboBoxAccelerator.SelectedIndex;
            }
            catch (Exception ex)
            {
                MessageBox.Show("CorrectMarginAndTime: " + ex.Message, "Ошибка!", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
