// Stand-in for the Xceed.Wpf.Toolkit library: PropertyItem, PropertyItemEventArgs and
// PropertyItemEventHandler, the row type and event of the PropertyGrid.
using System;
using System.ComponentModel;

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    public delegate void PropertyItemEventHandler(object sender, PropertyItemEventArgs e);

    /// <summary>Carries the row being prepared (PreparePropertyItem) and the object it belongs to.</summary>
    public class PropertyItemEventArgs : EventArgs
    {
        public PropertyItemEventArgs(PropertyItem propertyItem, object item)
        {
            PropertyItem = propertyItem;
            Item = item;
        }

        public PropertyItem PropertyItem { get; }

        /// <summary>The object whose property the row shows.</summary>
        public object Item { get; }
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

        public string Description => PropertyDescriptor.Description;

        public Type PropertyType => PropertyDescriptor.PropertyType;

        public bool IsReadOnly => PropertyDescriptor.IsReadOnly;

        public object Value
        {
            get { return PropertyDescriptor.GetValue(Instance); }
            set { PropertyDescriptor.SetValue(Instance, value); }
        }
    }
}
