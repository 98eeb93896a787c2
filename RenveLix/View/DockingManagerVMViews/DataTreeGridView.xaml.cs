/*
 * Code-behind of the process data table; it only loads the XAML.
 */
using System.Windows.Controls;

namespace RenveLix.View.DockingManagerVMViews
{
    /// <summary>
    /// 过程数据表：DataContext为数据项列表（List&lt;DataItemObject&gt;）
    /// </summary>
    public partial class DataTreeGridView : UserControl
    {
        public DataTreeGridView()
        {
            InitializeComponent();
        }
    }
}
