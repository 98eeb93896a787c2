// Stand-in for the I/O box (the device): the box's side of the configuration protocol that
// BoxPconn.AIODevice talks (frame layout and commands 1-5 at the top of
// BoxPconn/AIODevice.cs), and the network-scan commands ScanModuleViewModel sends
// (7 scan, 8 network settings, 9 light, 10 restart), on UDP 8967 of the box's address and, when
// PconnSerialPort is set, on that serial port (115200 8N1). This file builds and parses frames
// with its own code.
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;

namespace AioBoxSimulator;

public partial class Simulator
{
    public const int PconnPort = 8967;

    /// <summary>The network settings the scan reports, starting as Address and box.json's;
    /// the network-settings command (8) replaces them.</summary>
    public string NetIP { get; private set; }
    public string NetSubnet { get; private set; }
    public string NetGateway { get; private set; }

    private readonly object _pconnLock = new();
    private Dictionary<byte, byte[]> _params;
    private Dictionary<byte, byte[]> _outputs;
    private int _inputCounter;
    private UdpClient _pconnUdp;
    private Thread _pconnSerialThread;

    partial void StartPconn()
    {
        NetIP = Address.ToString();
        NetSubnet = Box.Subnet;
        NetGateway = Box.Gateway;
        _params = Box.Slots.ToDictionary(s => s.Slot, s => new byte[s.PrmLen]);
        _outputs = Box.Slots.ToDictionary(s => s.Slot, s => new byte[s.OutputBytes]);
        _pconnUdp = new UdpClient(new IPEndPoint(Address, PconnPort));
        new Thread(() =>
        {
            while (true)
            {
                try
                {
                    IPEndPoint from = null;
                    byte[] request = _pconnUdp.Receive(ref from);
                    if (PconnAnswer(request) is { } reply)
                        _pconnUdp.Send(reply, reply.Length, from);
                }
                catch (Exception) when (Cts.IsCancellationRequested) { return; }
                catch (SocketException) { }
            }
        }) { IsBackground = true }.Start();
        if (PconnSerialPort == null) return;
        var port = new SerialPort(PconnSerialPort, 115200, Parity.None, 8, StopBits.One) { ReadTimeout = 100 };
        port.Open();
        _pconnSerialThread = new Thread(() =>
        {
            using (port)
                while (!Cts.IsCancellationRequested)
                {
                    try
                    {
                        byte[] head = ReadPconnSerial(port, 2);
                        byte[] frame = [.. head, .. ReadPconnSerial(port, head[0] | head[1] << 8)];
                        if (PconnAnswer(frame) is { } reply)
                            port.Write(reply, 0, reply.Length);
                    }
                    catch (TimeoutException) { } // a pause ends a partial frame
                    catch (Exception) { return; } // the port is gone
                }
        }) { IsBackground = true };
        _pconnSerialThread.Start();
    }

    partial void StopPconn()
    {
        _pconnUdp?.Dispose();
        _pconnSerialThread?.Join();
    }

    private static byte[] ReadPconnSerial(SerialPort port, int count)
    {
        var buffer = new byte[count];
        for (int read = 0; read < count;)
            read += port.Read(buffer, read, count - read);
        return buffer;
    }

