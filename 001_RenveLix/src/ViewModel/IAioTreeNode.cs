using System.Collections.ObjectModel;

namespace RenveLix.ViewModel
{
    /// <summary>
    /// 树节点：a named node whose children are nodes of type T.
    /// </summary>
    public interface IAioTreeNode<T>
    {
        string NodeName { get; set; }

        ObservableCollection<T> Children { get; }
    }
}
