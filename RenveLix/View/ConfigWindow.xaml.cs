using System;
using System.Windows;
using RenveLix.ViewModel;

namespace RenveLix.View
{
    /// <summary>
    /// ConfigWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ConfigWindow : Window
    {
        public ConfigWindow()
        {
            InitializeComponent();
            DataContext = new GloableConfigViewModel();
            // PreviewDropCommand marks the drop handled while it tunnels, and the bubbling Drop
            // keeps that flag; an event trigger would never see it, so Drop is taken with
            // handledEventsToo and passed to DropCommand.
            DropZone.AddHandler(DropEvent, new DragEventHandler(DropZone_Drop), true);
        }

        private void DropZone_Drop(object sender, DragEventArgs e)
        {
            if (DataContext is GloableConfigViewModel vm && vm.DropCommand.CanExecute(e))
            {
                vm.DropCommand.Execute(e);
            }
        }

        private void CboxGsdFiles_DropDownOpened(object sender, EventArgs e)
        {
            // GsdFiles is a plain list that grows when files are dropped in, so the items are
            // read again each time the list opens.
            CboxGsdFiles.Items.Refresh();
        }
    }
}
