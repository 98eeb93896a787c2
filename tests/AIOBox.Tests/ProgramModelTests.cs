using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using AioBoxSimulator;
using BoxPconn;
using RenveLix;
using RenveLix.GSDModel;
using RenveLix.Model;
using RenveLix.ViewModel;
using Xunit;

namespace AIOBox.Tests;

/// <summary>The program's device description and board/module models against the box stand-in
/// (addresses 127.0.0.90 - 127.0.0.99).</summary>
public class ProgramModelTests
{
    private const uint BoardId = 0x00010001;
    private static readonly string[] BoxModules = { "0x00020001", "0x00020002", "0x00020003" };
    private static readonly ISO15745Profile Profile = LoadProfile();

    /// <summary>The shipped description, through MainViewModel.LoadConfigsFiles itself.</summary>
    private static ISO15745Profile LoadProfile()
    {
        // Registering the code pages provider makes gb2312 available, which the description is
        // read in. Calling it again for each load does no harm.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        // GetUninitializedObject skips the constructor and field initializers, so only what
        // LoadConfigsFiles sets itself is present. Profile is read back afterwards.
        var main = (MainViewModel)RuntimeHelpers.GetUninitializedObject(typeof(MainViewModel));
        typeof(MainViewModel).GetMethod("LoadConfigsFiles", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, null);
        return main.Profile;
    }

    /// <summary>
    /// A null profile means the shared one. address may be null for boards that are never opened.
    /// Modules are added in the order given.
    /// </summary>
    private static CommBoardModel Board(string address, ISO15745Profile profile = null, params string[] modules)
    {
        profile ??= Profile;
        var board = new CommBoardModel(profile, profile.FindDeviceAccessPointItem(BoardId))
        {
            SelectInterface = AIOStringInfo.Ethernet,
            IPAddress = address
        };
        foreach (var id in modules)
            board.AddModule(id);
        return board;
    }

    [Fact]
    public void ShippedDescriptionLoadsWithTheBoxAndItsTexts()
    {
        // built outside xUnit's context, so entries are added at once rather than posted to it
        var outer = SynchronizationContext.Current;
        SynchronizationContext.SetSynchronizationContext(null);
        var panel = new LogMessagesViewModel();
        SynchronizationContext.SetSynchronizationContext(outer);

        // The description is loaded again here rather than reusing Profile. The shared load may
        // have happened before the panel existed, and the assertion needs a load while the panel
        // is listening.
        var profile = LoadProfile();

        Assert.Equal("zh-CN", profile.Language);
        Assert.Equal("AIO-CB200", profile.GetTextByTextID(profile.FindDeviceAccessPointItem(BoardId).ModuleInfo.Name.TextId));
        var ai = profile.FindModuleItem(0x00020003);
        Assert.Equal("AIO-AI4", profile.GetTextByTextID(ai.ModuleInfo.Name.TextId));
        // An id that the description lacks gives null.
        Assert.Null(profile.FindModuleItem(0x00029999));
        // The load is logged under MainViewModel's LoggerSource name.
        Assert.Contains(panel.Messages.ToList(), m => m.Source == "Main" && m.Message.StartsWith("Load:"));
    }

    [Fact]
    public async Task DeviceMatchComparesTheBoxWithTheConfiguredModules()
    {
        using var box = Simulator.Start("127.0.0.90");
        using var board = Board("127.0.0.90", null, BoxModules);
        using var swapped = Board("127.0.0.90", null, "0x00020001", "0x00020003", "0x00020002");
        using var shorter = Board("127.0.0.90", null, "0x00020001", "0x00020002");
        // Each board's port is opened before the comparison.
        foreach (var b in new[] { board, swapped, shorter })
            b.OpenPort();

        // The check fills BoxIoInfoStruct from the box. The swapped and shorter boards fail, so
        // both module order and module count must match.
        Assert.True(await board.IsDeviceMatchAsync());
        Assert.Equal(BoardId, board.BoxIoInfoStruct.ModuleID);
        Assert.False(await swapped.IsDeviceMatchAsync());
        Assert.False(await shorter.IsDeviceMatchAsync());
    }

