// Stand-in for the maker's packing tool: packs a device description (GSDML XML) into the .gsdx file
// that the configuration program reads (MainViewModel.LoadConfigsFiles), in exactly that format:
//   plaintext  = the XML as gb2312 text, zero padding, and the text's byte length as a 4-byte
//                little-endian number in the last 4 bytes; the total is a multiple of 16
//   ciphertext = the plaintext in 1024-byte blocks (the last may be shorter), each block
//                AES-256-ECB encrypted without padding; block 1 uses the key, block i (from 2) the
//                previous block's key with its 256 bits rotated by (i * (i + 1) / 2) % 256
// Usage, from the repository root:
//   dotnet run --project stubs/GsdPack -- [stubs/GsdPack/AIOBox.xml] [RenveLix/GSD/AIOBox.gsdx]
using System.Buffers.Binary;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

string input = args.Length > 0 ? args[0] : "stubs/GsdPack/AIOBox.xml";
string output = args.Length > 1 ? args[1] : "RenveLix/GSD/AIOBox.gsdx";

Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
var gb2312 = Encoding.GetEncoding("gb2312", EncoderFallback.ExceptionFallback, DecoderFallback.ExceptionFallback);

// The source stays as written; only its declaration is made to name the encoding it is packed in.
string xml = File.ReadAllText(input, Encoding.UTF8);
XDocument.Parse(xml);
xml = new Regex(@"^\s*<\?xml[^>]*\?>").Replace(xml, "<?xml version=\"1.0\" encoding=\"gb2312\"?>", 1);

byte[] text = gb2312.GetBytes(xml);
byte[] plain = new byte[(text.Length + 4 + 15) / 16 * 16];
text.CopyTo(plain, 0);
BinaryPrimitives.WriteInt32LittleEndian(plain.AsSpan(plain.Length - 4), text.Length);

byte[] key = new byte[32]; // the key exactly as LoadConfigsFiles has it
int[] keyint = BinToInt(key);
using var aes = Aes.Create();
using var packed = new MemoryStream();
int blockCount = (plain.Length + 1023) / 1024;
for (int i = 1; i <= blockCount; i++)
{
    if (i > 1)
    {
        int changenum = i * (i + 1) / 2 % 256;
        key = ReturnChangeKey(keyint, changenum);
        keyint = BinToInt(key);
    }
    aes.Key = key;
    int start = (i - 1) * 1024;
    packed.Write(aes.EncryptEcb(plain.AsSpan(start, Math.Min(1024, plain.Length - start)), PaddingMode.None));
}

Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(output)));
File.WriteAllBytes(output, packed.ToArray());
Console.WriteLine($"{input}: {text.Length} bytes of gb2312 text -> {output}: {packed.Length} bytes in {blockCount} blocks");

// The key's 256 bits, most significant bit of byte 0 first.
static int[] BinToInt(byte[] bin)
{
    int[] bits = new int[256];
    for (int i = 0; i < 256; i++)
        bits[i] = (bin[i / 8] >> (7 - i % 8)) & 1;
    return bits;
}

// Bit i of the old key becomes bit (i + bitNum) % 256 of the new one.
static byte[] ReturnChangeKey(int[] oldkey, int bitNum)
{
    int[] tempkey = new int[256];
    for (int i = 0; i < 256; i++)
        tempkey[(i + bitNum) % 256] = oldkey[i];
    byte[] keys = new byte[32];
    for (int i = 0; i < 32; i++)
        for (int b = 0; b < 8; b++)
            keys[i] |= (byte)(tempkey[i * 8 + b] << (7 - b));
    return keys;
}
