using System.Windows.Controls;

namespace RenveLix.View.DockingManagerVMViews
{
    /// <summary>
    /// 过程数据表：DataContext为数据项列表（List&lt;DataItemObject&gt;），显示各数据项及其位项，
    /// 修改值可编辑并发送
    /// </summary>
    public partial class DataTreeGridView : UserControl
    {
        public DataTreeGridView()
        {
            InitializeComponent();
        }
    }
}
