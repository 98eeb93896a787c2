// Stand-in for the maker's file tool (the box's side): writes an update file (.norverioData) for the
// box's board or one of its modules. A 32-byte head [name(12) hardware number(12) software version(8)],
// then the firmware image. AioUpdate writes the box's MAC (or the file's) into every image at image bytes
// 16500-16505 (file bytes 16532-16537); the box takes it from a board image.
namespace AioBoxSimulator;

public partial class Simulator
{
    public const int UpdateFileHead = 32;
    /// <summary>Offset of the MAC in an image.</summary>
    public const int MacOffset = 16532 - UpdateFileHead;

    /// <summary>Writes an update file for the slot's board or module with an image of size bytes
    /// (default: just long enough for the MAC) and returns the file's bytes.</summary>
    public static byte[] WriteUpdateFile(string path, SlotSettings slot, int? size = null)
    {
        int length = size ?? MacOffset + 6;
        if (length < MacOffset + 6)
            throw new ArgumentException($"An image holds the MAC at bytes {MacOffset}-{MacOffset + 5}, so it needs {MacOffset + 6} bytes or more.");
        var file = new byte[UpdateFileHead + length];
        UpdateFrame.Text(slot.Name, 12).CopyTo(file, 0);
        UpdateFrame.Text(slot.HardwareNumber, 12).CopyTo(file, 12);
        UpdateFrame.Text(slot.SoftwareVersion, 8).CopyTo(file, 24);
        for (int i = UpdateFileHead; i < file.Length; i++)
            file[i] = (byte)(i * 7 + slot.Slot);
        File.WriteAllBytes(path, file);
        return file;
    }
}
