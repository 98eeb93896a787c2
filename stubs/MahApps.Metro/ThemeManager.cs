// Stand-in for the MahApps.Metro library: ThemeManager, the list of accents and the call that
// applies one to an application's resources.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace MahApps.Metro
{
    public static class ThemeManager
    {
        private static readonly Accent[] _accents =
        {
            Accent.FromColor("Blue", Color.FromRgb(0x11, 0x9E, 0xDA)),
            Accent.FromColor("Red", Color.FromRgb(0xE5, 0x14, 0x00)),
            Accent.FromColor("Green", Color.FromRgb(0x60, 0xA9, 0x17)),
            Accent.FromColor("Orange", Color.FromRgb(0xFA, 0x68, 0x00)),
            Accent.FromColor("Purple", Color.FromRgb(0x6A, 0x00, 0xFF)),
            Accent.FromColor("Teal", Color.FromRgb(0x00, 0xAB, 0xA9)),
        };

        public static IEnumerable<Accent> Accents => _accents;

        /// <summary>The accent with this name (case-insensitive), or null.</summary>
        public static Accent GetAccent(string name)
        {
            return _accents.FirstOrDefault(a => string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Makes accent the application's accent: removes any accent dictionary merged
        /// into app.Resources and merges this one, so DynamicResource users update.</summary>
        public static void ChangeAppStyle(Application app, Accent accent)
        {
            var merged = app.Resources.MergedDictionaries;
            foreach (var old in merged.Where(d => _accents.Any(a => a.Resources == d) || d == accent.Resources).ToList())
                merged.Remove(old);
            merged.Add(accent.Resources);
        }
    }
}
