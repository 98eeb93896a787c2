/*
 * Search window for modules; it builds its own SearchModuleViewModel from the project manager it
 * is given.
 */
using System.Windows;
using RenveLix.ViewModel;
using RenveLix.ViewModel.DockingManagerVMModules;

namespace RenveLix.View
{
    /// <summary>
    /// ModuleSearchWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ModuleSearchWindow : Window
    {
        public ModuleSearchWindow(ProjectsManager projectsManager)
        {
            InitializeComponent();
            DataContext = new SearchModuleViewModel(projectsManager);
        }
    }
}
