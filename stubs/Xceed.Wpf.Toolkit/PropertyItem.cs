// Stand-in for the Xceed.Wpf.Toolkit library: PropertyItem, PropertyItemEventArgs and
// PropertyItemEventHandler, the row type and event of the PropertyGrid.
using System;
using System.ComponentModel;

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    public delegate void PropertyItemEventHandler(object sender, PropertyItemEventArgs e);

    /// <summary>Carries the row being prepared (PreparePropertyItem).</summary>
    public class PropertyItemEventArgs : EventArgs
    {
        public PropertyItemEventArgs(PropertyItem propertyItem)
        {
            PropertyItem = propertyItem;
        }

        public PropertyItem PropertyItem { get; }
    }

    /// <summary>One row of the PropertyGrid: one property of the selected object.</summary>
    public class PropertyItem : INotifyPropertyChanged
    {
        private string _displayName;

        public PropertyItem(object instance, PropertyDescriptor propertyDescriptor)
        {
            Instance = instance;
            PropertyDescriptor = propertyDescriptor;
            _displayName = propertyDescriptor.DisplayName;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public object Instance { get; }

        public PropertyDescriptor PropertyDescriptor { get; }

        /// <summary>Label shown for the row; a PreparePropertyItem handler may change it.</summary>
        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                if (_displayName == value)
                    return;
                _displayName = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DisplayName)));
            }
        }

        public string Category => PropertyDescriptor.Category;

        public bool IsReadOnly => PropertyDescriptor.IsReadOnly;
    }
}
