/*
 * Exercises the program's infrastructure against a simulated box and the real configuration and
 * resource files. The scan test drives ScanModuleViewModel end to end. The other tests check the
 * admin password hash, language tables, XAML text keys, vendor information, message routing by
 * subscriber and the compressed project file round trip. Several tests change the shared
 * GloableConfigManager.Instance, and the password test restores its value in finally so later
 * tests see the shipped hash.
 */
using AioBoxSimulator;
using CnifLibX;
using CnifLibX.Tools;
using RenveLix;
using RenveLix.Messages;
using RenveLix.Model;
using RenveLix.TextInfoResource;
using RenveLix.ViewModel;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Xunit;

namespace AIOBox.Tests;

/// <summary>The program's scan dialog, texts, vendor info, messages and project file (scan on 127.0.0.100).</summary>
public class ProgramInfrastructureTests
{
    [Fact]
    public void ScanListsTheBoxAndItsLightAndNetworkCommandsReachIt()
    {
        using var box = Simulator.Start("127.0.0.100");
        // The scan broadcasts to the simulator's address, so exactly one reply is expected.
        GloableConfigManager.Instance.BroadcastAddress = "127.0.0.100";
        var scan = new ScanModuleViewModel { LocalIP = "127.0.0.1" };

        scan.ScanCommand.Execute(null);
        var info = Assert.Single(scan.ScanInfos);
        Assert.Equal(("AIO-CB200", "00:1A:2B:3C:4D:5E", "127.0.0.100"), (info.NameString, info.MACString, info.IPString));

        info.LightCommand.Execute(null);
        Assert.Equal(AIOStringInfo.LightSuccess, scan.StatuMessage);

        info.IPString = "127.0.0.101";
        info.SubnetString = "255.0.0.0";
        info.GetwayString = "127.0.0.254";
        info.ConfigNetCommand.Execute(null);
        Assert.Equal(AIOStringInfo.ConfigNetSuccess, scan.StatuMessage);
        // The network command must change the simulator's own settings, not just the view model's
        // fields.
        Assert.Equal(("127.0.0.101", "255.0.0.0", "127.0.0.254"), (box.NetIP, box.NetSubnet, box.NetGateway));

        // The setter rejects an octet above 255 and keeps the previous address.
        info.IPString = "127.0.0.300";
        Assert.Equal("127.0.0.101", info.IPString);
    }

    [Fact]
    public void AdminPasswordIsTheOneWhoseHashTheConfigHolds()
    {
        // built without its constructor, whose drop command needs WPF
        AIoUpdateViewModel UpdateScreen() => (AIoUpdateViewModel)RuntimeHelpers.GetUninitializedObject(typeof(AIoUpdateViewModel));
        var update = UpdateScreen();
        update.SetAdmin("norverio");
        Assert.True(update.IsAdmin);

        string shipped = GloableConfigManager.Instance.AdminPasswordHash;
        try
        {
            GloableConfigManager.Instance.AdminPasswordHash = "D673C2825583AEA8807AD9430DE93B7B17E458745E6B11BEB2C63CEDA5B38EFA"; // SHA-256 of "changed"
            // Once the hash is replaced, the shipped password must throw, and the password
            // matching the new hash must pass.
            Assert.Throws<Exception>(() => UpdateScreen().SetAdmin("norverio"));
            UpdateScreen().SetAdmin("changed");
        }
        finally
        {
            GloableConfigManager.Instance.AdminPasswordHash = shipped;
        }
    }

    [Fact]
    public void TextsComeFromTheChosenLanguageElseTheirDefault()
    {
        var english = new GloableConfigManager { CurrentLanguage = "en-US" }.LoadLanguageTable();

        // The English table comes from its own file, while MainText keeps returning the Chinese
        // texts and GetStaticSource falls back to the given default for an unknown key.
        Assert.Equal("File", english["MainMenuFile"]);
        Assert.Equal("文件", MainText.MainMenuFile);
        Assert.Equal("选项", MainText.MainMenuOption);
        Assert.Equal("默认", AIOStringInfo.GetStaticSource("NoSuchKey", "默认"));
        Assert.Equal(new[] { "en-US", "zh-CN" }, GloableConfigManager.Instance.Languages.Select(l => l.Language).OrderBy(l => l));
    }

