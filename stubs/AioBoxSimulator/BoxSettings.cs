// Stand-in for the I/O box (the device): the box this simulator plays, read from box.json.
using System.Text.Json;

namespace AioBoxSimulator;

/// <summary>One slot of the box: slot 0 is the communication board, 1-4 the I/O modules.
/// DI/DO lengths are in bytes, AI/AO lengths in 16-bit words, PrmLen in bytes.</summary>
public class SlotSettings
{
    public byte Slot { get; set; }
    public string ModuleId { get; set; }
    public string Name { get; set; }
    public string HardwareNumber { get; set; }
    public string HardwareVersion { get; set; }
    public string SoftwareVersion { get; set; }
    public string SoftwareDate { get; set; }
    public ushort DiLen { get; set; }
    public ushort DoLen { get; set; }
    public ushort AiLen { get; set; }
    public ushort AoLen { get; set; }
    public ushort PrmLen { get; set; }
    public ushort State { get; set; }

    public uint Id => Convert.ToUInt32(ModuleId, 16);
    public int InputBytes => DiLen + 2 * AiLen;
    public int OutputBytes => DoLen + 2 * AoLen;
}

public class BoxSettings
{
    public SlotSettings Board { get; set; }
    public string Mac { get; set; }
    public string Subnet { get; set; }
    public string Gateway { get; set; }
    public List<SlotSettings> Modules { get; set; } = new();

    /// <summary>The board first, then the modules in slot order.</summary>
    public IEnumerable<SlotSettings> Slots => new[] { Board }.Concat(Modules.OrderBy(m => m.Slot));

    public byte[] MacBytes => Mac.Split('-', ':').Select(s => Convert.ToByte(s, 16)).ToArray();

    public static string DefaultPath => Path.Combine(AppContext.BaseDirectory, "box.json");

    public static BoxSettings Load(string path = null) =>
        JsonSerializer.Deserialize<BoxSettings>(File.ReadAllText(path ?? DefaultPath));
}
