// Stand-in for the Material Design in XAML theme library (not served here): the attached
// properties this program's XAML sets, and in Themes/MaterialDesign.xaml plain styles under the
// resource keys it looks up. It draws no Material Design theme.
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://materialdesigninxaml.net/winfx/xaml/themes", "MaterialDesignThemes.Wpf")]

namespace MaterialDesignThemes.Wpf;

public enum ShadowDepth
{
    Depth0,
    Depth1,
    Depth2,
    Depth3,
    Depth4,
    Depth5,
}

/// <summary>
/// In this stub the attached properties only store values, so nothing draws a shadow, rounds a
/// corner or changes a combo box, which the library's templates do from these properties.
/// </summary>
public static class ShadowAssist
{
    public static readonly DependencyProperty ShadowDepthProperty = DependencyProperty.RegisterAttached(
        "ShadowDepth", typeof(ShadowDepth), typeof(ShadowAssist), new PropertyMetadata(ShadowDepth.Depth0));

    public static ShadowDepth GetShadowDepth(DependencyObject element) => (ShadowDepth)element.GetValue(ShadowDepthProperty);
    public static void SetShadowDepth(DependencyObject element, ShadowDepth value) => element.SetValue(ShadowDepthProperty, value);
}

public static class ButtonAssist
{
    public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.RegisterAttached(
        "CornerRadius", typeof(CornerRadius), typeof(ButtonAssist), new PropertyMetadata(new CornerRadius()));

    public static CornerRadius GetCornerRadius(DependencyObject element) => (CornerRadius)element.GetValue(CornerRadiusProperty);
    public static void SetCornerRadius(DependencyObject element, CornerRadius value) => element.SetValue(CornerRadiusProperty, value);
}

public static class ComboBoxAssist
{
    public static readonly DependencyProperty ShowSelectedItemProperty = DependencyProperty.RegisterAttached(
        "ShowSelectedItem", typeof(bool), typeof(ComboBoxAssist), new PropertyMetadata(true));

    public static bool GetShowSelectedItem(DependencyObject element) => (bool)element.GetValue(ShowSelectedItemProperty);
    public static void SetShowSelectedItem(DependencyObject element, bool value) => element.SetValue(ShowSelectedItemProperty, value);

    public static readonly DependencyProperty ClassicModeProperty = DependencyProperty.RegisterAttached(
        "ClassicMode", typeof(bool), typeof(ComboBoxAssist), new PropertyMetadata(false));

    public static bool GetClassicMode(DependencyObject element) => (bool)element.GetValue(ClassicModeProperty);
    public static void SetClassicMode(DependencyObject element, bool value) => element.SetValue(ClassicModeProperty, value);
}
