/*
 * Code-behind for a tab's control panel. The buttons and the accelerator combo box do no work
 * themselves: they flip flags and button states on the ViewModelTab in DataContext, and other code
 * reads those flags.
 */
using LiveChartsCore;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;
using SharpVectors.Converters;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ModelTester;

public partial class UserControlKtts : UserControl
{
    /// <summary>
    /// Called on start and stop with the run state before it is toggled, so starting passes false
    /// and stopping passes true.
    /// </summary>
    public Action<bool>? SetNewModelEnable;

    public int LedState { get; set; } = -1;

    public UserControlKtts()
    {
        InitializeComponent();
    }

    private void ButtonStart_Click(object sender, RoutedEventArgs e)
    {
        if (sender is Button)
        {
            var model = (DataContext as Models.ViewModelTab);
            if (model != null)
            {
                if (SetNewModelEnable != null)
                    SetNewModelEnable.Invoke(model.Started);
                model.Started = !model.Started;
                model.ButtonStart_Content = model.Started ? "Стоп" : "Старт";
                // Single stepping is possible only while the model is stopped.
                model.ButtonStep_IsEnabled = !model.Started;
            }
        }
    }

    private void ButtonStep_Click(object sender, RoutedEventArgs e)
    {
        if (sender is Button)
        {
            var model = (DataContext as Models.ViewModelTab);
            if (model != null)
            {
                // The button is disabled once a step is requested. Within this control, only a
                // stop or ResetButtons enables it again.
                model.ButtonStep_IsEnabled = false;
                model.Step = true;
            }
        }
    }

    /// <summary>
    /// Puts the view model back into the stopped state without calling SetNewModelEnable.
    /// </summary>
    public void ResetButtons()
    {
        if (DataContext is Models.ViewModelTab model)
        {
            model.Started = false;
            model.ButtonStart_Content = "Старт";
            model.ButtonStep_IsEnabled = true;
        }
    }

    private void ButtonReset_Click(object sender, RoutedEventArgs e)
    {
        var model = (DataContext as Models.ViewModelTab);
        if (model != null)
        {
            // As with Step, the request is only a flag, and this control never re-enables the
            // reset button.
            model.ButtonReset_IsEnabled = false;
            model.Reset = true;
        }
    }

    private void ComboBoxAccelerator_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        var model = (DataContext as Models.ViewModelTab);
        if (model != null)
        {
            model.Changed = true;
        }
    }
}
