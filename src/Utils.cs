/*
 * Helpers for opening a Modbus master over a serial port or TCP, for formatting an hour count as
 * years, months, days and hours, and for finding a visual child by type. A converter colours a
 * float against warning and alarm limits.
 */
using Modbus.Device;
using System;
using System.IO.Ports;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace ModelTester.Services;

internal static class Utils
{
    public const string path = "Model.dll";
    public static float[] Count = new float[30];

    /// <summary>
    /// Opens the port and builds an RTU master on it. On any failure the port is closed and
    /// disposed and the exception is rethrown, so the caller gets either a ready master or an
    /// exception.
    /// </summary>
    public static ModbusMaster CreateComMaster(DeviceSettings settings)
    {
        System.IO.Ports.Parity parity = System.IO.Ports.Parity.None;
        switch (settings.Parity)
        {
            case Parity.Even: parity = System.IO.Ports.Parity.Even; break;
            case Parity.Odd: parity = System.IO.Ports.Parity.Odd; break;
            case Parity.Mark: parity = System.IO.Ports.Parity.Mark; break;
            case Parity.Space: parity = System.IO.Ports.Parity.Space; break;
        }
        // Stop bits are shifted by one into the framework enum, where None is 0 and One is 1, so a
        // setting of 0 means one stop bit.
        SerialPort port = new SerialPort(
            settings.SelectedCOM,
            settings.Baudrate,
            parity,
            settings.DataBits,
            (System.IO.Ports.StopBits)(settings.StopBits + 1));
        ModbusMaster result = null;
        try
        {
            port.Open();
            result = ModbusSerialMaster.CreateRtu(port);
            if (!port.IsOpen)
                throw new Exception();
            result.Transport.WaitToRetryMilliseconds = 100;
            result.Transport.Retries = 1;
            result.Transport.ReadTimeout = 1000;
            result.Transport.WriteTimeout = 1000;
        }
        catch
        {
            port.Close();
            port.Dispose();
            throw;
        }
        return result;
    }

    public static ModbusMaster CreateIPMaster(DeviceSettings settings)
    {
        ModbusMaster result = null;
        TcpClient client = new TcpClient();
        try
        {
            string ip = settings.DeviceIPAddress.Replace(',', '.').Replace("_", string.Empty);
            result = ModbusSerialMaster.CreateRtu(client);
            // Port 502 is the standard Modbus TCP port. RTU framing is used over this TCP stream,
            // and the master is created before the connection is tried. On failure the client is
            // closed and the exception is rethrown.
            client.Connect(ip, 502);
            result.Transport.ReadTimeout = 1500;
            result.Transport.WriteTimeout = 1500;
        }
        catch
        {
            client.Close();
            throw;
        }
        return result;
    }

    public static string GetTnarHours(uint Tnar)
    {
        return Tnar.ToString() + " час.";
    }
    public static string GetTnarDays(uint Tnar)
    {
        return (Tnar / 24).ToString() + " дн. " + GetTnarHours(Tnar % 24);
    }
    public static string GetTnarMonths(uint Tnar)
    {
        // A month counts as 30 days and a year as 12 such months (8640 hours). Each helper passes
        // its remainder down to the next smaller unit.
        return (Tnar / 30 / 24).ToString() + " мес. " + GetTnarDays(Tnar % (30 * 24));
    }
    public static string GetTnarYears(uint Tnar)
    {
        return (Tnar / 30 / 24 / 12).ToString() + " лет " + GetTnarMonths(Tnar % (30 * 24 * 12));
    }

    /// <summary>
    /// Picks the largest unit the value reaches. For 1000 hours: the value is not below 720 but is
    /// below 8640, so it goes to months; 1000/720 gives 1 month, and the remainder of 280 gives 11
    /// days and 16 hours.
    /// </summary>
    public static string GetTnarString(uint Tnar)
    {
        if (Tnar < 24)
            return GetTnarHours(Tnar);
        else if (Tnar < 24 * 30)
            return GetTnarDays(Tnar);
        else if (Tnar < 24 * 30 * 12)
            return GetTnarMonths(Tnar);
        else 
            return GetTnarYears(Tnar);
    }

    /// <summary>
    /// Follows only the first child at each level and needs an exact type match, not a subclass. It
    /// returns null when a leaf is reached first.
    /// </summary>
    public static DependencyObject RecursiveVisualChildFinder<T>(DependencyObject rootObject)
    {
        if (VisualTreeHelper.GetChildrenCount(rootObject) == 0)
        {
            return null;
        }

        var child = VisualTreeHelper.GetChild(rootObject, 0);

        if (child == null)
        {
            return null;
        }

        if (child.GetType() != typeof(T))
        {
            return RecursiveVisualChildFinder<T>(child);
        }
        else
        {
            return child;
        }
    }
}

internal class MyColorConverter : IValueConverter
{
    public float warning { get; set; }
    public float alarm { get; set; }

    public MyColorConverter(float warning, float alarm)
    {
        this.warning = warning;
        this.alarm = alarm;
    }

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // Only a boxed float is coloured; any other value, including a double, gives null.
        if (value is float)
        {
            float f = (float)value;
            // When warning exceeds alarm, low values are bad: with warning 0.8 and alarm 0.5, 0.4
            // is red, 0.7 is goldenrod and 0.9 is green. Otherwise high values are bad and the
            // comparisons are reversed.
            if (warning > alarm)
            {
                if (f <= alarm)
                    return Brushes.Red;
                else if (f <= warning)
                    return Brushes.Goldenrod;
            }
            else
            {
                if (f >= alarm)
                    return Brushes.Red;
                else if (f >= warning)
                    return Brushes.Goldenrod;
            }
            return Brushes.Green;
        }
        else return null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
