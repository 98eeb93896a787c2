/*
 * Code-behind of the parameter view, with a Parameter dependency property that XAML binds a
 * ParameterViewModel to. The property starts null, and nothing here reacts to its changes.
 */
using RenveLix.ViewModel.DockingManagerVMModules;
using System.Windows;
using System.Windows.Controls;

namespace RenveLix.View.DockingManagerVMViews
{
    /// <summary>
    /// 参数界面：显示节点的参数记录及其各字段，字段值可编辑
    /// </summary>
    public partial class ParameterView : UserControl
    {
        public static readonly DependencyProperty ParameterProperty =
            DependencyProperty.Register("Parameter", typeof(ParameterViewModel), typeof(ParameterView),
                new PropertyMetadata(null));

        public ParameterView()
        {
            InitializeComponent();
        }

        public ParameterViewModel Parameter
        {
            get => (ParameterViewModel)GetValue(ParameterProperty);
            set => SetValue(ParameterProperty, value);
        }
    }
}
