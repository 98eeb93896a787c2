/*
 * Localizes property grid labels: as each property item is prepared, its display name is used as a
 * resource key on the application, and any non-empty string resource found there replaces the
 * label.
 */
using System.ComponentModel;
using System.Windows;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using Xceed.Wpf.Toolkit.PropertyGrid;
using RenveLix.Model;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Windows.Interop;

namespace RenveLix.Controls
{
    public class AIoPropertyGird : PropertyGrid
    {
        public AIoPropertyGird()
        {
            this.PreparePropertyItem += new Xceed.Wpf.Toolkit.PropertyGrid.PropertyItemEventHandler(AIoPropertyGird_PreparePropertyItem);
        }
        void AIoPropertyGird_PreparePropertyItem(object sender, Xceed.Wpf.Toolkit.PropertyGrid.PropertyItemEventArgs e)
        {
            var property_item = e.PropertyItem as Xceed.Wpf.Toolkit.PropertyGrid.PropertyItem;
            if (property_item != null)
            {
                // FindResource throws when the key is missing, so the empty catch leaves the
                // original label; a resource that is not a string casts to null and is ignored
                // too.
                try
                {
                    var str = Application.Current.FindResource(property_item.DisplayName) as string;
                    if (!string.IsNullOrEmpty(str))
                    {
                        property_item.DisplayName = str;

                    }
                }
                catch
                {

                }
            }
        }
    }
}