    [Fact]
    public void ViewsShowNoFixedChineseAndTheirTextKeysAreInBothLanguages()
    {
        var xaml = Directory.GetFiles(Path.Combine(SourceDir(), "../../RenveLix"), "*.xaml", SearchOption.AllDirectories)
            .Select(File.ReadAllText).ToList();
        // The pattern checks only attribute values that contain a CJK ideograph; text between tags
        // is not checked.
        Assert.DoesNotContain(xaml, text => Regex.IsMatch(text, "=\"[^\"]*\\p{IsCJKUnifiedIdeographs}"));
        // AccentColorBrush comes from the accent, not from a language file.
        var keys = xaml.SelectMany(text => Regex.Matches(text, @"\{DynamicResource (\w+)\}").Select(m => m.Groups[1].Value))
            .Where(key => key != "AccentColorBrush").Distinct().ToList();
        Assert.NotEmpty(keys);
        foreach (var language in new[] { "zh-CN", "en-US" })
        {
            var table = new GloableConfigManager { CurrentLanguage = language }.LoadLanguageTable();
            // Except leaves the keys a language table lacks, so an empty result means every view
            // key is in that language.
            Assert.Empty(keys.Except(table.Keys));
        }
    }

    /// <summary>
    /// CallerFilePath fills in this file's path at build time, so the XAML search works only where
    /// the source tree exists at that path.
    /// </summary>
    private static string SourceDir([CallerFilePath] string file = null) => Path.GetDirectoryName(file);

    [Fact]
    public void VendorInfoComesFromItsFileElseTheDefaults()
    {
        string path = Path.Combine(Path.GetTempPath(), "vendor-" + Guid.NewGuid() + ".xml");
        File.WriteAllText(path, "<ProjectBill IsOem=\"true\"><MainInfo><Item Key=\"Company\">Acme</Item></MainInfo><CharInfo/></ProjectBill>");
        try
        {
            ProjectBill.Load(path);
            // Fields the file leaves out, such as Tel, take their defaults, while IsOem comes from
            // the file.
            Assert.Equal(("Acme", "400-0000-000", true), (CnifResource.Company, CnifResource.Tel, ProjectBill.IsOem));

            // Loading a missing file leaves the company empty and IsOem false rather than keeping
            // the earlier load's values.
            ProjectBill.Load(path + ".missing");
            Assert.Equal(("", false), (CnifResource.Company, ProjectBill.IsOem));
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void NewBoardReachesOnlyTheProjectThatAskedForIt()
    {
        object projectA = new(), projectB = new();
        CommBoardModel gotA = null, gotB = null;
        new AddNewCommboard(m => gotA = m).Subscribe(projectA);
        new AddNewCommboard(m => gotB = m).Subscribe(projectB);
        var board = (CommBoardModel)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(CommBoardModel));

        // The send names projectB as its target, so only the subscriber registered for projectB
        // gets the board.
        AIOMessage.Send(new AddNewCommboard(board, projectB));

        Assert.Null(gotA);
        Assert.Same(board, gotB);
    }

    [Fact]
    public void ProjectFileKeepsItsBoardsAndModules()
    {
        var project = new AioBoxProfile { Name = "AIOBox-Config" };
        var aioproject = new AioBoxProfileProject { Name = "P1" };
        var board = new AioBoxProfileProjectCommboard { Name = "B1", ModuleId = "0x00010001", InterfaceType = "网口", IPAddress = "127.0.0.1", Configs = "0401E803" };
        board.SubModule.Add(new AioBoxProfileProjectCommboardSubModule { Name = "DI", ModuleId = "0x00020001", Configs = "0B00" });
        aioproject.Commboard.Add(board);
        project.Project.Add(aioproject);

        // The round trip includes Compress and Decompress, so it covers the saved text format as
        // well as the XML mapping.
        string text = XmlSerializeHelper.Serializer(typeof(AioBoxProfile), project).Compress();
        var back = XmlSerializeHelper.Deserialize<AioBoxProfile>(text.Decompress());

        var backBoard = back.Project.Single().Commboard.Single();
        Assert.Equal(("B1", "0x00010001", "127.0.0.1", "0401E803"), (backBoard.Name, backBoard.ModuleId, backBoard.IPAddress, backBoard.Configs));
        Assert.Equal("0B00", backBoard.SubModule.Single().Configs);
    }
}
