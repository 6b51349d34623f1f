// Stand-in for NModbus4's Modbus.Device (not served here): a device link, kept plain. It holds the
// transport settings this program sets, and talks to no device.
using System.IO.Ports;
using System.Net.Sockets;

namespace Modbus.Device;

public class ModbusTransport
{
    public int WaitToRetryMilliseconds { get; set; }
    public int Retries { get; set; }
    public int ReadTimeout { get; set; }
    public int WriteTimeout { get; set; }
}

public abstract class ModbusMaster
{
    public ModbusTransport Transport { get; } = new();
}

public class ModbusSerialMaster : ModbusMaster
{
    public static ModbusSerialMaster CreateRtu(SerialPort serialPort) => new();

    public static ModbusSerialMaster CreateRtu(TcpClient tcpClient) => new();
}
