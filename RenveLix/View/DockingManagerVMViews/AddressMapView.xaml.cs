/*
 * Code-behind of the address map view. It exposes an AddressMap dependency property so XAML can
 * bind the view model to it; the property starts null and has no change handler.
 */
using RenveLix.ViewModel.DockingManagerVMModules;
using System.Windows;
using System.Windows.Controls;

namespace RenveLix.View.DockingManagerVMViews
{
    /// <summary>
    /// 地址映射界面：列出通讯板及各模块的输入输出地址
    /// </summary>
    public partial class AddressMapView : UserControl
    {
        public static readonly DependencyProperty AddressMapProperty =
            DependencyProperty.Register("AddressMap", typeof(AddressMapViewModel), typeof(AddressMapView),
                new PropertyMetadata(null));

        public AddressMapView()
        {
            InitializeComponent();
        }

        public AddressMapViewModel AddressMap
        {
            get => (AddressMapViewModel)GetValue(AddressMapProperty);
            set => SetValue(AddressMapProperty, value);
        }
    }
}
