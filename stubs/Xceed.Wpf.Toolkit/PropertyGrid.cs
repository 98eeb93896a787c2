// Stand-in for the Xceed.Wpf.Toolkit library: a plain PropertyGrid control. It lists the browsable
// properties of SelectedObject grouped by category, one label/editor row per property, ordered
// by PropertyOrder and then by name.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    /// <summary>
    /// Unlike Xceed's PropertyGrid, this stub has no search box, sort-order toggle or description
    /// area. Its whole visual tree is rebuilt each time SelectedObject changes.
    /// </summary>
    public class PropertyGrid : ContentControl
    {
        public static readonly DependencyProperty SelectedObjectProperty = DependencyProperty.Register(
            nameof(SelectedObject), typeof(object), typeof(PropertyGrid),
            new FrameworkPropertyMetadata(null, (d, e) => ((PropertyGrid)d).Rebuild()));

        /// <summary>Raised for each row after it is created and before it is shown.</summary>
        public event PropertyItemEventHandler PreparePropertyItem;

        public object SelectedObject
        {
            get { return GetValue(SelectedObjectProperty); }
            set { SetValue(SelectedObjectProperty, value); }
        }

        private void Rebuild()
        {
            var root = new StackPanel();
            Grid.SetIsSharedSizeScope(root, true);
            var selected = SelectedObject;
            if (selected != null)
            {
                var items = TypeDescriptor.GetProperties(selected, new Attribute[] { BrowsableAttribute.Yes })
                    .Cast<PropertyDescriptor>()
                    .Select(pd => new PropertyItem(selected, pd))
                    .OrderBy(item => OrderOf(item.PropertyDescriptor))
                    .ThenBy(item => item.DisplayName, StringComparer.CurrentCulture)
                    .ToList();
                foreach (var item in items)
                    PreparePropertyItem?.Invoke(this, new PropertyItemEventArgs(item));

                foreach (var group in items.GroupBy(item => item.Category ?? string.Empty)
                                           .OrderBy(g => g.Key, StringComparer.CurrentCulture))
                {
                    root.Children.Add(new TextBlock
                    {
                        Text = group.Key,
                        FontWeight = FontWeights.Bold,
                        Padding = new Thickness(4, 2, 4, 2),
                        Background = SystemColors.ControlBrush,
                    });
                    foreach (var item in group)
                        root.Children.Add(CreateRow(item));
                }
            }
            Content = new ScrollViewer
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                Content = root,
            };
        }

        private static int OrderOf(PropertyDescriptor descriptor)
        {
            var order = descriptor.Attributes[typeof(PropertyOrderAttribute)] as PropertyOrderAttribute;
            return order?.Order ?? int.MaxValue;
        }

        private static FrameworkElement CreateRow(PropertyItem item)
        {
            var row = new Grid { Margin = new Thickness(0, 1, 0, 1) };
            row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto, SharedSizeGroup = "PropertyName" });
            row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var label = new TextBlock { Margin = new Thickness(12, 0, 8, 0), VerticalAlignment = VerticalAlignment.Center };
            label.SetBinding(TextBlock.TextProperty, new Binding(nameof(PropertyItem.DisplayName)) { Source = item, Mode = BindingMode.OneWay });
            row.Children.Add(label);

            var editor = CreateEditor(item);
            Grid.SetColumn(editor, 1);
            row.Children.Add(editor);
            return row;
        }

        private static FrameworkElement CreateEditor(PropertyItem item)
        {
            // Editors bind straight to the selected object's property, so its change notifications
            // and the type conversion of the binding apply.
            var descriptor = item.PropertyDescriptor;
            var type = Nullable.GetUnderlyingType(descriptor.PropertyType) ?? descriptor.PropertyType;
            var binding = new Binding
            {
                Source = item.Instance,
                Path = new PropertyPath("(0)", descriptor),
                Mode = item.IsReadOnly ? BindingMode.OneWay : BindingMode.TwoWay,
                ValidatesOnExceptions = true,
            };

            if (item.IsReadOnly)
            {
                var text = new TextBlock { VerticalAlignment = VerticalAlignment.Center, TextTrimming = TextTrimming.CharacterEllipsis };
                text.SetBinding(TextBlock.TextProperty, binding);
                return text;
            }
            if (type == typeof(bool))
            {
                var check = new CheckBox { VerticalAlignment = VerticalAlignment.Center };
                check.SetBinding(ToggleButton.IsCheckedProperty, binding);
                return check;
            }
            // Every remaining writable type, enums included, gets a plain TextBox in this stub.
            // Xceed's PropertyGrid instead picks a type-specific editor, such as a combo box for
            // enums.
            var box = new TextBox();
            box.SetBinding(TextBox.TextProperty, binding);
            return box;
        }
    }
}
