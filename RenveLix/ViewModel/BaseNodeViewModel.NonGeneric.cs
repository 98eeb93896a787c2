namespace RenveLix.ViewModel
{
    /// <summary>For trees that mix node types: the update window's box and card nodes, the module list.</summary>
    public class BaseNodeViewModel : BaseNodeViewModel<BaseNodeViewModel>
    {
    }
}