    /// <summary>The reply to one request frame, or null for none (a broken frame, another box's MAC).
    /// Error codes: 1 unknown command, 2 data length wrong, 3 CRC wrong, 4 no such slot / module id.</summary>
    private byte[] PconnAnswer(byte[] frame)
    {
        if (frame.Length < 7 || (frame[0] | frame[1] << 8) + 2 != frame.Length) return null;
        byte command = frame[2];
        if (UpdateFrame.Crc(frame.AsSpan(0, frame.Length - 2)) != (frame[^2] | frame[^1] << 8)) return PconnReply(command, 3);
        byte[] data = frame[5..^2];
        if ((frame[3] | frame[4] << 8) != data.Length) return PconnReply(command, 2);
        byte[] mac = Box.MacBytes;
        bool forMe = data.Length >= 6 && data.AsSpan(0, 6).SequenceEqual(mac);
        lock (_pconnLock)
        {
            switch (command)
            {
                case 7: // scan: name(32) MAC IP subnet gateway
                    return PconnReply(7, 0, [.. UpdateFrame.Text(Box.Board.Name, 32), .. mac,
                        .. IPAddress.Parse(NetIP).GetAddressBytes(), .. IPAddress.Parse(NetSubnet).GetAddressBytes(),
                        .. IPAddress.Parse(NetGateway).GetAddressBytes()]);
                case 9: // light
                case 10: // restart
                    return forMe ? PconnReply(command, 0, [.. mac, 0, 0]) : null;
                case 8: // network settings: MAC IP subnet gateway; the trailing 1 asks for the restart
                    if (!forMe || data.Length != 18) return null;
                    NetIP = new IPAddress(data[6..10]).ToString();
                    NetSubnet = new IPAddress(data[10..14]).ToString();
                    NetGateway = new IPAddress(data[14..18]).ToString();
                    return PconnReply(8, 0, [.. mac, 0, 0, 1, 0]);
                case 1: // box info
                    return PconnReply(1, 0, Box.Slots.SelectMany(s => (byte[])[s.Slot, .. BitConverter.GetBytes(s.Id),
                        .. UpdateFrame.Text(s.Name, 32), .. UpdateFrame.Text(s.HardwareNumber, 16), .. UpdateFrame.Text(s.HardwareVersion, 8),
                        .. UpdateFrame.Text(s.SoftwareVersion, 8), .. UpdateFrame.Text(s.SoftwareDate, 12),
                        .. new[] { s.DiLen, s.DoLen, s.AiLen, s.AoLen, s.PrmLen, s.State }.SelectMany(BitConverter.GetBytes)]).ToArray());
            }
            if (command is < 2 or > 5) return PconnReply(command, 1);
            if (data.Length < 5) return PconnReply(command, 2);
            var slot = Box.Slots.FirstOrDefault(s => s.Slot == data[0]);
            if (slot == null || slot.Id != BitConverter.ToUInt32(data, 1)) return PconnReply(command, 4);
            byte[] value = data[5..];
            switch (command)
            {
                case 2: // get params
                    return PconnReply(2, 0, _params[slot.Slot]);
                case 3: // set params, refused unless PrmLen bytes
                    bool accepted = value.Length == slot.PrmLen;
                    if (accepted) _params[slot.Slot] = value;
                    return PconnReply(3, 0, [(byte)(accepted ? 1 : 0)]);
                case 4: // read process data: inputs count up on every read
                    _inputCounter++;
                    byte[] inputs = Enumerable.Range(_inputCounter, slot.InputBytes).Select(i => (byte)i).ToArray();
                    byte[] outputs = _outputs[slot.Slot];
                    return PconnReply(4, 0, [.. BitConverter.GetBytes((ushort)inputs.Length), .. inputs,
                        .. BitConverter.GetBytes((ushort)outputs.Length), .. outputs]);
                default: // write process data
                    if (value.Length != slot.OutputBytes) return PconnReply(5, 2);
                    _outputs[slot.Slot] = value;
                    return PconnReply(5, 0, []);
            }
        }
    }

    /// <summary>length(2) error(2) state(2) command(1) data length(2) data CRC(2)</summary>
    private static byte[] PconnReply(byte command, ushort error, byte[] data = null)
    {
        data ??= [];
        int length = 9 + data.Length;
        byte[] body = [(byte)length, (byte)(length >> 8), (byte)error, (byte)(error >> 8), 0, 0,
            command, (byte)data.Length, (byte)(data.Length >> 8), .. data];
        ushort crc = UpdateFrame.Crc(body);
        return [.. body, (byte)crc, (byte)(crc >> 8)];
    }
}
