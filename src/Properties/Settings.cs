/*
 * Stores the main window's position and size per user through the .NET application settings store.
 * Every property reads and writes the store under its own name. A value that was never saved comes
 * from the default string in its attribute.
 */
using System.Configuration;

namespace ModelTester.Properties;

/// <summary>
/// Положение и размер главного окна, сохраняемые для пользователя
/// </summary>
internal sealed class Settings : ApplicationSettingsBase
{
    /// <summary>
    /// Synchronized wraps the single shared instance so that reads and writes from several threads
    /// are serialized.
    /// </summary>
    public static Settings Default { get; } = (Settings)Synchronized(new Settings());

    [UserScopedSetting]
    [DefaultSettingValue("0")]
    public double X
    {
        get { return (double)this[nameof(X)]; }
        set { this[nameof(X)] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("0")]
    public double Y
    {
        get { return (double)this[nameof(Y)]; }
        set { this[nameof(Y)] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("1200")]
    public double W
    {
        get { return (double)this[nameof(W)]; }
        set { this[nameof(W)] = value; }
    }

    [UserScopedSetting]
    [DefaultSettingValue("800")]
    public double H
    {
        get { return (double)this[nameof(H)]; }
        set { this[nameof(H)] = value; }
    }
}
