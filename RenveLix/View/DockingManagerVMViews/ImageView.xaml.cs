/*
 * Shows an ImageViewModel as a table of labelled rows. Setting the ImageObject dependency property
 * fires a static callback that passes the new value to OnImageVMPropertyUpdate. That method makes
 * the value the DataContext and rebuilds AioListView. Each row pairs a label with a value from
 * AIoInfo and a value from OnlineModuleInfo, and the second value is left as an empty string where
 * no online counterpart is read.
 */
using RenveLix.ViewModel.DockingManagerVMModules;
using CnifLibX;
using System.Windows;
using System.Windows.Controls;

namespace RenveLix.View.DockingManagerVMViews
{
    /// <summary>
    /// ImageView.xaml 的交互逻辑
    /// </summary>
    public partial class ImageView : UserControl
    {
        /// <summary>
        /// Registered with a null default, so the callback runs on every change of value, including
        /// a reset back to null.
        /// </summary>
        public static readonly DependencyProperty ImageObjectProperty =
            DependencyProperty.Register("ImageObject", typeof(ImageViewModel), typeof(ImageView),
                new PropertyMetadata(null, ImageVMPropertyChangedCallback));

        public ImageView()
        {
            InitializeComponent();
        }

        public ImageViewModel ImageObject
        {
            get => (ImageViewModel)GetValue(ImageObjectProperty);
            set => SetValue(ImageObjectProperty, value);
        }

        private static void ImageVMPropertyChangedCallback(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            // The cast lets null through, so clearing the property still rebuilds the list.
            if (sender is ImageView imageView) imageView.OnImageVMPropertyUpdate((ImageViewModel)e.NewValue);
        }

        public void OnImageVMPropertyUpdate(ImageViewModel imgVM)
        {
            DataContext = imgVM;
            AutoGenControl(imgVM);
        }

        private void AutoGenControl(ImageViewModel imgVM)
        {
            // Clearing first stops rows from piling up each time the view model is replaced.
            AioListView.Items.Clear();
            // The null-conditional chain short-circuits, so with a null view model every cell in
            // each row is null.
            AioListView.Items.Add(new
            {
                Property = AIOStringInfo.AIOBoxBase_Name,
                Aio = imgVM?.AIoInfo.ModuleName,
                Raw = imgVM?.OnlineModuleInfo?.DeviceName
            });
            AioListView.Items.Add(new
            {
                Property = AIOStringInfo.AIOBoxType,
                Aio = imgVM?.AIoInfo.ModuleType,
                Raw = ""
            });
            AioListView.Items.Add(new
            {
                Property = AIOStringInfo.AIOBoxBase_Description,
                Aio = imgVM?.AIoInfo.Description,
                Raw = ""
            });

            AioListView.Items.Add(new
            {
                Property = AIOStringInfo.AioBox_HardwareVersion,
                Aio = imgVM?.AIoInfo.HardwareRelease,
                Raw = imgVM?.OnlineModuleInfo?.HardwareVersion
            });
            AioListView.Items.Add(new
            {
                Property = AIOStringInfo.AioBox_SoftwareVersion,
                Aio = imgVM?.AIoInfo.SoftwareRelease,
                Raw = imgVM?.OnlineModuleInfo?.SoftwareVersion
            });

            // The vendor row is added only when ProjectBill.IsOem is false, and then it is the
            // last row.
            if(!ProjectBill.IsOem)
            AioListView.Items.Add(new
            {
                Property = AIOStringInfo.AIOBoxVendorName,
                Aio = imgVM?.AIoInfo.VendorName,
                Raw = ""
            });
        }
    }
}
