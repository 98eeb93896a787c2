/*
 * Code-behind for a window whose data context is expected to be an AIoUpdateViewModel. Two
 * routed-command handlers count how often they run. After enough runs, each opens a
 * HigherOperationWindow password dialog that changes settings on the view model. Right-clicks
 * focus the tree item under the cursor, drag-over shows a link effect, and closing passes cleanup
 * to the view model.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using RenveLix.ViewModel;
using RenveLix.Controls;
using IUpdateLib;

namespace RenveLix.View
{
    /// <summary>
    /// AioUpdateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AioUpdateWindow : Window
    {
        public static readonly RoutedUICommand ControlDCommand = new RoutedUICommand("Super Admin", "ControlD", typeof(AioUpdateWindow));
        /// <summary>
        /// Counts runs since the last dialog; ControloClick resets it to zero after it reaches 3.
        /// </summary>
        int _ctrlOCount = 0;
        /// <summary>
        /// Works the same way for ControlDClick, with a threshold of 5.
        /// </summary>
        int _ctrlDCount = 0;
        public AioUpdateWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Always allows execution, so the bound command is never disabled.
        /// </summary>
        private void CommandBinding_CanExecute2(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void CommandBinding_CanExecute1(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void ControloClick(object sender, ExecutedRoutedEventArgs e)
        {
            _ctrlOCount++;
            // The first two runs only increment the count. The third run (count 1, 2, then 3)
            // opens the dialog.
            if (_ctrlOCount >= 3)
            {
                RenveLix.Controls.HigherOperationWindow win = new RenveLix.Controls.HigherOperationWindow();
                win.Owner = this;
                if (win.ShowDialog() == true)
                {
                    RenveLix.ViewModel.AIoUpdateViewModel vm = this.DataContext as RenveLix.ViewModel.AIoUpdateViewModel;
                    if (vm != null)
                    {
                        try
                        {
                            // Any exception from SetAdmin is shown in a message box owned by this
                            // window instead of propagating.
                            vm.SetAdmin(win.Password);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(this, ex.Message);
                        }
                    }
                }
                // The reset happens whether the dialog was accepted or cancelled, so another full
                // series of three runs is needed.
                _ctrlOCount = 0;
            }
        }
        private void ControlDClick(object sender, ExecutedRoutedEventArgs e)
        {
            _ctrlDCount ++;
            if (_ctrlDCount >= 5)
            {
                RenveLix.Controls.HigherOperationWindow win = new RenveLix.Controls.HigherOperationWindow();
                win.Owner = this;
                win.Title = "Super Admin";
                if (win.ShowDialog() == true)
                {
                    // Only a password matching the stored super-admin hash sets the view model's
                    // operation type to eUnknown. Any other password shows an error.
                    if (GloableConfigManager.IsPassword(win.Password, GloableConfigManager.Instance.SuperAdminPasswordHash))
                    {
                        RenveLix.ViewModel.AIoUpdateViewModel vm = this.DataContext as RenveLix.ViewModel.AIoUpdateViewModel;
                        if (vm != null)
                        {
                            vm.OperationType = OperationType.eUnknown;
                        }
                    }
                    else
                    {
                        MessageBox.Show("Password Error!");
                    }
                }
                _ctrlDCount = 0;
            }
        }

        private void TreeViewItem_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Walks up from the clicked element, so a click on text or an icon inside an item
            // still finds the item.
            var treeViewItem = VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;
            if (treeViewItem != null)
            {
                treeViewItem.Focus();
                // Marking the event handled stops further processing of the right-button press
                // after the item is focused.
                e.Handled = true;
            }
        }
        static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            // Compares the exact runtime type, so subclasses of T do not match. Returns null when
            // the walk reaches the root without a match.
            while (source != null && source.GetType() != typeof(T))
                source = VisualTreeHelper.GetParent(source);
            return source;
        }

        private void TboxFilePath_PreviewDragOver(object sender, DragEventArgs e)
        {
            // Setting Handled keeps the Link effect instead of the text box's own drag handling.
            e.Effects = DragDropEffects.Link;
            e.Handled = true;
        }
        protected override void OnClosing(CancelEventArgs e)
        {
            // Cleanup runs before base.OnClosing raises Closing, so it happens even if a handler
            // then cancels the close.
            GalaSoft.MvvmLight.ICleanup viewModel = DataContext as GalaSoft.MvvmLight.ICleanup;
            if (viewModel != null)
                viewModel.Cleanup();
            base.OnClosing(e);
        }
    }
}
