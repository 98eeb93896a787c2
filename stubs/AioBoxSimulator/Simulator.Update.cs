// Stand-in for the I/O box (the device): the box's side of the firmware-update protocol on UDP port
// 1024 of its address and, when UpdateSerialPort is set, on that serial port (115200 8N1). It answers
// restart, confirm (device info) and finish, and really receives an update: each slot's packets after a
// negotiation, reassembled on finish. The frame layout is written once, at the top of
// AIOUpdate/DataPacket/PacketFrame.cs; this file builds and parses frames with its own code.
using System.Collections.Concurrent;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace AioBoxSimulator;

public partial class Simulator
{
    public const int UpdatePort = 1024;
    /// <summary>Time the box takes to restart into download mode before it sends its data query.</summary>
    private const int UpdateBootDelay = 100;

    /// <summary>The firmware image received per slot, stored on finish.</summary>
    public ConcurrentDictionary<byte, byte[]> UpdatedImages { get; } = new();

    /// <summary>Download packets still to be lost on the way, as on a lossy link; the host must resend them.</summary>
    public int LoseDownloadPackets { get; set; }

    private UdpClient _updateUdp;
    private SerialPort _updateSerial;

    partial void StartUpdate()
    {
        _updateUdp = new UdpClient(new IPEndPoint(Address, UpdatePort));
        StartUpdateThread(() =>
        {
            var session = new UpdateSession(this);
            while (!Cts.IsCancellationRequested)
            {
                try
                {
                    IPEndPoint from = null;
                    byte[] frame = _updateUdp.Receive(ref from);
                    session.Handle(frame, reply => _updateUdp.Send(reply, reply.Length, from));
                }
                catch (Exception e) when (e is SocketException or ObjectDisposedException) { }
            }
        });
        if (UpdateSerialPort == null) return;
        _updateSerial = new SerialPort(UpdateSerialPort, 115200, Parity.None, 8, StopBits.One) { ReadTimeout = 50 };
        _updateSerial.Open();
        StartUpdateThread(() =>
        {
            var session = new UpdateSession(this);
            var buffer = new List<byte>();
            var chunk = new byte[4096];
            while (!Cts.IsCancellationRequested)
            {
                try
                {
                    buffer.AddRange(chunk.AsSpan(0, _updateSerial.Read(chunk, 0, chunk.Length)));
                }
                catch (TimeoutException) { buffer.Clear(); continue; } // a pause ends a partial frame
                catch (Exception) when (Cts.IsCancellationRequested) { break; }
                int length;
                while (buffer.Count >= 2 && buffer.Count >= (length = buffer[0] | buffer[1] << 8))
                {
                    byte[] frame = buffer.GetRange(0, length).ToArray();
                    buffer.RemoveRange(0, length);
                    session.Handle(frame, reply => _updateSerial.Write(reply, 0, reply.Length));
                }
            }
        });
    }

    partial void StopUpdate()
    {
        _updateUdp?.Dispose();
        _updateSerial?.Dispose();
    }

    private static void StartUpdateThread(ThreadStart run) => new Thread(run) { IsBackground = true }.Start();

    /// <summary>Keeps a received image; a board image's bytes 16500-16505 (file bytes 16532-16537) become the box's MAC.</summary>
    private void UpdateReceived(byte slot, byte[] image)
    {
        UpdatedImages[slot] = image;
        if (slot == 0 && image.Length >= MacOffset + 6)
            Box.Mac = BitConverter.ToString(image, MacOffset, 6);
        Console.WriteLine($"Slot {slot}: received an image of {image.Length} bytes" + (slot == 0 ? $", MAC now {Box.Mac}" : ""));
    }

