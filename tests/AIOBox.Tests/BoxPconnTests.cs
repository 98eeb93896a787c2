/*
 * Runs a device connection against a simulated box, either over a pair of joined serial ports or
 * over UDP on a loopback address. Each test starts the box, a fake UDP endpoint, or nothing at
 * all, then checks the reply data or the exception code that results. Open builds a device that is
 * given an address but no serial port.
 */
using System.Net;
using System.Net.Sockets;
using AioBoxSimulator;
using BoxPconn;
using BoxPconn.Tools;
using Xunit;

namespace AIOBox.Tests;

/// <summary>The device connection (BoxPconn.AIODevice) against the box stand-in; each test on its own 127.0.0.x address.</summary>
public class BoxPconnTests
{
    private static AIODevice Open(string address)
    {
        var device = new AIODevice();
        device.OpenPort(null, address, false);
        return device;
    }

    [Fact]
    public void BoxInfoOverSerial()
    {
        using var pair = new SerialPair();
        using var box = Simulator.Start("127.0.0.51", pconnSerialPort: pair.PortA);
        using var device = new AIODevice();
        device.OpenPort(pair.PortB, null, true);

        var infos = device.GetBoxIOInfo();

        Assert.Equal(4, infos.Count);
        Assert.Equal("AIO-DO16", ByteToolsHelper.GetString(infos[2].DeviceName));
        Assert.Equal(2, infos[2].ModuleDOLen);
    }

    [Fact]
    public void NoBoxGivesTimeout()
    {
        // Nothing listens on this address, so the request goes unanswered and the device gives up.
        using var device = Open("127.0.0.54");

        var ex = Assert.Throws<PconnIoException>(() => device.GetBoxIOInfo());

        Assert.Equal(PconnExceptionCode.Timeout, ex.ExceptionCode);
    }

    [Fact]
    public void ErrorCodeReplyGivesThatCode()
    {
        using var box = Simulator.Start("127.0.0.55");
        using var device = Open("127.0.0.55");

        // slot 1 holds module 0x00020001, so the box answers a module mismatch
        var ex = Assert.Throws<PconnIoException>(() => device.GetConfigsDatas(1, 0x00020002));

        Assert.Equal(PconnExceptionCode.ModuleMismatch, ex.ExceptionCode);
    }

    [Fact]
    public async Task MalformedReplyGivesPconnException()
    {
        using var fake = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0.56"), AIODevice.UdpPort));
        // a thread of its own: a busy pool could start it after the device's one-second timeout
        var answer = Task.Factory.StartNew(() =>
        {
            IPEndPoint from = null;
            fake.Receive(ref from);
            byte[] badCrc = { 9, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0 };
            fake.Send(badCrc, badCrc.Length, from);
        }, TaskCreationOptions.LongRunning);
        using var device = Open("127.0.0.56");

        // xUnit's Assert.Throws accepts only this exact type, so any other exception type fails
        // the test.
        Assert.Throws<PconnException>(() => device.GetBoxIOInfo());
        // Awaiting brings out any exception from the fake's task and keeps the test running until
        // the fake has replied.
        await answer;
    }
}
