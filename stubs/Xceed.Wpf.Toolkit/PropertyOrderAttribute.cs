// Stand-in for the Xceed.Wpf.Toolkit library: the PropertyOrder attribute read by the PropertyGrid.
using System;

namespace Xceed.Wpf.Toolkit.PropertyGrid.Attributes
{
    /// <summary>Position of a property in the PropertyGrid; lower comes first, and properties
    /// without it follow the ordered ones.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class PropertyOrderAttribute : Attribute
    {
        public PropertyOrderAttribute(int order)
        {
            Order = order;
        }

        public int Order { get; }
    }
}