    /// <summary>Device info content: MAC, slot count, then per slot its number, name, hardware number and versions.</summary>
    private byte[] UpdateDeviceInfo()
    {
        var info = new List<byte>(Box.MacBytes);
        var slots = Box.Slots.ToList();
        info.Add((byte)slots.Count);
        foreach (var s in slots)
        {
            info.Add(s.Slot);
            info.AddRange(UpdateFrame.Text(s.Name, 12));
            info.AddRange(UpdateFrame.Text(s.HardwareNumber, 12));
            info.AddRange(UpdateFrame.Text(s.HardwareVersion, 8));
            info.AddRange(UpdateFrame.Text(s.SoftwareVersion, 8));
        }
        return info.ToArray();
    }

    /// <summary>One link's download state: the negotiated slots and their packets so far.</summary>
    private class UpdateSession(Simulator box)
    {
        private readonly Dictionary<byte, byte[][]> _packets = new();

        public void Handle(byte[] frame, Action<byte[]> send)
        {
            if (!UpdateFrame.TryParse(frame, out byte command, out byte[] content)) return;
            switch (command)
            {
                case 0x01: // restart: reply, restart into download mode, ask for data
                    _packets.Clear();
                    send(UpdateFrame.Build(0x81));
                    Thread.Sleep(UpdateBootDelay);
                    send(UpdateFrame.Build(0x82));
                    break;
                case 0x02: // confirm
                    send(UpdateFrame.Build(0x83, box.UpdateDeviceInfo()));
                    break;
                case 0x03 when content.Length == 1 + UpdateFileHead + 2: // negotiation: slot, file head, packet count
                    _packets[content[0]] = new byte[content[^2] | content[^1] << 8][];
                    send(UpdateFrame.Build(0x84));
                    break;
                case 0x04 when content.Length > 3 && _packets.TryGetValue(content[0], out var packets): // download packet
                    int number = content[1] | content[2] << 8;
                    if (number >= packets.Length) return;
                    if (box.LoseDownloadPackets > 0)
                    {
                        box.LoseDownloadPackets--;
                        return;
                    }
                    packets[number] = content[3..];
                    send(UpdateFrame.Build(0x85, content[1], content[2]));
                    break;
                case 0x05: // finish
                    foreach (var (slot, all) in _packets.Where(p => p.Value.All(d => d != null)))
                        box.UpdateReceived(slot, all.SelectMany(d => d).ToArray());
                    _packets.Clear();
                    send(UpdateFrame.Build(0x86));
                    break;
            }
        }
    }
}

/// <summary>The stand-in's own frame code: length(2, LE), command(1), content, CRC-16/MODBUS(2, low byte first).</summary>
public static class UpdateFrame
{
    public static byte[] Build(byte command, params byte[] content)
    {
        var frame = new byte[content.Length + 5];
        frame[0] = (byte)frame.Length;
        frame[1] = (byte)(frame.Length >> 8);
        frame[2] = command;
        content.CopyTo(frame, 3);
        ushort crc = Crc(frame.AsSpan(0, frame.Length - 2));
        frame[^2] = (byte)crc;
        frame[^1] = (byte)(crc >> 8);
        return frame;
    }

    public static bool TryParse(byte[] frame, out byte command, out byte[] content)
    {
        command = 0;
        content = null;
        if (frame.Length < 5 || (frame[0] | frame[1] << 8) != frame.Length) return false;
        if ((frame[^2] | frame[^1] << 8) != Crc(frame.AsSpan(0, frame.Length - 2))) return false;
        command = frame[2];
        content = frame[3..^2];
        return true;
    }

    public static ushort Crc(ReadOnlySpan<byte> data)
    {
        ushort crc = 0xFFFF;
        foreach (byte b in data)
        {
            crc ^= b;
            for (int i = 0; i < 8; i++)
                crc = (ushort)((crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1);
        }
        return crc;
    }

    /// <summary>ASCII text padded with 0 to a fixed width.</summary>
    public static byte[] Text(string text, int width)
    {
        var field = new byte[width];
        Encoding.ASCII.GetBytes(text ?? "", 0, Math.Min(width, (text ?? "").Length), field, 0);
        return field;
    }
}
