/*
 * Starts socat to link two raw pseudo-terminals, takes their device paths from its standard error
 * as PortA and PortB, and kills socat on disposal.
 */
using System.Diagnostics;

namespace AIOBox.Tests;

/// <summary>Two joined pseudo-terminals made by socat: what is written to one end is read at the other.</summary>
public sealed class SerialPair : IDisposable
{
    private readonly Process _socat;
    public string PortA { get; }
    public string PortB { get; }

    public SerialPair()
    {
        _socat = Process.Start(new ProcessStartInfo("socat", "-d -d pty,raw,echo=0 pty,raw,echo=0")
        {
            RedirectStandardError = true,
            UseShellExecute = false,
        });
        var ports = new List<string>();
        // Keeps the first two lines containing "PTY is ", in the order socat prints them, and
        // takes everything after those seven characters as the path; if the stream ends first, it
        // throws.
        while (ports.Count < 2)
        {
            string line = _socat.StandardError.ReadLine() ?? throw new InvalidOperationException("socat ended");
            int at = line.IndexOf("PTY is ", StringComparison.Ordinal);
            if (at >= 0) ports.Add(line[(at + 7)..].Trim());
        }
        PortA = ports[0];
        PortB = ports[1];
        // Drains the rest of standard error in the background without awaiting, so the redirected
        // pipe does not fill up while the ports are in use.
        _socat.StandardError.BaseStream.CopyToAsync(Stream.Null);
    }

    public void Dispose()
    {
        if (!_socat.HasExited) _socat.Kill();
        _socat.Dispose();
    }
}
