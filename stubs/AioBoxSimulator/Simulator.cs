// Stand-in for the I/O box (the device). One Simulator is one box on one 127.0.0.x address:
// the firmware-update protocol (Simulator.Update.cs) and the configuration protocol
// (Simulator.Pconn.cs) each on its UDP port and, when a serial port name is given, on that port.
using System.Net;

namespace AioBoxSimulator;

public partial class Simulator : IDisposable
{
    public BoxSettings Box { get; }
    public IPAddress Address { get; }
    public string UpdateSerialPort { get; }
    public string PconnSerialPort { get; }
    protected readonly CancellationTokenSource Cts = new();

    public Simulator(string address, BoxSettings box = null, string updateSerialPort = null, string pconnSerialPort = null)
    {
        Address = IPAddress.Parse(address);
        Box = box ?? BoxSettings.Load();
        UpdateSerialPort = updateSerialPort;
        PconnSerialPort = pconnSerialPort;
    }

    /// <summary>Starts a box on the address; tests stop it with Dispose.</summary>
    public static Simulator Start(string address, BoxSettings box = null, string updateSerialPort = null, string pconnSerialPort = null)
    {
        var sim = new Simulator(address, box, updateSerialPort, pconnSerialPort);
        sim.StartUpdate();
        sim.StartPconn();
        return sim;
    }

    partial void StartUpdate();
    partial void StartPconn();
    partial void StopUpdate();
    partial void StopPconn();

    public void Dispose()
    {
        Cts.Cancel();
        StopUpdate();
        StopPconn();
    }
}
