/*
 * A tree node with an editable name and observable child nodes.
 */
using System.Collections.ObjectModel;

namespace RenveLix.ViewModel
{
    public interface IAioTreeNode<T>
    {
        string NodeName { get; set; }

        ObservableCollection<T> Children { get; }
    }
}
