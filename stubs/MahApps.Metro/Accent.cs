// Stand-in for the MahApps.Metro library: Accent, a named accent colour and its resources.
using System.Windows;
using System.Windows.Media;

namespace MahApps.Metro
{
    /// <summary>A named accent; Resources holds "AccentColorBrush" (SolidColorBrush).</summary>
    public class Accent
    {
        public Accent(string name, ResourceDictionary resources)
        {
            Name = name;
            Resources = resources;
        }

        public string Name { get; }

        public ResourceDictionary Resources { get; }

        internal static Accent FromColor(string name, Color color)
        {
            var brush = new SolidColorBrush(color);
            brush.Freeze();
            var resources = new ResourceDictionary
            {
                ["AccentColorBrush"] = brush,
            };
            return new Accent(name, resources);
        }
    }
}