    [Fact]
    public async Task AllParamsGoDownToTheBoxAndComeBackUp()
    {
        using var box = Simulator.Start("127.0.0.91");
        using var board = Board("127.0.0.91", null, BoxModules);
        // 2000 is 0x07D0, so the field at byte offset 2 is stored as D0 07, the bytes checked on
        // the uploaded copy.
        board.VirtualSubmoduleItem.RecordDataItems[0].RefList.Single(r => r.ByteOffset == 2).Value = "2000";
        board.Submodules[2].VirtualSubmoduleItem.RecordDataItems[1].RefList[0].Value = "15";

        await board.DownloadAllParamsAsync();
        // DownloadAllParamsAsync opens the port itself and leaves it closed again. Upload on the
        // fresh copy does the same.
        Assert.False(board.IsOpened);
        using var copy = Board("127.0.0.91", null, BoxModules);
        await copy.UploadAllParamsAsync();

        Assert.Equal(board.VirtualSubmoduleItem.ConfigDatas, copy.VirtualSubmoduleItem.ConfigDatas);
        Assert.Equal(new byte[] { 0xD0, 0x07 }, copy.VirtualSubmoduleItem.ConfigDatas[2..4]);
        Assert.Equal(board.Submodules.Select(m => m.VirtualSubmoduleItem.ConfigDatas), copy.Submodules.Select(m => m.VirtualSubmoduleItem.ConfigDatas));
        Assert.False(copy.IsOpened);
    }

