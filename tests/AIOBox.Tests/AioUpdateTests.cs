/*
 * Runs the AioUpdate update library against the AioBoxSimulator box over loopback, and once over a
 * linked serial pair. Each test writes an update file for one slot with Simulator.WriteUpdateFile
 * and loads it through LoadFile, which yields a FieldModuleInformation. The test then sets the
 * upgrade flags on that object and runs Update. The result is read back from the simulator:
 * UpdatedImages per slot, and the BoxSettings object whose Mac it changes. A last test feeds
 * hand-built reply frames to UploadDataPacket to check how download replies are judged.
 */
using AIOUpdate;
using AIOUpdate.DataPacket;
using AioBoxSimulator;
using IUpdateLib;
using Xunit;

namespace AIOBox.Tests;

/// <summary>The update library (AioUpdate) against the box stand-in; each test on its own 127.0.0.x address.</summary>
public sealed class AioUpdateTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test, so every test gets its own empty temporary
    /// directory. Dispose deletes it together with the files written into it.
    /// </summary>
    private readonly DirectoryInfo _dir = Directory.CreateTempSubdirectory("aioupdate");
    private static readonly IProgress<string> NoMessages = new Reporter<string>(_ => { });
    private static readonly IProgress<ParamObject> NoInfo = new Reporter<ParamObject>(_ => { });
    private static readonly IProgress<ProgressState> NoProgress = new Reporter<ProgressState>(_ => { });

    public void Dispose() => _dir.Delete(true);

    /// <summary>
    /// Report calls the action at once on the reporting thread. Progress&lt;T&gt; would instead
    /// post to the captured synchronization context, so the progress list filled in
    /// Update_SendsTheFileToTheSlot is complete as soon as Update returns.
    /// </summary>
    private sealed class Reporter<T>(Action<T> report) : IProgress<T>
    {
        public void Report(T value) => report(value);
    }

    /// <summary>
    /// Each device call gets a token that cancels itself after 30 seconds, so a run against a box
    /// that does not answer still comes to an end.
    /// </summary>
    private static CancellationToken Timeout() => new CancellationTokenSource(TimeSpan.FromSeconds(30)).Token;

    /// <summary>
    /// The name is always "update" plus the extension, so a second call in the same test overwrites
    /// the first file. The out bytes are the whole file. What follows Simulator.UpdateFileHead in
    /// it is the image the box should end up with.
    /// </summary>
    private string WriteFile(SlotSettings slot, out byte[] file, string extension = ".norverioData")
    {
        string path = Path.Combine(_dir.FullName, "update" + extension);
        file = Simulator.WriteUpdateFile(path, slot);
        return path;
    }

    /// <summary>
    /// A null serial port and false select the network interface at address. LoadFile only parses
    /// the file, so no simulator has to be running for it.
    /// </summary>
    private async Task<(AioUpdate Update, FieldModuleInformation Info)> Load(string address, SlotSettings slot)
    {
        var update = new AioUpdate();
        update.SetInterface(null, address, false);
        var info = (FieldModuleInformation)await update.LoadFile(NoMessages, WriteFile(slot, out _));
        return (update, info);
    }

    /// <summary>
    /// The file head alone supplies name, hardware number and software version. No box is started
    /// on 127.0.0.10.
    /// </summary>
    [Fact]
    public async Task LoadFile_ParsesTheHead()
    {
        var module = BoxSettings.Load().Modules[0];
        var (update, info) = await Load("127.0.0.10", module);
        using (update)
            Assert.Equal((module.Name, module.HardwareNumber, module.SoftwareVersion), (info.ModuleName, info.ModuleHardwareNumber, info.SoftwareVersion));
    }

    [Fact]
    public async Task LoadFile_RefusesAnotherExtension()
    {
        using var update = new AioUpdate();
        string path = WriteFile(BoxSettings.Load().Board, out _, ".bin");
        var e = await Assert.ThrowsAnyAsync<Exception>(() => update.LoadFile(NoMessages, path));
        // The refusal names the extension LoadFile accepts.
        Assert.Contains(".norverioData", e.Message);
    }

    [Theory]
    [InlineData("127.0.0.11", false)]
    [InlineData("127.0.0.12", true)]
    public async Task GetDeviceParam_ReadsTheBoardAndModules(string address, bool serial)
    {
        // For the serial case, SerialPair gives two linked ports: the simulator listens on PortA
        // and the library talks on PortB. Over the network both stay null.
        using var pair = serial ? new SerialPair() : null;
        var box = BoxSettings.Load();
        using var sim = Simulator.Start(address, box, pair?.PortA);
        using var update = new AioUpdate();
        update.SetInterface(pair?.PortB, address, serial);

        var modules = await update.GetDeviceParam(NoMessages, Timeout());

        // Modules come back in the box's slot order. Slot 0 is the communication board carrying
        // the MAC, and every later entry is an IOBoardInformation.
        Assert.Equal(box.Slots.Select(s => (s.Slot, s.Name, s.HardwareNumber, s.HardwareVersion, s.SoftwareVersion)),
            modules.Select(m => (m.SlotNumber, m.ModuleName, m.ModuleHardwareNumber, m.HardwareVersion, m.SoftwareVersion)));
        Assert.Equal(box.Mac, Assert.IsType<CommunicationBoardInformation>(modules[0]).ModuleMAC);
        Assert.All(modules.Skip(1), m => Assert.IsType<IOBoardInformation>(m));
    }

    [Theory]
    [InlineData("127.0.0.13", 0, false)]
    [InlineData("127.0.0.14", 0, true)]
    [InlineData("127.0.0.15", 2, true)]
    [InlineData("127.0.0.23", 0, false, 1)]
    public async Task Update_SendsTheFileToTheSlot(string address, byte slot, bool changeMac, int lostPackets = 0)
    {
        const string newMac = "02-11-22-33-44-55";
        var box = BoxSettings.Load();
        // The image always carries newMac when changeMac is set, even for slot 2. Only a slot-0
        // update is expected to change the box's own MAC. For example, slot 2 with changeMac gives
        // imageMac newMac but boxMac unchanged.
        string imageMac = changeMac ? newMac : box.Mac;
        string boxMac = slot == 0 ? imageMac : box.Mac;
        using var sim = Simulator.Start(address, box);
        // The last case drops one download packet, and the image must still arrive complete.
        sim.LoseDownloadPackets = lostPackets;
        using var update = new AioUpdate();
        update.SetInterface(null, address, false);
        var info = (FieldModuleInformation)await update.LoadFile(NoMessages, WriteFile(box.Slots.First(s => s.Slot == slot), out byte[] file));
        info.UpgradeCommunicationBoard = slot == 0;
        info.UpgradeModule2 = slot == 2;
        info.ChangeMAC = changeMac;
        // ModuleMAC is always set to newMac; ChangeMAC alone decides whether it is written.
        info.ModuleMAC = newMac;
        var progress = new List<(int Current, int Total)>();

        await update.Update(NoInfo, new Reporter<ProgressState>(p => progress.Add((p.Current, p.Total))), NoMessages, OperationType.Normal, Timeout());

        byte[] expected = file[Simulator.UpdateFileHead..];
        // The expected image is the file after its head, with the MAC bytes at Simulator.MacOffset
        // replaced by the address the update should write.
        Convert.FromHexString(imageMac.Replace("-", "")).CopyTo(expected, Simulator.MacOffset);
        Assert.Equal(expected, sim.UpdatedImages[slot]);
        Assert.Equal(boxMac, box.Mac);
        // Progress counts 1024-byte packets from zero. A 2500-byte image makes 3 packets, so the
        // last report must be (2, 2).
        int last = (expected.Length + 1023) / 1024 - 1;
        Assert.Equal((last, last), progress.Last());
    }

    [Fact]
    public async Task Update_RefusesWithoutFileOrSlot()
    {
        using var update = new AioUpdate();
        update.SetInterface(null, "127.0.0.16", false);
        var e = await Assert.ThrowsAnyAsync<Exception>(() => update.Update(NoInfo, NoProgress, NoMessages, OperationType.Normal, Timeout()));
        Assert.Equal("选择一个升级文件！", e.Message);

        await update.LoadFile(NoMessages, WriteFile(BoxSettings.Load().Board, out _));
        e = await Assert.ThrowsAnyAsync<Exception>(() => update.Update(NoInfo, NoProgress, NoMessages, OperationType.Normal, Timeout()));
        Assert.Equal("选择一个升级模块！", e.Message);
    }

    /// <summary>
    /// The file claims slot 1 under the name AIO-OTHER. Normal refuses it even when its hardware
    /// number matches module 1's. Hardware accepts a matching hardware number but refuses another
    /// one. Direct accepts a foreign hardware number.
    /// </summary>
    [Theory]
    [InlineData("127.0.0.17", true, OperationType.Normal, false)]
    [InlineData("127.0.0.18", true, OperationType.Hardware, true)]
    [InlineData("127.0.0.19", false, OperationType.Hardware, false)]
    [InlineData("127.0.0.20", false, OperationType.Direct, true)]
    public async Task Update_ChecksAnotherModelByLevel(string address, bool sameHardware, OperationType level, bool accepted)
    {
        var box = BoxSettings.Load();
        using var sim = Simulator.Start(address, box);
        string hardwareNumber = sameHardware ? box.Modules.First(m => m.Slot == 1).HardwareNumber : "HW-OTHER";
        var file = new SlotSettings { Slot = 1, Name = "AIO-OTHER", HardwareNumber = hardwareNumber, SoftwareVersion = "V9.00" };
        var (update, info) = await Load(address, file);
        using (update)
        {
            info.UpgradeModule1 = true;
            // The task is started once and then either awaited or handed to the exception
            // assertion, so Update runs exactly once per case.
            var run = update.Update(NoInfo, NoProgress, NoMessages, level, Timeout());
            if (accepted)
                await run;
            else
                Assert.Equal("升级文件中的设备型号与模块1的不匹配或权限密码错误", (await Assert.ThrowsAnyAsync<Exception>(() => run)).Message);
        }
        // An image is stored in slot 1 only when the update was accepted.
        Assert.Equal(accepted, sim.UpdatedImages.ContainsKey(1));
    }

    [Fact]
    public async Task Update_RefusesASlotTheBoxDoesNotReport()
    {
        var box = BoxSettings.Load();
        using var sim = Simulator.Start("127.0.0.21", box);
        var (update, info) = await Load("127.0.0.21", box.Board);
        using (update)
        {
            info.UpgradeModule4 = true;
            var e = await Assert.ThrowsAnyAsync<Exception>(() => update.Update(NoInfo, NoProgress, NoMessages, OperationType.Direct, Timeout()));
            Assert.Equal("插槽4没有插入模块", e.Message);
        }
    }

    [Fact]
    public async Task GetDeviceParam_StopWhileWaitingForTheBoxReturnsNull()
    {
        using var update = new AioUpdate();
        update.SetInterface(null, "127.0.0.22", false); // no box on this address
        // With no box answering, the 300 ms stop makes GetDeviceParam return null instead of
        // throwing.
        using var stop = new CancellationTokenSource(300);
        Assert.Null(await update.GetDeviceParam(NoMessages, stop.Token));
    }

    [Theory]
    [InlineData("right", DataErrorBasicType.DataRight)]
    [InlineData("bad crc", DataErrorBasicType.CRCError)]
    [InlineData("short", DataErrorBasicType.LenghtError)]
    [InlineData("other command", DataErrorBasicType.DataContentError)]
    [InlineData("other packet", DataErrorBasicType.DataContentError)]
    public void DownloadReplyCheck_TellsWhatIsWrong(string fault, DataErrorBasicType expected)
    {
        // Each case breaks one thing in an otherwise valid reply. Flipping the last byte breaks
        // the CRC, and cutting it off breaks the length. A different command byte, or expecting
        // packet 4 instead of 3, makes a content error.
        byte[] frame = UpdateFrame.Build(0x85, 3, 0); // download reply for packet 3
        var packet = new UploadDataPacket { DataNum = 3 };
        switch (fault)
        {
            case "bad crc": frame[^1] ^= 0xFF; break;
            case "short": frame = frame[..^1]; break;
            case "other command": frame = UpdateFrame.Build(0x86, 3, 0); break;
            case "other packet": packet.DataNum = 4; break;
        }
        packet.DatasIn = frame;

        var check = packet.IsDownloadDataReply;
        Assert.Equal(expected, check.Basic);
        // ErrorCode stays empty only for a right reply.
        Assert.Equal(expected == DataErrorBasicType.DataRight, string.IsNullOrEmpty(check.ErrorCode));
    }
}
