/*
 * Opens the main window's dialogs on behalf of view models. The constructor subscribes one handler
 * per message payload type, with the window as the subscriber, and each handler builds the right
 * window or message box. All dialogs go through ShowDialogWindow, so each one is modal and owned
 * by the main window.
 */
using RenveLix.Messages;
using RenveLix.View.Dialog;
using RenveLix.ViewModel;
using System.Windows;

namespace RenveLix.View
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑：主界面，显示由视图模型通过AIOMessage请求的对话框
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            AIOMessage.Subscribe<Window>(new ShowDialogWindowCommand(w => ShowDialogWindow(w)), this);
            AIOMessage.Subscribe<IRenameable>(new RenameCommand(o => ShowRenameWindow(o)), this);
            AIOMessage.Subscribe<object>(new ShowPropertiesCommand(o => ShowPropertiesWindow(o)), this);
            AIOMessage.Subscribe<string>(new ShowErrorMessageCommand(m => ShowErrorMessage(m)), this);
            AIOMessage.Subscribe<CreateModuleViewModel>(new ShowCreateModuleWindowCommand(vm => ShowCreateModuleWindow(vm)), this);
        }

        /// <summary>
        /// 以本窗口为所有者，模态显示对话框
        /// </summary>
        private void ShowDialogWindow(Window window)
        {
            // Owner must be set before ShowDialog; it keeps the dialog above the main window, and
            // ShowDialog blocks until the dialog closes.
            window.Owner = this;
            window.ShowDialog();
        }

        /// <summary>
        /// 重命名窗口
        /// </summary>
        private void ShowRenameWindow(IRenameable renameObject)
        {
            var viewModel = new RenameViewModel();
            // Each rename gets a fresh view model, so no state carries over between renames.
            viewModel.InitRenameObject(renameObject);
            ShowDialogWindow(new RenameWindow { DataContext = viewModel });
        }

        /// <summary>
        /// 属性窗口：对象显示在属性表中
        /// </summary>
        private void ShowPropertiesWindow(object obj)
        {
            ShowDialogWindow(new PropertiesWindow { DataContext = obj });
        }

        private void ShowErrorMessage(string message)
        {
            // The window title serves as the box's caption.
            MessageBox.Show(this, message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// 添加/删除模块窗口
        /// </summary>
        private void ShowCreateModuleWindow(CreateModuleViewModel viewModel)
        {
            ShowDialogWindow(new CreateModuleWindow { DataContext = viewModel });
        }
    }
}