    [Fact]
    public async Task SearchReadsTheBoxAndReleasesThePortAlsoWhenNoBoxAnswers()
    {
        using var box = Simulator.Start("127.0.0.93");
        // built without its constructor, whose project manager needs WPF
        var search = (SearchModuleViewModel)RuntimeHelpers.GetUninitializedObject(typeof(SearchModuleViewModel));
        var device = new AIODevice();
        typeof(SearchModuleViewModel).GetField("IODevice", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(search, device);
        search.SelectInterface = AIOStringInfo.Ethernet;
        search.DeviceIP = "127.0.0.93";

        Assert.Equal(BoardId, (await search.ReadInfoAsync())[0].ModuleID);
        search.DeviceIP = "127.0.0.94";
        // No box answers on 127.0.0.94. The failure surfaces as PconnIoException, and the device's
        // port is still released.
        await Assert.ThrowsAsync<PconnIoException>(search.ReadInfoAsync);
        Assert.False(device.IsOpened);
    }

    [Fact]
    public void ProcessDataComesUpAndEditedOutputsGoDown()
    {
        using var box = Simulator.Start("127.0.0.92");
        using var board = Board("127.0.0.92", null, BoxModules);
        var di = board.Submodules[0];
        var output = board.Submodules[1].VirtualSubmoduleItem.IoData.Output[0];
        output.DatasTempText = "0x1234";
        // Downloading process data before OpenPort throws.
        Assert.Throws<Exception>(() => board.Submodules[1].DownloadProcessParams());

        board.OpenPort();
        di.UploadProcessParams();
        string first = di.VirtualSubmoduleItem.IoData.Input[0].DatasText;
        di.UploadProcessParams();
        board.Submodules[1].DownloadProcessParams();
        board.Submodules[1].UploadProcessParams();

        Assert.NotEqual(first, di.VirtualSubmoduleItem.IoData.Input[0].DatasText);
        Assert.Equal("0x1234", output.DatasText);
        // This module stores 0x1234 with its low byte first.
        Assert.Equal(new byte[] { 0x34, 0x12 }, board.Submodules[1].VirtualSubmoduleItem.IoData.OutputDatas);
    }

    /// <summary>The first module of a new board of that module, from a description whose byte order is set.</summary>
    private static SubmoduleModel Module(string id, bool bigEndian)
    {
        // A fresh description is loaded so that setting IsBigEndian cannot leak into the shared
        // Profile or into other tests.
        var profile = LoadProfile();
        profile.FindModuleItem(Convert.ToUInt32(id, 16)).IsBigEndian = bigEndian;
        return Board(null, profile, id).Submodules[0];
    }

    private static DataItemObject Item(string dataType, bool bigEndian, ushort length = 1)
    {
        var ai = Module("0x00020003", bigEndian).VirtualSubmoduleItem.IoData;
        // The item is built by hand on the AI module's IoData. TextId names a text the description
        // has.
        return new DataItemObject(ai, new DataItemT { DataType = dataType, Length = length, TextId = "T_AI4_Ch1" });
    }

    /// <summary>
    /// Examples: with little-endian order, 0x12 as Unsigned16 is stored as 12 00, and big-endian
    /// gives 00 12. Decimal -2 as Integer16 is two's complement FE FF. Hex may omit the 0x prefix,
    /// so FFFE gives FF FE big-endian. 1.5 as Float32 is 0x3FC00000, stored big-endian.
    /// </summary>
    [Theory]
    [InlineData("Unsigned16", false, true, "0x12", new byte[] { 0x12, 0x00 })]
    [InlineData("Unsigned16", true, true, "0x12", new byte[] { 0x00, 0x12 })]
    [InlineData("Integer16", false, false, "-2", new byte[] { 0xFE, 0xFF })]
    [InlineData("Integer16", true, true, "FFFE", new byte[] { 0xFF, 0xFE })]
    [InlineData("Integer8", false, true, "FF", new byte[] { 0xFF })]
    [InlineData("Float32", true, false, "1.5", new byte[] { 0x3F, 0xC0, 0x00, 0x00 })]
    public void DataItemValueRules(string dataType, bool bigEndian, bool hex, string text, byte[] stored)
    {
        var item = Item(dataType, bigEndian);
        item.IsHexDisplay = hex;

        item.DatasTempText = text;

        Assert.Equal(stored, item.DatasTemp);
        Assert.True(item.IsModifyDataTemp);
    }

    [Fact]
    public void DataItemOfSeveralElementsShowsTheOneItsEditWrites()
    {
        // With two Unsigned16 elements the item holds four bytes. The edit writes 4660 = 0x1234
        // into the first element only, and the text shows that element.
        var item = Item("Unsigned16", true, 2);
        item.IsHexDisplay = false;

        item.DatasTempText = "4660";

        Assert.Equal(new byte[] { 0x12, 0x34, 0x00, 0x00 }, item.DatasTemp);
        Assert.Equal("4660", item.DatasTempText);
    }

    [Fact]
    public void DataItemRefusesHexLongerThanItsType()
    {
        var item = Item("Unsigned16", false);
        item.DatasTempText = "0x1234";

        // 0x123456 needs three bytes, more than an Unsigned16 holds. The edit throws, and the
        // previous value stays.
        Assert.Throws<Exception>(() => item.DatasTempText = "0x123456");
        Assert.Equal("0x1234", item.DatasTempText);
    }

    [Theory]
    [InlineData(false, new byte[] { 0x00, 0x04 })]
    [InlineData(true, new byte[] { 0x04, 0x00 })]
    public void BitItemSetsItsBitInTheParent(bool bigEndian, byte[] stored)
    {
        var item = Module("0x00020002", bigEndian).VirtualSubmoduleItem.IoData.Output[0];

        // Bit 10 of a 16-bit value is 0x0400. That is stored as 00 04 little-endian and 04 00
        // big-endian, while the text shows 0x0400 either way. A bit accepts only 0 or 1, so 2
        // throws.
        item.BitDataItem[10].DataTemp = 1;

        Assert.Equal(stored, item.DatasTemp);
        Assert.Equal("0x0400", item.DatasTempText);
        Assert.True(item.IsModifyDataTemp);
        Assert.Throws<IndexOutOfRangeException>(() => item.BitDataItem[10].DataTemp = 2);
    }

    [Fact]
    public void ParameterFieldsAndConfigDatasFollowEachOther()
    {
        var record = Board(null).VirtualSubmoduleItem;
        var fields = record.RecordDataItems[0].RefList;
        var baud = fields[0];
        var parity = fields[1];
        var timeout = fields.Single(r => r.ByteOffset == 2);

        parity.Value = "2";
        timeout.Value = "2000";
        // Baud and parity share byte 0. With baud at its default, parity 2 gives 0x24. The timeout
        // is little-endian at bytes 2 and 3: 2000 gives D0 07.
        Assert.Equal(new byte[] { 0x24, 0x01, 0xD0, 0x07 }, record.ConfigDatas[..4]);

        var datas = record.ConfigDatas;
        datas[0] = 0x13;
        datas[3] = 0x12;
        // Writing ConfigDatas back updates the fields. 0x13 gives baud 3 and parity 1. Byte 3
        // becoming 0x12 makes the timeout 0x12D0 = 4816.
        record.ConfigDatas = datas;
        Assert.Equal(("3", "1", "4816"), (baud.Value, parity.Value, timeout.Value));

        // Out-of-range values throw and leave ConfigDatas unchanged.
        Assert.ThrowsAny<Exception>(() => timeout.Value = "50");
        Assert.ThrowsAny<Exception>(() => baud.Value = "16");
        Assert.Equal(datas, record.ConfigDatas);
    }
}
